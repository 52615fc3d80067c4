/*
 * Shows the brands one page at a time in MyTable, with each row giving the name, the description
 * and the names of the brand's companies. LoadData asks BrandService for the page named by the
 * inherited pagination, then copies the reply's paging figures into the inherited fields the table
 * reads. The table reloads whenever MainLayout raises NotifyBrand, and a double-click on a row
 * opens the brand modal through OpenMyModal.
 */
using FiscalDrive.Helpers;
using FiscalDrive.Models.ApiModels.Brands;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components.Table;
using FiscalDrive.DTO.CommonModels;
using FiscalManager.DTO.CommonModals;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Brands;

// The brands, in _CompanyTable's form: a double-click opens _BrandsModal with the brand.
public class _BrandsTable : ComponentHelper, IDisposable
{
    [Inject] BrandService brandService { get; set; }

    private BaseListModel<Brand> brandList = new BaseListModel<Brand>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MyTable>(0);
        builder.AddAttribute(1, "Loading", loading);
        builder.AddAttribute(2, "Total", totalCount);
        builder.AddAttribute(3, "PageCount", pageCount);
        builder.AddAttribute(4, "CurrentPage", currentPage);
        builder.AddAttribute(5, "PageSize", pageSize);
        builder.AddAttribute(6, "OnPageChange", EventCallback.Factory.Create<RequestPagination>(this, PaginationChanged));
        // The no-data notice shows only for a loaded, empty list; a null list shows none.
        builder.AddAttribute(7, "isNoData", brandList?.List != null && brandList.List.Count == 0);
        builder.AddAttribute(8, "TableHeader", (RenderFragment)(header =>
        {
            foreach (var title in new[] { "Название", "Описание", "Компании" })
            {
                header.OpenComponent<MyTableHeader>(9);
                header.AddAttribute(10, "Value", title);
                header.CloseComponent();
            }
        }));
        builder.AddAttribute(11, "TableData", (RenderFragment)(data =>
        {
            foreach (var item in brandList?.List ?? new List<Brand>())
            {
                data.OpenComponent<MyTableRow>(12);
                data.AddAttribute(13, "Value", item);
                data.AddAttribute(14, "OnDoubleClick", EventCallback.Factory.Create<object>(this, brand => OpenMyModal(Models.Enums.FromMyModal.BrandModal, brand)));
                data.AddAttribute(15, "RowContent", (RenderFragment)(row =>
                {
                    // Cells follow the header order. Companies are joined with ", ", so two
                    // companies give "ООО Вектор, ИП Каримов", and null companies give an empty
                    // cell.
                    foreach (var value in new[] { item.brandName, item.description, string.Join(", ", item.companies?.Select(c => c.companyName) ?? new List<string>()) })
                    {
                        row.OpenComponent<MyTableData>(16);
                        row.AddAttribute(17, "Value", value);
                        row.CloseComponent();
                    }
                }));
                data.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // With no MainLayout there is no subscription, and the table then does not reload after
        // brand changes.
        if (MainLayout != null) MainLayout.NotifyBrand += LoadDataAfterChange;
        await LoadData();
    }

    private async void LoadDataAfterChange()
    {
        await LoadData();
    }

    public void Dispose()
    {
        if (MainLayout != null) MainLayout.NotifyBrand -= LoadDataAfterChange;
    }

    protected override async Task LoadData()
    {
        loading = true;
        brandList = await brandService.GetBrandList(pagination, null);
        // When the reply has no PageOption, the previous paging figures stay. A single missing
        // figure falls back to 10 rows, 1 page, page 1 or size 1.
        if (brandList?.PageOption != null)
        {
            totalCount = brandList.PageOption.rowCount ?? 10;
            pageCount = brandList.PageOption.pageCount ?? 1;
            currentPage = brandList.PageOption.pageOffset ?? 1;
            pageSize = brandList.PageOption.pageSize ?? 1;
        }
        loading = false;
        StateHasChanged();
    }
}
