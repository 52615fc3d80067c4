/*
 * Shows a modal that lists other drivers of the same driver type as the one passed in through
 * ModalData and lets the user pick one to swap with it. Parameter changes load the first page of
 * candidates, paging events reload a chosen page, and the selection is stored as a numeric id.
 * ReplaceDriver then sends the chosen id and the current driver's id to the drivers service. On
 * success it closes the modal with a ReplaceDriver result.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Helpers;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components;
using FiscalDrive.Shared.Components.Buttons;
using FiscalDrive.Shared.Components.Containers;
using FiscalManager.DTO.CommonModals;
using Microsoft.AspNetCore.Components;

namespace FiscalDrive.Shared.Drivers
{
    public partial class _DriversReplaceModal:MyAllModalsHelper
    {
        string driverName = "";
        RequestPagination request = new RequestPagination();
       public PageOption pagination { get; set; } = new PageOption();
        DriverList currentDriver = new DriverList();
        List<SelectOptions> driverOptions = new List<SelectOptions>();
        [Inject] NotificationService notficationService { get; set; }
        bool loading;
        bool driverLoading;
        bool replacing;
        string search = "";
        int fromDriverId;
        int currentPage = 1;
        int totalCount = 10;
        int pageCount = 10;
        int pageSize = 1;
        [Inject] DriversService driverService { get; set; }
        bool paginationChanged;


        /// <summary>
        /// Label for the current driver: its name if set, otherwise TerminalId, then Inn, then the
        /// numeric Id as text.
        /// </summary>
        private string selectedDriverName
        {
            get
            {
                return (string.IsNullOrEmpty(currentDriver.DriverName) == true ?
                    (currentDriver.TerminalId?.ToString() ?? currentDriver.Inn ?? currentDriver.Id.ToString()) : currentDriver.DriverName);
            }
        }

        protected async override void OnParametersSet()
        {

            if (ModalData != null)
            {
                // Loading runs only when the modal data is a DriverList. Any other data leaves the
                // state unchanged.
                if (ModalData is DriverList activeInActiveDriver)
                {
                    this.loading = true;
                    currentDriver = activeInActiveDriver;
                    await GetDrivers("");
                    this.loading = false;
                    this.StateHasChanged();
                }
            }
        }


        private async Task GetDrivers(string search)
        {
            try
            {
                driverLoading = true;
                // A normal load or search starts from offset 0. Only a call coming from
                // PaginationChanged keeps the offset it set, and the flag is cleared again after
                // the load.
                if (paginationChanged == false)
                {
                    request.pageOffset = 0;
                }
                request.searchText = search;
                var res = await driverService.GetActiveInActiveDrivers(request);
                if (res!=null && res.List!=null)
                {
                    if (res.PageOption != null)
                    {
                        totalCount = res.PageOption.rowCount??10;
                        pageCount = res.PageOption.pageCount??1;
                        currentPage = res.PageOption.pageOffset ?? 1;
                        pageSize = res.PageOption.pageSize ?? 1;
                    }
                    // Drivers of a different type are removed after the server has paged the
                    // results. A page can therefore show fewer entries than pageSize.
                    res.List.RemoveAll(r => r.DriverType != this.currentDriver.DriverType);
                    // Option text is the name plus the terminal in parentheses, e.g. "Ivan" with
                    // "T7" gives "Ivan (T7)". With no terminal it gives "Ivan " with a trailing
                    // space. With no name it is the bare TerminalId.
                    driverOptions = res.List.Select(s => new SelectOptions()
                    {
                        Key = s.Id,
                        Value = (!string.IsNullOrEmpty(s.DriverName)) ? s.DriverName + " " + (!string.IsNullOrEmpty(s.TerminalId)?"("+s.TerminalId+")":"") : s.TerminalId
                    }).ToList();
                }
                paginationChanged = false;

                driverLoading = false;
            } catch (Exception)
            {


            }
        }


        private void driverSelectionChanged(object key)
        {
            try
            {
                var keyInt = key as string;
                // A key that is not a string, or that does not parse as an integer, becomes 0, and
                // ReplaceDriver will then refuse to act.
                fromDriverId = int.TryParse(keyInt, out var _keyInt) == true ? _keyInt : 0;
                driverName = driverOptions.FirstOrDefault(f => (int)f.Key == fromDriverId)?.Value?.ToString()??"" ;
                StateHasChanged();
            }
           catch (Exception e) { Console.WriteLine(e.Message); }
        }
        public async void PaginationChanged(RequestPagination _pagination)
        {
            // The pager reports 1-based pages while the request uses a 0-based offset, so page 3
            // becomes offset 2.
            _pagination.pageOffset -= 1;
            request.pageOffset = _pagination.pageOffset;
            request.pageSize = _pagination.pageSize;
            paginationChanged = true;
            await GetDrivers(request.searchText);

            StateHasChanged();
        }

        public async Task ReplaceDriver()
        {
            replacing = true;
            // Both ids must be positive. Otherwise nothing is sent and only the replacing flag
            // toggles.
            if (currentDriver.Id > 0 && fromDriverId>0)
            {
             var res =await   driverService.ReplaceDriver(fromDriverId,currentDriver.Id);
                // A null response or body shows no message and leaves the modal open.
                if (res?.Body != null)
                {
                    await notficationService.Success("Драйвер успешно заменен", 2.5);
                    CloseModel(FromMyModal.ReplaceDriver, true);
                }
            }
            replacing = false;
        }
    }
}
