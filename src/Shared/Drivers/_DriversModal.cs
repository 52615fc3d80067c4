/*
 * Backs a Blazor modal that edits a fiscal driver record and then saves, registers, rejects or
 * deletes it through the driver service. OnParametersSetAsync copies the incoming DriverList from
 * ModalData into the save request and the register request, and resolves the creator's name, the
 * company name and the brand. Company and brand pickers are filled by GetCompanies and GetBrands,
 * and choosing a company reloads that company's brands. The dataupdated flag, set by SaveDriver,
 * stops later parameter updates from copying ModalData over what the user has typed.
 * BuildRenderTree draws the modal by hand, and each footer button shows or hides depending on the
 * tab the record came from and the loading flags.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Helpers;
using FiscalDrive.Models.ApiModels.Brands;
using FiscalDrive.Models.ApiModels.Company;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components.Buttons;
using FiscalDrive.Shared.Components.Containers;
using FiscalDrive.Shared.Components.MySelect;
using FiscalDrive.Shared.MyInputSelect;
using FiscalDrive.Shared;
using FiscalManager.DTO.CommonModals;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using FiscalDrive.Models.ApiModels.Users;
using FiscalDrive.Shared.Components;

namespace FiscalDrive.Shared.Drivers
{
    /// <summary>
    /// Visible, ModalData, CloseModel, ValidateDriverModel and the isInvalid flags keyed by
    /// ValidationKeys come from MyAllModalsHelper; this class only fills and reads them.
    /// </summary>
    public class _DriversModal : MyAllModalsHelper
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private AuthenticationService authService { get; set; }
        [Inject]
        private NotificationService notification { get; set; }
        [Inject]
        private UsersService userService { get; set; }
        [Inject]
        private BrandService brandService { get; set; }
        [Inject]
        private DriversService driverService { get; set; }
        [Inject]
        private CompanyService companyService { get; set; }

        /// <summary>
        /// The form model: inputs bind straight to its fields, and SaveDriver sends it as it stands
        /// to AddNewDriver.
        /// </summary>
        private DriverPostSaveRequest request = new DriverPostSaveRequest();
        /// <summary>
        /// The record passed in through ModalData. Its FromTab picks which footer buttons appear,
        /// and its Instime and Updtime feed the header dates.
        /// </summary>
        private DriverList driver = new DriverList();
        /// <summary>
        /// Cached company list; GetCompanies fetches it only while it is null or empty, and later
        /// calls just filter it.
        /// </summary>
        private BaseListModel<CompanyList> Companies = new BaseListModel<CompanyList>();
        private BaseListModel<Brand> Brands = new BaseListModel<Brand>();
        /// <summary>
        /// Options for the company picker, built from Companies with the INN as key and the company
        /// name as value.
        /// </summary>
        private List<SelectOptions> selectOptions = new List<SelectOptions>();
        private List<SelectOptions> brandOptions = new List<SelectOptions>();
        private List<SelectOptions> driverTypeOptions = new List<SelectOptions>();

        /// <summary>
        /// Shared paging object; GetCompanies sets a page size of 1000000 on it before fetching the
        /// list.
        /// </summary>
        private RequestPagination pagination = new RequestPagination();
        /// <summary>
        /// Terminal id and the two GUIDs used by RegisterDriver. They are filled from the loaded
        /// driver, then replaced by the values AddNewDriver returns; a non-null guidConfirm is what
        /// makes the register button appear.
        /// </summary>
        private RegisterDriverRequest registerRequest = new RegisterDriverRequest();

        private bool CompanyDataloading = false;
        private bool BrandLoading = false;
        private bool onParamLoading = false;
        private bool saveLoading = false;
        private bool deleteLoading = false;
        private bool rejectLoading = false;
        private bool registerLoading = false;
        /// <summary>
        /// Set to true by SaveDriver. From then on OnParametersSetAsync skips its copy, so a
        /// re-render of the parent cannot reset the form to the old record.
        /// </summary>
        private bool dataupdated;

        private string? userName = "";
        private string recieptMax = "";
        private string zReportMaxCount = "";
        private string CompanyName = "";
        private string BrandName = "";

        /// <summary>
        /// Fiscal serial number as it was when the record loaded. SaveDriver uses it so that
        /// keeping a driver's own serial does not count as a duplicate.
        /// </summary>
        private string? requestFiscalSn = "";
        private bool isAdmin = false;
        private bool isUnique = true;
        /// <summary>
        /// Rejected flag of the loaded driver. Reject sends its negation, and the reject button's
        /// label is chosen from it.
        /// </summary>
        private bool rejectState = false;
        /// <summary>
        /// Offline time kept as text for the input. SaveDriver parses it and falls back to 30 when
        /// it does not parse.
        /// </summary>
        private string? timeOffline = "30";

        #region ForHtml

        /// <summary>
        /// Day.month.year hours:minutes, or an empty string when the timestamp is null, which hides
        /// that header line and can drop the header's bottom border.
        /// </summary>
        private string? createDate => driver.Instime.HasValue ? driver.Instime.Value.ToString("dd.MM.yyyy HH:mm") : "";
        private string? updDate => driver.Updtime.HasValue ? driver.Updtime.Value.ToString("dd.MM.yyyy HH:mm") : "";

        #endregion

        /// <summary>
        /// Shows the loading overlay while the company list, the driver types and the admin role
        /// are fetched, then redraws.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            onParamLoading = true;
            StateHasChanged();

            await GetCompanies("");
            await GetDriverTypes();

            isAdmin = await IsAdmin();

            onParamLoading = false;

            await authService.GetMe();

            StateHasChanged();
        }

        /// <summary>
        /// Runs on every parameter update, but the copy below runs only while ModalData holds a
        /// DriverList and no save has happened yet.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (ModalData != null && !dataupdated)
            {
                // The pattern variable hides the field of the same name, so this.driver is needed
                // to store it.
                if (ModalData is DriverList driver)
                {
                    onParamLoading = true;
                    StateHasChanged();
                    this.driver = driver;
                    request.id = driver.Id;
                    request.terminalId = driver.TerminalId;
                    request.guidRequest = driver.GuidRequest;
                    request.guidConfirm = driver.GuidConfirm;
                    request.inn = driver.Inn;
                    request.fiscalSn = driver.FiscalSn;
                    requestFiscalSn = request.fiscalSn;
                    request.driverName = driver.DriverName;
                    request.enabled = driver.Enabled;
                    request.receiptCount = driver.ReceiptCount;
                    request.receiptMaxCount = driver.ReceiptMaxCount;
                    request.zreportCount = driver.ZreportCount;
                    request.zreportMaxCount = driver.ZreportMaxCount;
                    request.driverType = driver.DriverType;
                    request.brandId = driver.brandId;
                    request.brandName = driver.brandName;
                    rejectState = driver.Rejected;
                    BrandName = request.brandName;
                    timeOffline = driver.TimeOffline;

                    // The register request starts from the loaded ids, so an existing driver can
                    // be registered without saving first.
                    registerRequest.terminalId = driver?.TerminalId;
                    registerRequest.guidRequest = driver?.GuidRequest;
                    registerRequest.guidConfirm = driver?.GuidConfirm;

                    recieptMax = driver?.ReceiptMaxCount?.ToString();
                    zReportMaxCount = driver?.ZreportMaxCount?.ToString();

                    try
                    {
                        // Only looks up a creator when UserId is neither null nor 0; otherwise
                        // userName keeps its initial empty string and the "created by" line is not
                        // drawn.
                        if (driver?.UserId != null && driver?.UserId != 0)
                        {
                            var user = await userService.GetUser(driver?.UserId);
                            // The first name wins even when lastName is set. An empty string
                            // counts as present, because ?? only skips null. When every part is
                            // null, "admin" is shown.
                            userName = user?.Body?.firstName ?? user?.Body?.lastName ?? user?.Body?.username ?? "admin";
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the user lookup shows a fixed placeholder name instead of
                        // leaving the field empty.
                        userName = "Неизвестно";
                    }

                    try
                    {
                        // With an INN the company name is looked up and that company's brands are
                        // loaded; without one the company list is loaded so a company can be
                        // chosen.
                        if (request.inn != null)
                        {
                            var company = await companyService.GetCompanyByINN(request.inn);
                            CompanyName = company.Body?.companyName ?? "";
                            await GetBrands("");
                        }
                        else
                        {
                            await GetCompanies("");
                        }
                    }
                    catch (Exception ex) { }

                    try
                    {
                        // Checks the stored brand against the company's current brand list:
                        // BrandName keeps the value only if a brand with exactly that name exists,
                        // and is otherwise cleared for display. request.brandName itself is left
                        // as loaded.
                        if (request.brandId != null)
                        {
                            var companyInn = new CompanyByInn(request.inn);
                            var brandList = await brandService.GetCompanyListByINNS(companyInn);
                            BrandName = brandList?.List?.FirstOrDefault(f => f.brandName == request.brandName)?.brandName ?? "";
                        }

                    }
                    catch (Exception ex) { }

                    onParamLoading = false;
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Clears the brand, both the display and the request; when deleteCompany is true it also
        /// clears the INN and the company name.
        /// </summary>
        private void RemoveItem(bool deleteCompany = false)
        {
            request.brandName = "";
            BrandName = "";

            if (deleteCompany == true)
            {
                request.inn = "";
                CompanyName = "";
            }
        }

        /// <summary>
        /// Runs when a brand is chosen. An empty or non-string key clears the shown name but leaves
        /// request.brandName as it was.
        /// </summary>
        private void BrandSelectionChanged(object key)
        {
            BrandName = (key as string) ?? "";
            if (!string.IsNullOrEmpty(BrandName))
            {
                request.brandName = BrandName;
            }
        }

        /// <summary>
        /// Asks the auth service for the current user and returns true only when the roles list
        /// contains "ROLE_ADMIN". A null body, null roles or any exception gives false, and the
        /// exception message goes to the console.
        /// </summary>
        private async Task<bool> IsAdmin()
        {
            try
            {
                var userInfo = await authService.GetMe();
                return userInfo.Body?.roles != null && userInfo.Body.roles.Contains("ROLE_ADMIN");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs when a company is chosen: sets the INN and the shown name, then reloads brands for
        /// that INN.
        /// </summary>
        private async void ComponaySelectionChanged(object key)
        {
            var value = (key as string) ?? "";
            // The shown name is looked up from the current picker options; when no option matches,
            // it becomes an empty string.
            CompanyName = selectOptions.FirstOrDefault(f => f.Key == key)?.Value?.ToString() ?? "";
            var sameCompany = request.inn == value;
            request.inn = value;
            // The brand is cleared only when the INN actually changed, so choosing the same
            // company again keeps the chosen brand.
            if (!sameCompany)
            {
                request.brandName = null;
                BrandName = "";
            }
            // Brands are reloaded even for the same company. If the new list has exactly one
            // brand, GetBrands selects it automatically.
            await GetBrands("");
        }

        /// <summary>
        /// Fills the driver-type picker. On failure or a null list the options stay as they were,
        /// which is empty on first load.
        /// </summary>
        private async Task GetDriverTypes()
        {
            try
            {
                var types = await driverService.GetDriverTypes();
                if (types != null && types.List != null)
                {
                    // Each type's Id is used as both key and shown value, so the picker stores the
                    // same string that goes into request.driverType.
                    driverTypeOptions = types.List.Select(s => new SelectOptions() { Key = s.Id, Value = s.Id }).ToList();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sets the type directly. "TERMINAL" hides the fiscal serial and offline-time inputs and
        /// skips the uniqueness check in SaveDriver.
        /// </summary>
        private void DriverTypeChanged(string key)
        {
            request.driverType = key;
        }

        /// <summary>
        /// Filters the company picker by searchText. An empty string matches every company, so ""
        /// gives the full list.
        /// </summary>
        private async Task GetCompanies(string searchText)
        {
            try
            {
                // Fetches only when there is no cached list. Search typing after that filters
                // locally and makes no request.
                if (Companies.List?.Count == 0 || Companies.List == null)
                {
                    pagination.pageSize = 1000000;
                    CompanyDataloading = true;
                    var temp = await companyService.GetCompanyList(pagination);
                    Companies = temp ?? new BaseListModel<CompanyList>();
                }

                if (Companies != null && Companies.List != null)
                {
                    // The match is case-insensitive and can be anywhere in the name: for example
                    // "abc" matches "XABCY".
                    selectOptions = Companies.List.Select(company => new SelectOptions()
                    {
                        Key = company.inn,
                        Value = company.companyName ?? ""
                    }).Where(option => option.Value?.ToString().IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // The flag is reset and the component redrawn whether the fetch worked or not.
                CompanyDataloading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Loads the brands of the company in request.inn and filters them by searchText. Nothing
        /// is fetched when the INN is null or empty, but the finally block still resets the flag
        /// and redraws.
        /// </summary>
        private async Task GetBrands(string searchText)
        {
            try
            {
                if (!string.IsNullOrEmpty(request.inn))
                {
                    var body = new CompanyByInn(request.inn);
                    pagination.searchText = searchText;
                    pagination.pageSize = 15;
                    BrandLoading = true;
                    var temp = await brandService.GetCompanyListByINNS(body);
                    Brands = temp ?? new BaseListModel<Brand>();

                    if (Brands != null && Brands.List != null)
                    {
                        // Unlike the company filter, this match is case-sensitive, and brands with
                        // a null name are left out.
                        brandOptions = Brands.List.Select(brand => new SelectOptions()
                        {
                            Key = brand.brandName,
                            Value = brand.brandName
                        }).Where(w => w.Value != null && w.Value.ToString().Contains(searchText)).ToList();
                    }

                    // A single remaining option is chosen automatically. This can happen while
                    // typing, when only one name contains the typed text, as well as after a
                    // company is chosen.
                    if (brandOptions?.Count == 1)
                    {
                        request.brandName = brandOptions?.FirstOrDefault()?.Key?.ToString();
                        BrandName = request.brandName ?? "";
                    }

                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                BrandLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Saves the form. Validation runs first, then a uniqueness check on the fiscal serial, and
        /// only then the save call. The response's ids go into registerRequest so the register
        /// button can follow.
        /// </summary>
        private async Task SaveDriver()
        {
            try
            {
                saveLoading = true;
                // Set before anything else so that a parameter update arriving during the awaits
                // below does not reload the form from the old record.
                dataupdated = true;

                // For example "45" gives 45, while "", "abc" or a null value give 30.
                request.timeOffline = int.TryParse(timeOffline, out int tempValue) ? tempValue : 30;

                // ValidateDriverModel decides whether the save goes ahead; the isInvalid flags the
                // inputs show come from the same helper.
                if (ValidateDriverModel(request))
                {
                    var temp = await driverService.IsUnique(request.fiscalSn);
                    // A serial counts as acceptable when the service does not return false, or
                    // when it is unchanged from the loaded record. That way a driver can be saved
                    // again with its own serial.
                    isUnique = temp != false || request.fiscalSn == requestFiscalSn;

                    // TERMINAL drivers have no fiscal serial input, so the check result is
                    // overridden.
                    if (request.driverType == "TERMINAL")
                    {
                        isUnique = true;
                    }

                    if (isUnique)
                    {
                        var registerData = await driverService.AddNewDriver(request);

                        // Outside the driver tab the modal closes right after saving. On the
                        // driver tab it stays open so the register button can be used.
                        if (driver.FromTab != Tabs.Driver)
                        {
                            CloseModel(FromMyModal.RegisterDriver, true);
                        }

                        // Rebuilt from the save response. If the response carries no guidConfirm,
                        // the register button is hidden.
                        registerRequest = new RegisterDriverRequest();
                        registerRequest.terminalId = registerData?.Body?.TerminalId;
                        registerRequest.guidRequest = registerData?.Body?.GuidRequest;
                        registerRequest.guidConfirm = registerData?.Body?.GuidConfirm;
                    }
                }
                else if (string.IsNullOrEmpty(request.brandName))
                {
                    await notification.Error("Пожалуйста, выберите бренд", 2.5);
                }
                StateHasChanged();
            }
            catch (Exception ex)
            {

            }
            finally
            {
                saveLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Registers using the ids from registerRequest. When no driver type is chosen, "rkeeper"
        /// is passed instead. It then reports success and closes the modal with true.
        /// </summary>
        private async Task RegisterDriver()
        {
            registerLoading = true;
            await driverService.Register(registerRequest, request.driverType ?? "rkeeper");
            registerLoading = false;

            await notification.Success("Успешный", 2.5);
            CloseModel(FromMyModal.RegisterDriver, true);
            StateHasChanged();
        }

        /// <summary>
        /// Does nothing for a record without an id; otherwise deletes it, reports success and
        /// closes the modal with true.
        /// </summary>
        private async Task Delete()
        {
            if (request.id != null)
            {
                deleteLoading = true;
                await driverService.DeleteDriver(request.id);
                deleteLoading = false;

                await notification.Success("Успешный", 2.5);
                CloseModel(FromMyModal.RegisterDriver, true);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Flips the rejected state: a rejected driver is sent false and a non-rejected one true,
        /// matching the button's label.
        /// </summary>
        private async Task Reject()
        {
            if (request.id != null)
            {
                rejectLoading = true;
                await driverService.RejectDriver(request.id!.Value, !rejectState);
                rejectLoading = false;

                await notification.Success("Успешный", 2.5);
                CloseModel(FromMyModal.RegisterDriver, true);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Bound to the "active" checkbox; it only changes the request, and nothing is sent until
        /// Save.
        /// </summary>
        private void driverState(bool state)
        {
            request.enabled = state;
        }

        /// <summary>
        /// Shows the notification first and then calls the JavaScript function copyToClipboard,
        /// which has to be reachable on the page for the copy to work.
        /// </summary>
        private async Task CopyToclipBoard(string value)
        {
            await notification.Success("Скопировано в буфер обмена", 2.5);
            await JSRuntime.InvokeVoidAsync("copyToClipboard", value);
        }

        /// <summary>
        /// Hand-written render tree. The integer passed to each call is a sequence number that
        /// Blazor uses to match frames between renders. Each one must stay fixed and unique within
        /// this method, so any new element needs a new number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MyModal>(0);
            builder.AddAttribute(1, "Visible", Visible);
            builder.AddAttribute(2, "Style", "padding:0px;");
            // The header's bottom border is drawn only when there is a creator name or a creation
            // date to show under the title.
            builder.AddAttribute(3, "HeaderStyle", $"height:auto; gap:10px; border-color:var(--gray); {(!string.IsNullOrEmpty(userName) || !string.IsNullOrEmpty(createDate) ? "border-bottom:1px solid;" : "")}");
            builder.AddAttribute(4, "CloseIconStyle", "margin:20px;");
            builder.AddAttribute(5, "BodyStyle", "padding:20px;");
            builder.AddAttribute(6, "Loading", onParamLoading);
            builder.AddAttribute(7, "Width", "80%");
            builder.AddAttribute(8, "Height", "90%");
            builder.AddAttribute(9, "FooterStyle", "margin:0px 20px 20px;");
            // Closing with the header icon passes false, while the save, register, delete and
            // reject paths pass true.
            builder.AddAttribute(10, "OnClose", EventCallback.Factory.Create(this, e =>
            {
                CloseModel(FromMyModal.RegisterDriver, false);
            }));
            builder.AddAttribute(11, "Header", (RenderFragment)(header =>
            {
                header.OpenComponent<MyColumn>(12);
                header.AddAttribute(13, "Style", "gap:10px; padding:20px 0px 0px 20px;");
                header.AddAttribute(14, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<MyRow>(15);
                    column.AddAttribute(16, "ChildContent", (RenderFragment)(row =>
                    {
                        row.OpenComponent<MyLabel>(17);
                        row.AddAttribute(18, "Label", "Менеджер драйвера");
                        row.CloseComponent();
                    }
                    ));
                    column.CloseComponent();
                    column.AddMarkupContent(19, "\r\n            ");
                    column.OpenComponent<MyColumn>(20);
                    column.AddAttribute(21, "Style", "padding-bottom:5px; gap:5px;");
                    column.AddAttribute(22, "ChildContent", (RenderFragment)(dates =>
                    {
                        dates.OpenComponent<MyColumn>(23);
                        dates.AddAttribute(24, "Style", "flex:1; gap:4px;");
                        dates.AddAttribute(25, "ChildContent", (RenderFragment)(created =>
                        {
                            // The creator and creation-time lines are each drawn only when their
                            // text is not empty, so a new record shows just the title.
                            if (!string.IsNullOrEmpty(userName))
                            {
                                created.OpenElement(26, "span");
                                created.AddAttribute(27, "class", "input-label");
                                created.AddMarkupContent(28, "Создал: ");
                                created.AddContent(29, userName);
                                created.CloseElement();
                            }
                            if (!string.IsNullOrEmpty(createDate))
                            {
                                created.OpenElement(30, "span");
                                created.AddAttribute(31, "class", "input-label");
                                created.AddMarkupContent(32, "Время создания: ");
                                created.AddContent(33, createDate);
                                created.CloseElement();
                            }
                        }
                        ));
                        dates.CloseComponent();
                        dates.AddMarkupContent(34, "\r\n                ");
                        dates.OpenComponent<MyColumn>(35);
                        dates.AddAttribute(36, "Style", "flex:1; gap:4px");
                        dates.AddAttribute(37, "ChildContent", (RenderFragment)(updated =>
                        {
                            // An empty span is always drawn first in the update column, so the
                            // column still has content when there is no update time.
                            updated.AddMarkupContent(38, "<span></span>");
                            if (!string.IsNullOrEmpty(updDate))
                            {
                                updated.OpenElement(39, "span");
                                updated.AddAttribute(40, "class", "input-label");
                                updated.AddMarkupContent(41, "Время последнего обновления: ");
                                updated.AddContent(42, updDate);
                                updated.CloseElement();
                            }
                        }
                        ));
                        dates.CloseComponent();
                    }
                    ));
                    column.CloseComponent();
                }
                ));
                header.CloseComponent();
            }
            ));
            // The body has three columns: driver fields, the company picker, and the brand picker.
            builder.AddAttribute(43, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<MyRow>(44);
                body.AddAttribute(45, "Style", "gap:30px; display: flex; height:100%; justify-content: center; align-items: flex-start;");
                body.AddAttribute(46, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MyColumn>(47);
                    row.AddAttribute(48, "Style", "flex:1; gap:10px;");
                    row.AddAttribute(49, "ChildContent", (RenderFragment)(fields =>
                    {
                        fields.OpenComponent<MyInput>(50);
                        fields.AddAttribute(51, "Label", "Имя драйвера");
                        fields.AddAttribute(52, "isError", isInvalid[ValidationKeys.driverName]);
                        fields.AddAttribute(53, "Value", request.driverName);
                        fields.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.driverName = value));
                        fields.CloseComponent();
                        fields.AddMarkupContent(55, "\r\n                ");
                        fields.OpenComponent<MyInput>(56);
                        fields.AddAttribute(57, "Disabled", true);
                        fields.AddAttribute(58, "Label", "ID терменала");
                        fields.AddAttribute(59, "isError", isInvalid[ValidationKeys.driverTerminalID]);
                        // The terminal ID input is disabled; clicking its content copies the id to
                        // the clipboard instead.
                        fields.AddAttribute(60, "OnContentClicked", EventCallback.Factory.Create(this, e =>
                        {
                            return CopyToclipBoard(request.terminalId ?? string.Empty);
                        }));
                        fields.AddAttribute(61, "Value", request.terminalId);
                        fields.AddAttribute(62, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.terminalId = value));
                        fields.CloseComponent();
                        // The fiscal serial and offline-time inputs are left out for TERMINAL
                        // drivers, matching SaveDriver, which skips the uniqueness check for them.
                        if (request.driverType != "TERMINAL")
                        {
                            fields.OpenComponent<MyInput>(63);
                            fields.AddAttribute(64, "HtmlType", HtmlType.Number);
                            fields.AddAttribute(65, "Label", "Фискальный серийный номер");
                            fields.AddAttribute(66, "ErrorText", !isUnique ? "Фискальный серийный номер должен быть уникальным." : "");
                            // Marked as an error either by validation or by a failed uniqueness
                            // check; the error text is shown only for the uniqueness case.
                            fields.AddAttribute(67, "isError", isInvalid[ValidationKeys.driverFiscalSn] || !isUnique);
                            fields.AddAttribute(68, "Value", request.fiscalSn);
                            fields.AddAttribute(69, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.fiscalSn = value));
                            fields.CloseComponent();
                        }
                        if (request.driverType != "TERMINAL")
                        {
                            fields.OpenComponent<MyInput>(70);
                            fields.AddAttribute(71, "HtmlType", HtmlType.Number);
                            fields.AddAttribute(72, "Label", "Время офлайн");
                            fields.AddAttribute(73, "Value", timeOffline);
                            fields.AddAttribute(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => timeOffline = value));
                            fields.CloseComponent();
                        }
                        // The placeholder shows the current type when one is set, so an existing
                        // record shows its type even before the options load.
                        fields.OpenComponent<FiscalDrive.Shared.Components.MySelect.MySelect>(75);
                        fields.AddAttribute(76, "DefaultString", request.driverType ?? "Выберите тип драйвера");
                        fields.AddAttribute(77, "SelectOptions", driverTypeOptions);
                        fields.AddAttribute(78, "SelectedValue", request.driverType);
                        fields.AddAttribute(79, "SelectedOptionChanged", EventCallback.Factory.Create<string>(this, DriverTypeChanged));
                        fields.AddAttribute(80, "Style", "margin:0px;");
                        fields.AddAttribute(81, "Label", "Тип драйвера");
                        fields.CloseComponent();
                        fields.AddMarkupContent(82, "\r\n                ");
                        fields.OpenComponent<MyCheckBox>(83);
                        fields.AddAttribute(84, "Label", "Активный");
                        fields.AddAttribute(85, "Value", request.enabled);
                        fields.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<bool>(this, driverState));
                        fields.AddAttribute(87, "TickStyle", "left:89%;");
                        fields.CloseComponent();
                    }
                    ));
                    row.CloseComponent();
                    row.AddMarkupContent(88, "\r\n\r\n            ");
                    row.OpenComponent<MyColumn>(89);
                    row.AddAttribute(90, "Style", "flex:1; gap:10px; height:100%; position:relative;");
                    row.AddAttribute(91, "ChildContent", (RenderFragment)(company =>
                    {
                        company.OpenComponent<FiscalDrive.Shared.MyInputSelect.MyInputSelect>(92);
                        company.AddAttribute(93, "Label", "Компания");
                        company.AddAttribute(94, "Placeholder", "Выберите компанию");
                        company.AddAttribute(95, "SelectOptions", selectOptions);
                        // Typing in the company picker calls GetCompanies with the typed text,
                        // which filters the cached list.
                        company.AddAttribute(96, "OnInputt", EventCallback.Factory.Create<string>(this, GetCompanies));
                        company.AddAttribute(97, "Value", CompanyName);
                        company.AddAttribute(98, "FloatingDrop", true);
                        company.AddAttribute(99, "DropHeight", "80%");
                        company.AddAttribute(100, "Eleveation", false);
                        company.AddAttribute(101, "DropStyle", "overflow:auto;");
                        company.AddAttribute(102, "ParentNotRelative", true);
                        company.AddAttribute(103, "IconWrapperStyle", "margin:6px");
                        company.AddAttribute(104, "SelectedOptionChanged", EventCallback.Factory.Create<string>(this, ComponaySelectionChanged));
                        company.AddAttribute(105, "Loading", CompanyDataloading);
                        company.AddAttribute(106, "isError", isInvalid[ValidationKeys.driverInn]);
                        company.CloseComponent();
                    }
                    ));
                    row.CloseComponent();
                    row.AddMarkupContent(107, "\r\n\r\n             ");
                    row.OpenComponent<MyColumn>(108);
                    row.AddAttribute(109, "Style", "flex:1; gap:10px; height:100%; position:relative;");
                    row.AddAttribute(110, "ChildContent", (RenderFragment)(brand =>
                    {
                        // The brand picker appears only once a company is chosen and at least one
                        // brand option exists. A filter that matches nothing therefore hides the
                        // picker until something resets brandOptions.
                        if (request.inn != null && !string.IsNullOrEmpty(request.inn) && brandOptions.Count > 0)
                        {
                            brand.OpenComponent<FiscalDrive.Shared.MyInputSelect.MyInputSelect>(111);
                            brand.AddAttribute(112, "Label", "Бренд");
                            brand.AddAttribute(113, "Placeholder", "Выберите бренд");
                            brand.AddAttribute(114, "SelectOptions", brandOptions);
                            brand.AddAttribute(115, "OnInputt", EventCallback.Factory.Create<string>(this, GetBrands));
                            brand.AddAttribute(116, "Value", BrandName);
                            brand.AddAttribute(117, "FloatingDrop", true);
                            brand.AddAttribute(118, "DropHeight", "80%");
                            brand.AddAttribute(119, "Eleveation", false);
                            brand.AddAttribute(120, "DropStyle", "overflow:auto;");
                            brand.AddAttribute(121, "ParentNotRelative", true);
                            brand.AddAttribute(122, "IconWrapperStyle", "margin:6px");
                            brand.AddAttribute(123, "SelectedOptionChanged", EventCallback.Factory.Create<string>(this, BrandSelectionChanged));
                            brand.AddAttribute(124, "Loading", BrandLoading);
                            brand.AddAttribute(125, "isError", isInvalid[ValidationKeys.driverBrand]);
                            brand.CloseComponent();
                        }
                    }
                    ));
                    row.CloseComponent();
                }
                ));
                body.CloseComponent();
            }
            ));
            // Footer buttons turn off each other's use: each one is disabled while the others'
            // requests are running.
            builder.AddAttribute(126, "Footer", (RenderFragment)(footer =>
            {
                footer.OpenComponent<MyRow>(127);
                footer.AddAttribute(128, "Style", "width:100%");
                footer.AddAttribute(129, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MyRow>(130);
                    row.AddAttribute(131, "Style", "justify-content:space-between; width:50%");
                    row.AddAttribute(132, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<MyButton>(133);
                        buttons.AddAttribute(134, "Style", "flex:1");
                        buttons.AddAttribute(135, "Disabled", deleteLoading || registerLoading);
                        buttons.AddAttribute(136, "Loading", saveLoading);
                        buttons.AddAttribute(137, "HtmlType", "submit");
                        buttons.AddAttribute(138, "Label", "Сохранить");
                        buttons.AddAttribute(139, "OnClick", EventCallback.Factory.Create(this, SaveDriver));
                        buttons.CloseComponent();
                        // Reject is offered only on the driver tab and only to admins.
                        if (driver.FromTab == Tabs.Driver && isAdmin)
                        {
                            buttons.OpenComponent<MyButton>(140);
                            buttons.AddAttribute(141, "Style", "flex:1");
                            buttons.AddAttribute(142, "Disabled", saveLoading || registerLoading);
                            buttons.AddAttribute(143, "Loading", rejectLoading);
                            buttons.AddAttribute(144, "Type", ButtonType.Red);
                            buttons.AddAttribute(145, "HtmlType", "submit");
                            buttons.AddAttribute(146, "OnClick", EventCallback.Factory.Create(this, Reject));
                            buttons.AddAttribute(147, "Label", rejectState == true ? "Подтверждать" : "Отклонять");
                            buttons.CloseComponent();
                        }
                        // Delete is offered only when the record came from neither the company tab
                        // nor the driver tab.
                        if (driver.FromTab != Tabs.Company && driver.FromTab != Tabs.Driver)
                        {
                            buttons.OpenComponent<MyButton>(148);
                            buttons.AddAttribute(149, "Style", "flex:1");
                            buttons.AddAttribute(150, "Disabled", saveLoading || registerLoading);
                            buttons.AddAttribute(151, "Loading", deleteLoading);
                            buttons.AddAttribute(152, "Type", ButtonType.Red);
                            buttons.AddAttribute(153, "HtmlType", "submit");
                            buttons.AddAttribute(154, "OnClick", EventCallback.Factory.Create(this, Delete));
                            buttons.AddAttribute(155, "Label", "Удалить");
                            buttons.CloseComponent();
                        }
                    }
                    ));
                    row.CloseComponent();
                    // Register appears on the driver tab once registerRequest has a confirm GUID,
                    // either from the loaded driver or from the last save response.
                    if (registerRequest.guidConfirm != null && driver.FromTab == Tabs.Driver)
                    {
                        row.OpenComponent<MyRow>(156);
                        row.AddAttribute(157, "Style", "justify-content:end; flex:1; width:50%; align-items:end;");
                        row.AddAttribute(158, "ChildContent", (RenderFragment)(register =>
                        {
                            register.OpenComponent<MyButton>(159);
                            register.AddAttribute(160, "Disabled", saveLoading || deleteLoading);
                            register.AddAttribute(161, "Loading", registerLoading);
                            register.AddAttribute(162, "OnClick", EventCallback.Factory.Create(this, RegisterDriver));
                            register.AddAttribute(163, "HtmlType", "submit");
                            register.AddAttribute(164, "Label", "За регистировать");
                            register.CloseComponent();
                        }
                        ));
                        row.CloseComponent();
                    }
                }
                ));
                footer.CloseComponent();
            }
            ));
            builder.CloseComponent();
        }
    }
}
