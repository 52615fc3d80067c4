/*
 * A paged table of companies that loads a page from companyService on start and reloads whenever
 * MainLayout raises NotifyCompany. LoadData copies the page's paging options into the inherited
 * fields that MyTable reads. Double-clicking a row opens the AddNewCompany modal with that row's
 * CompanyList, which the modal uses as its edit data. Dispose removes the event subscription added
 * in OnInitializedAsync.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Helpers;
using FiscalDrive.Models.ApiModels.Company;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components;
using FiscalDrive.Shared.Components.Table;
using FiscalManager.DTO.CommonModals;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Company;

public class _CompanyTable : ComponentHelper, IDisposable
{
    /// <summary>
    /// The last page returned by the service; it starts empty and becomes null if the service
    /// returns null.
    /// </summary>
    private BaseListModel<CompanyList> companyList = new BaseListModel<CompanyList>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MyTable>(0);
        builder.AddAttribute(1, "Loading", loading);
        builder.AddAttribute(2, "Total", totalCount);
        builder.AddAttribute(3, "PageCount", pageCount);
        builder.AddAttribute(4, "CurrentPage", currentPage);
        builder.AddAttribute(5, "PageSize", pageSize);
        builder.AddAttribute(6, "OnPageChange", EventCallback.Factory.Create<RequestPagination>(this, PaginationChanged));
        // True only for a non-null empty list; a null list shows neither rows nor the no-data
        // state.
        builder.AddAttribute(7, "isNoData", companyList != null && companyList.List != null && companyList.List.Count == 0);
        builder.AddAttribute(8, "TableHeader", (RenderFragment)(header =>
        {
            header.OpenComponent<MyTableHeader>(9);
            header.AddAttribute(10, "Value", "ИНН");
            header.CloseComponent();

            header.OpenComponent<MyTableHeader>(12);
            header.AddAttribute(13, "Value", "Название организации");
            header.CloseComponent();

            header.OpenComponent<MyTableHeader>(15);
            header.AddAttribute(16, "Value", "Адресс");
            header.CloseComponent();

            header.OpenComponent<MyTableHeader>(18);
            header.AddAttribute(19, "Value", "Время офлайн");
            header.CloseComponent();

            header.OpenComponent<MyTableHeader>(21);
            header.AddAttribute(22, "Value", "Активный");
            header.CloseComponent();
        }));
        builder.AddAttribute(23, "TableData", (RenderFragment)(data =>
        {
            if (companyList != null && companyList.List != null && companyList.List.Count > 0)
            {
                foreach (var item in companyList.List)
                {
                    data.OpenComponent<MyTableRow>(24);
                    data.AddAttribute(25, "Value", item);
                    // Hands the row's CompanyList, typed as object, to OpenCompanyModal, which
                    // passes it on as the modal's data.
                    data.AddAttribute(26, "OnDoubleClick", EventCallback.Factory.Create<object>(this, OpenCompanyModal));
                    data.AddAttribute(27, "RowContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MyTableData>(28);
                        row.AddAttribute(29, "Value", item.inn);
                        row.CloseComponent();

                        row.OpenComponent<MyTableData>(31);
                        row.AddAttribute(32, "Value", item.companyName);
                        row.CloseComponent();

                        row.OpenComponent<MyTableData>(34);
                        row.AddAttribute(35, "Value", item.address);
                        row.CloseComponent();

                        row.OpenComponent<MyTableData>(37);
                        row.AddAttribute(38, "Value", item.timeOffline);
                        row.CloseComponent();

                        row.OpenComponent<MyTableData>(40);
                        row.AddAttribute(41, "Value", item.driverState);
                        row.CloseComponent();
                    }));
                    data.CloseComponent();
                }
            }
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Subscribing lets the table refresh after a company changes elsewhere; the null check
        // skips it when there is no layout.
        if(MainLayout != null) MainLayout.NotifyCompany += LoadDataAfterChange;
        await LoadData();
    }

    /// <summary>
    /// Returns void to fit the event's delegate; LoadData catches its own exceptions, so none
    /// escape this async void method.
    /// </summary>
    private async void LoadDataAfterChange()
    {
        await LoadData();
    }
    public void Dispose()
    {
        // Unsubscribing stops the layout from holding on to and calling a disposed table.
        if (MainLayout != null) MainLayout.NotifyCompany -= LoadDataAfterChange;
    }
    private void OpenCompanyModal(object company)
    {
        OpenMyModal(FiscalDrive.Models.Enums.FromMyModal.AddNewCompany,company);
    }
    protected override async Task LoadData()
    {
        try
        {
            loading = true;
            // If companyService is null, the previous list and paging values stay as they were.
            if (companyService != null) companyList = await companyService.GetCompanyList(pagination);
            if(companyList!=null&& 
                companyList.PageOption!=null)
            {
                // Each missing option falls back separately, e.g. a null rowCount with pageCount 3
                // gives totalCount 10 and pageCount 3.
                totalCount = companyList.PageOption.rowCount??10;
                pageCount = companyList.PageOption.pageCount ?? 1;
                currentPage = companyList.PageOption.pageOffset ?? 1;
                pageSize = companyList.PageOption.pageSize ?? 1;
                StateHasChanged();
            }
        }
        catch (Exception e)
        {

        }
        finally
        {
            // Cleared and re-rendered even after a failure, so the table's loading indicator
            // always stops.
            loading = false;
            StateHasChanged();
        }
    }
}
