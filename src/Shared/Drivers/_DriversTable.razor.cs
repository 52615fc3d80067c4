/*
 * Shows a paged table of fiscal drivers inside MyTable, filled through DriversService and laid out
 * with pagination and loading fields inherited from ComponentHelper. Parents change the filter
 * through CompanyChanged and ChangeDriverFilter, which set the tab, INN or driver type and then
 * refetch. The Loading callback reports busy state before and after each fetch. During its
 * lifetime the component subscribes to MainLayout.NotifyDrivers, and each notification reloads
 * with count updating switched on. Double-clicking a row or pressing its swap button opens a modal
 * with that row's item.
 */
using FiscalDrive.Models.Enums;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Shared.Components.Buttons;
using FiscalDrive.Shared.Components.Table;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace FiscalDrive.Shared.Drivers
{
    public class _DriversTable : FiscalDrive.Helpers.ComponentHelper, IDisposable
    {

        [Inject] DriversService driversService { get; set; }

        [Parameter]
        public Tabs ActiveTab { get; set; }

        [Parameter]
        public EventCallback<bool> Loading { get; set; }

        [Parameter]
        public List<FiscalDrive.Models.ApiModels.MyData> MyDatas { get; set; } = new List<FiscalDrive.Models.ApiModels.MyData>();

        [Parameter]
        public string driverType { get; set; } = "";

        [Parameter]
        public string selectedINN { get; set; } = "";

        /// <summary>
        /// True only for the first load and for reloads triggered by NotifyDrivers. It is passed to
        /// GetDriversList as its last argument; every other fetch sends false.
        /// </summary>
        bool updCounts = true;

        /// <summary>
        /// Starts as an empty model so the first render has something to show. Each successful
        /// fetch replaces it, and a fetch may return null.
        /// </summary>
        FiscalManager.DTO.CommonModals.BaseListModel<DriverList> DriverList = new FiscalManager.DTO.CommonModals.BaseListModel<DriverList>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MyTable>(0);
            builder.AddAttribute(1, "Loading", loading);
            builder.AddAttribute(2, "Scrollable", true);
            builder.AddAttribute(3, "Total", totalCount);
            builder.AddAttribute(4, "CurrentPage", currentPage);
            // The no-data state appears only when a list came back empty; a null model or a null
            // List gives false.
            builder.AddAttribute(5, "isNoData", DriverList != null && DriverList.List != null && DriverList.List.Count == 0);
            builder.AddAttribute(6, "PageCount", pageCount);
            builder.AddAttribute(7, "PageSize", pageSize);
            builder.AddAttribute(8, "OnPageChange", EventCallback.Factory.Create<RequestPagination>(this, PaginationChanged));
            // Fourteen header columns are always rendered. The replace column is added only on the
            // AllDrivers tab, the same condition used for the row cells, so headers and cells stay
            // aligned.
            builder.AddAttribute(9, "TableHeader", (RenderFragment)(header =>
            {
                header.OpenComponent<MyTableHeader>(10);
                header.AddAttribute(11, "Value", "ID ");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(13);
                header.AddAttribute(14, "Value", "ИНН");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(16);
                header.AddAttribute(17, "Value", "Дата регистрации");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(19);
                header.AddAttribute(20, "Value", "Последнее обновление");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(22);
                header.AddAttribute(23, "Value", "ID терминала");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(25);
                header.AddAttribute(26, "Value", "Фискальный серийный номер");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(28);
                header.AddAttribute(29, "Value", "ZКоличество отчетов");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(31);
                header.AddAttribute(32, "Value", "Максимальное количество ZReport");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(34);
                header.AddAttribute(35, "Value", "Название драйвера");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(37);
                header.AddAttribute(38, "Value", "Бренд");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(40);
                header.AddAttribute(41, "Value", "Время офлайн");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(43);
                header.AddAttribute(44, "Value", "Состояние");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(46);
                header.AddAttribute(47, "Value", "Тип драйвера");
                header.CloseComponent();
                header.OpenComponent<MyTableHeader>(49);
                header.AddAttribute(50, "Value", "Неактивные дни");
                header.CloseComponent();
                if (ActiveTab == Tabs.AllDrivers)
                {
                    header.OpenComponent<MyTableHeader>(51);
                    header.AddAttribute(52, "Value", "Заменить драйвер");
                    header.CloseComponent();
                }
            }));
            builder.AddAttribute(53, "TableData", (RenderFragment)(data =>
            {
                if (DriverList != null && DriverList.List != null && DriverList.List.Count > 0)
                {
                    foreach (var item in DriverList.List)
                    {
                        data.OpenComponent<MyTableRow>(54);
                        data.AddAttribute(55, "Value", item);
                        data.AddAttribute(56, "OnDoubleClick", EventCallback.Factory.Create<object>(this, OpenDriverModal));
                        // Rejected drivers are shaded silver; other rows get an empty style.
                        data.AddAttribute(57, "Style", item.Rejected ? "background-color:silver;" : "");
                        data.AddAttribute(58, "RowContent", (RenderFragment)(row =>
                        {
                            row.OpenComponent<MyTableData>(59);
                            row.AddAttribute(60, "Value", item.Id);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(62);
                            row.AddAttribute(63, "Value", item.Inn);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(65);
                            // A null timestamp leaves the cell empty; otherwise the format is
                            // day.month.year followed by 24-hour time.
                            row.AddAttribute(66, "Value", item.Instime?.ToString("dd.MM.yyyy, HH:mm"));
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(68);
                            row.AddAttribute(69, "Value", item.LastRegTime?.ToString("dd.MM.yyyy, HH:mm"));
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(71);
                            row.AddAttribute(72, "Value", item.TerminalId);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(74);
                            row.AddAttribute(75, "Value", item.FiscalSn);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(77);
                            // Both Z-report cells share the item's colour, which is inserted into
                            // the CSS as it stands.
                            row.AddAttribute(78, "Style", "background-color:" + item.ZreportBackgroundColor + ";");
                            row.AddAttribute(79, "Value", item.ZreportCount);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(81);
                            row.AddAttribute(82, "Style", "background-color:" + item.ZreportBackgroundColor + ";");
                            row.AddAttribute(83, "Value", item.ZreportMaxCount);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(85);
                            row.AddAttribute(86, "Value", item.DriverName);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(88);
                            row.AddAttribute(89, "Value", item.brandName);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(91);
                            row.AddAttribute(92, "Value", item.TimeOffline);
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(94);
                            // Enabled is shown as a short on/off word rather than a boolean.
                            row.AddAttribute(95, "Value", item.Enabled ? "Вкл" : "Выкл");
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(97);
                            // A null driver type shows as an empty cell.
                            row.AddAttribute(98, "Value", item.DriverType ?? "");
                            row.CloseComponent();
                            row.OpenComponent<MyTableData>(100);
                            row.AddAttribute(101, "Value", item.InactiveDays);
                            row.CloseComponent();
                            if (ActiveTab == Tabs.AllDrivers)
                            {
                                row.OpenComponent<MyTableData>(102);
                                row.AddAttribute(103, "Style", "display:flex; justify-content:center; align-items:center; border:none; padding-top:14px;");
                                row.AddAttribute(104, "MyCellData", (RenderFragment)(cell =>
                                {
                                    cell.OpenComponent<MyFabButton>(105);
                                    cell.AddAttribute(106, "Icon", "imgs/swap.svg");
                                    // The row's item is given to the button, and OpenReplaceModal
                                    // takes it as its object argument.
                                    cell.AddAttribute(107, "CallBackData", item);
                                    cell.AddAttribute(108, "OnClick", EventCallback.Factory.Create<object>(this, OpenReplaceModal));
                                    cell.CloseComponent();
                                }));
                                row.CloseComponent();
                            }
                        }));
                        data.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Subscribes before the first fetch. When no MainLayout is available, no subscription is
        /// made. updCounts is cleared only after the initial load has finished.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if(MainLayout != null)
            {
                MainLayout.NotifyDrivers += LoadDataAfterChange;
            }
           
            await LoadData();
            updCounts = false;
        }

        /// <summary>
        /// async void so it can be attached to NotifyDrivers. LoadData catches its own exceptions.
        /// The flag is raised only for this fetch and cleared when it ends.
        /// </summary>
        private async void LoadDataAfterChange()
        {
            updCounts = true;
            await LoadData();
            updCounts = false;
        }

        /// <summary>
        /// Detaches the handler added in OnInitializedAsync; otherwise the layout would keep
        /// calling reloads on a disposed component.
        /// </summary>
        public void Dispose()
        {
            if (MainLayout != null)
            {
                MainLayout.NotifyDrivers -= LoadDataAfterChange;
            }
        }

        /// <summary>
        /// Changes only the INN filter; the paging state is kept as it was before the reload.
        /// </summary>
        public async Task CompanyChanged(string selectedCompany)
        {
            selectedINN = selectedCompany;
            await LoadData();
        }

        public async Task ChangeDriverFilter(Tabs selectedTab, string driverType = "")
        {
            ActiveTab = selectedTab;
            // The AllDrivers tab always clears the INN filter; other tabs keep the current INN.
            selectedINN = selectedTab == Tabs.AllDrivers ? "" : selectedINN;
            this.driverType = driverType;

            // A new filter starts from offset 0 with 10 rows and no date range.
            pagination.startDate = null;
            pagination.endDate = null;
            pagination.pageOffset = 0;
            pagination.pageSize = 10;

            await LoadData();
        }

        /// <summary>
        /// Sets loading and notifies the parent, fetches, then copies the page options into the
        /// inherited counters. Errors are written to the console and swallowed. The finally block
        /// always clears loading, notifies again and re-renders. If the result or its PageOption is
        /// null, the counters keep their previous values.
        /// </summary>
        protected override async Task LoadData()
        {           
            try
            {
                
                loading = true; 
                await Loading.InvokeAsync(loading);
                // The driver type is sent as an empty string when null, together with the current
                // tab, INN and updCounts flag.
                DriverList = await driversService.GetDriversList(pagination, driverType ?? "", ActiveTab, selectedINN, updCounts);
                if (DriverList != null && DriverList.PageOption != null)
                {
                    // Every missing option falls back to a default: rowCount null gives totalCount
                    // 10, pageCount null gives 1, pageOffset null gives currentPage 1, and
                    // pageSize null gives 1.
                    totalCount = DriverList.PageOption.rowCount ?? 10;
                    pageCount = DriverList.PageOption.pageCount ?? 1;
                    currentPage = DriverList.PageOption.pageOffset ?? 1;
                    pageSize = DriverList.PageOption.pageSize ?? 1;
                    StateHasChanged();
                }
               
            }
            catch(Exception ex)
            {
                // If the fetch throws, DriverList is never reassigned, so the previous rows stay
                // on screen.
                Console.WriteLine(ex.Message);
            }
            finally
            {
                loading = false;
                await Loading.InvokeAsync(loading);
                StateHasChanged();
            }
        }




        /// <summary>
        /// Both modal openers call the same helper; only the FromMyModal value differs.
        /// </summary>
        private void OpenDriverModal(object driver)
        {
            OpenMyModal(FromMyModal.RegisterDriver, driver);
        }

        private void OpenReplaceModal(object driver)
        {
            OpenMyModal(FromMyModal.ReplaceDriver, driver);
        }

       


        public async Task OnChage(FiscalDrive.Helpers.Pagination pagination)
        {
            await Task.Delay(1);
        }


    }
}
