/*
 * Keeps one paging and filter state per component, in the pagination object. Each pager, search or
 * date change writes to it and then awaits the page's LoadData override. The company lookup fills
 * the options of a company picker.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Layouts;
using Microsoft.AspNetCore.Components;

namespace FiscalDrive.Helpers
{
    // Base of the pages and tables: paging, search, dates, the company filter and the modals.
    public class ComponentHelper : ComponentBase
    {
        [CascadingParameter]
        public MainLayout MainLayout { get; set; }
        [Inject]
        protected CompanyService companyService { get; set; }

        protected RequestPagination pagination = new RequestPagination();
        protected bool loading;
        protected int totalCount;
        protected int pageCount = 1;
        protected int currentPage = 1;
        protected int pageSize = 10;

        protected List<SelectOptions> companyOptions = new List<SelectOptions>();
        protected string CompanyName = "";
        protected bool CompanyDataloading;

        /// <summary>
        /// Does nothing here; a page overrides it to fetch with the current pagination, and every
        /// filter change awaits it.
        /// </summary>
        protected virtual Task LoadData() => Task.CompletedTask;

        // The pager hands in the chosen 1-based page; the API takes the 0-based one.
        protected async void PaginationChanged(RequestPagination page)
        {
            // Pager page 1 becomes offset 0, and page 3 becomes offset 2.
            pagination.pageOffset = page.pageOffset - 1;
            pagination.pageSize = page.pageSize;
            await LoadData();
        }

        protected void OpenMyModal(FromMyModal modal, object data)
        {
            // Null-conditional, so a component rendered outside MainLayout's cascade opens
            // nothing.
            MainLayout?.OpenMyModal(modal, data);
        }

        public async Task OnSearch(string text)
        {
            pagination.searchText = text;
            // Goes back to the first page, since the old offset may lie past the end of the
            // narrowed results.
            pagination.pageOffset = 0;
            await LoadData();
        }

        public async Task DateChanged(DateTime start, DateTime end)
        {
            pagination.startDate = start;
            pagination.endDate = end;
            pagination.pageOffset = 0;
            await LoadData();
        }

        protected async Task GetCompanies(string search)
        {
            CompanyDataloading = true;
            var companies = await companyService.GetCompanyList(new RequestPagination { searchText = search ?? "" });
            // Options are keyed by INN and shown by company name; a missing answer or list gives
            // an empty list.
            companyOptions = companies?.List?.Select(c => new SelectOptions { Key = c.inn, Value = c.companyName }).ToList() ?? new List<SelectOptions>();
            CompanyDataloading = false;
        }
    }
}
