/*
 * Builds the two table pages without markup. Each route renders a right-aligned add button above
 * its table component, and the button asks MainLayout to open that page's modal with no data.
 */
using FiscalDrive.Helpers;
using FiscalDrive.Models.Enums;
using FiscalDrive.Shared.Brands;
using FiscalDrive.Shared.Company;
using FiscalDrive.Shared.Components.Buttons;
using FiscalDrive.Shared.Components.Containers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Pages;

// A table page: its table, and one button that opens the table's modal empty for a new item.
public abstract class TablePage<TTable> : ComponentHelper where TTable : IComponent
{
    protected abstract FromMyModal Modal { get; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MyRow>(0);
        builder.AddAttribute(1, "Style", "justify-content:end;");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(row =>
        {
            // The fragment writes to its own builder, yet its numbers continue from the outer
            // ones; each call site needs only its own fixed number.
            row.OpenComponent<MyButton>(3);
            row.AddAttribute(4, "Label", "Добавить");
            row.AddAttribute(5, "OnClick", EventCallback.Factory.Create(this, () => OpenMyModal(Modal, null)));
            row.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenComponent<TTable>(6);
        builder.CloseComponent();
    }
}

/// <summary>
/// The route attribute makes this class the page at /companies, paired with the company add modal.
/// </summary>
[Route("/companies")]
public class Companies : TablePage<_CompanyTable>
{
    protected override FromMyModal Modal => FromMyModal.AddNewCompany;
}

[Route("/brands")]
public class Brands : TablePage<_BrandsTable>
{
    protected override FromMyModal Modal => FromMyModal.BrandModal;
}
