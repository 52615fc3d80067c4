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

        private DriverPostSaveRequest request = new DriverPostSaveRequest();
        private DriverList driver = new DriverList();
        private BaseListModel<CompanyList> Companies = new BaseListModel<CompanyList>();
        private BaseListModel<Brand> Brands = new BaseListModel<Brand>();
        private List<SelectOptions> selectOptions = new List<SelectOptions>();
        private List<SelectOptions> brandOptions = new List<SelectOptions>();
        private List<SelectOptions> driverTypeOptions = new List<SelectOptions>();

        private RequestPagination pagination = new RequestPagination();
        private RegisterDriverRequest registerRequest = new RegisterDriverRequest();

        private bool CompanyDataloading = false;
        private bool BrandLoading = false;
        private bool onParamLoading = false;
        private bool saveLoading = false;
        private bool deleteLoading = false;
        private bool rejectLoading = false;
        private bool registerLoading = false;
        private bool dataupdated;

        private string? userName = "";
        private string recieptMax = "";
        private string zReportMaxCount = "";
        private string CompanyName = "";
        private string BrandName = "";

        private string? requestFiscalSn = "";
        private bool isAdmin = false;
        private bool isUnique = true;
        private bool rejectState = false;
        private string? timeOffline = "30";

        #region ForHtml

        private string? createDate => driver.Instime.HasValue ? driver.Instime.Value.ToString("dd.MM.yyyy HH:mm") : "";
        private string? updDate => driver.Updtime.HasValue ? driver.Updtime.Value.ToString("dd.MM.yyyy HH:mm") : "";

        #endregion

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

        protected override async Task OnParametersSetAsync()
        {
            if (ModalData != null && !dataupdated)
            {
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

                    registerRequest.terminalId = driver?.TerminalId;
                    registerRequest.guidRequest = driver?.GuidRequest;
                    registerRequest.guidConfirm = driver?.GuidConfirm;

                    recieptMax = driver?.ReceiptMaxCount?.ToString();
                    zReportMaxCount = driver?.ZreportMaxCount?.ToString();

                    try
                    {
                        if (driver?.UserId != null && driver?.UserId != 0)
                        {
                            var user = await userService.GetUser(driver?.UserId);
                            userName = user?.Body?.firstName ?? user?.Body?.lastName ?? user?.Body?.username ?? "admin";
                        }
                    }
                    catch (Exception ex)
                    {
                        userName = "Неизвестно";
                    }

                    try
                    {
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

        private void BrandSelectionChanged(object key)
        {
            BrandName = (key as string) ?? "";
            if (!string.IsNullOrEmpty(BrandName))
            {
                request.brandName = BrandName;
            }
        }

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

        private async void ComponaySelectionChanged(object key)
        {
            var value = (key as string) ?? "";
            CompanyName = selectOptions.FirstOrDefault(f => f.Key == key)?.Value?.ToString() ?? "";
            var temp = request.inn == value;
            request.inn = value;
            if (!temp)
            {
                request.brandName = null;
                BrandName = "";
            }
            await GetBrands("");
        }

        private async Task GetDriverTypes()
        {
            try
            {
                var types = await driverService.GetDriverTypes();
                if (types != null && types.List != null)
                {
                    driverTypeOptions = types.List.Select(s => new SelectOptions() { Key = s.Id, Value = s.Id }).ToList();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void DriverTypeChanged(string key)
        {
            request.driverType = key;
        }

        private async Task GetCompanies(string searchText)
        {
            try
            {
                if (Companies.List?.Count == 0 || Companies.List == null)
                {
                    pagination.pageSize = 1000000;
                    CompanyDataloading = true;
                    var temp = await companyService.GetCompanyList(pagination);
                    Companies = temp ?? new BaseListModel<CompanyList>();
                }

                if (Companies != null && Companies.List != null)
                {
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
                CompanyDataloading = false;
                StateHasChanged();
            }
        }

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
                        brandOptions = Brands.List.Select(company => new SelectOptions()
                        {
                            Key = company.brandName,
                            Value = company.brandName
                        }).Where(w => w.Value != null && w.Value.ToString().Contains(searchText)).ToList();
                    }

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

        private async Task SaveDriver()
        {
            try
            {
                saveLoading = true;
                dataupdated = true;

                request.timeOffline = int.TryParse(timeOffline, out int tempValue) ? tempValue : 30;

                if (ValidateDriverModel(request))
                {
                    var temp = await driverService.IsUnique(request.fiscalSn);
                    isUnique = temp != false || request.fiscalSn == requestFiscalSn;

                    if (request.driverType == "TERMINAL")
                    {
                        isUnique = true;
                    }

                    if (isUnique)
                    {
                        var registerData = await driverService.AddNewDriver(request);

                        if (driver.FromTab != Tabs.Driver)
                        {
                            CloseModel(FromMyModal.RegisterDriver, true);
                        }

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

        private async Task RegisterDriver()
        {
            registerLoading = true;
            await driverService.Register(registerRequest, request.driverType ?? "rkeeper");
            registerLoading = false;

            await notification.Success("Успешный", 2.5);
            CloseModel(FromMyModal.RegisterDriver, true);
            StateHasChanged();
        }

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

        private void driverState(bool state)
        {
            request.enabled = state;
        }

        private async Task CopyToclipBoard(string value)
        {
            await notification.Success("Скопировано в буфер обмена", 2.5);
            await JSRuntime.InvokeVoidAsync("copyToClipboard", value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MyModal>(0);
            __builder.AddAttribute(1, "Visible", (bool)(Visible));
            __builder.AddAttribute(2, "Style", (string)("padding:0px;"));
            __builder.AddAttribute(3, "HeaderStyle", (string)($"height:auto; gap:10px; border-color:var(--gray); {(!string.IsNullOrEmpty(userName) || !string.IsNullOrEmpty(createDate) ? "border-bottom:1px solid;" : "")}"));
            __builder.AddAttribute(4, "CloseIconStyle", (string)("margin:20px;"));
            __builder.AddAttribute(5, "BodyStyle", (string)("padding:20px;"));
            __builder.AddAttribute(6, "Loading", (bool)(onParamLoading));
            __builder.AddAttribute(7, "Width", "80%");
            __builder.AddAttribute(8, "Height", "90%");
            __builder.AddAttribute(9, "FooterStyle", (string)("margin:0px 20px 20px;"));
            __builder.AddAttribute(10, "OnClose", (Microsoft.AspNetCore.Components.EventCallback)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (System.Action<object>)((e) =>
            {
                CloseModel(FromMyModal.RegisterDriver, false);
            }))));
            __builder.AddAttribute(11, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MyColumn>(12);
                __builder2.AddAttribute(13, "Style", (string)("gap:10px; padding:20px 0px 0px 20px;"));
                __builder2.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MyRow>(15);
                    __builder3.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MyLabel>(17);
                        __builder4.AddAttribute(18, "Label", (object)("Менеджер драйвера"));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(19, "\r\n            ");
                    __builder3.OpenComponent<MyColumn>(20);
                    __builder3.AddAttribute(21, "Style", (string)("padding-bottom:5px; gap:5px;"));
                    __builder3.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MyColumn>(23);
                        __builder4.AddAttribute(24, "Style", (string)("flex:1; gap:4px;"));
                        __builder4.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            if (!string.IsNullOrEmpty(userName))
                            {
                                __builder5.OpenElement(26, "span");
                                __builder5.AddAttribute(27, "class", "input-label");
                                __builder5.AddMarkupContent(28, "Создал: ");
                                __builder5.AddContent(29, userName);
                                __builder5.CloseElement();
                            }
                            if (!string.IsNullOrEmpty(createDate))
                            {
                                __builder5.OpenElement(30, "span");
                                __builder5.AddAttribute(31, "class", "input-label");
                                __builder5.AddMarkupContent(32, "Время создания: ");
                                __builder5.AddContent(33, createDate);
                                __builder5.CloseElement();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(34, "\r\n                ");
                        __builder4.OpenComponent<MyColumn>(35);
                        __builder4.AddAttribute(36, "Style", (string)("flex:1; gap:4px"));
                        __builder4.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.AddMarkupContent(38, "<span></span>");
                            if (!string.IsNullOrEmpty(updDate))
                            {
                                __builder5.OpenElement(39, "span");
                                __builder5.AddAttribute(40, "class", "input-label");
                                __builder5.AddMarkupContent(41, "Время последнего обновления: ");
                                __builder5.AddContent(42, updDate);
                                __builder5.CloseElement();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(43, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MyRow>(44);
                __builder2.AddAttribute(45, "Style", (string)("gap:30px; display: flex; height:100%; justify-content: center; align-items: flex-start;"));
                __builder2.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MyColumn>(47);
                    __builder3.AddAttribute(48, "Style", (string)("flex:1; gap:10px;"));
                    __builder3.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MyInput>(50);
                        __builder4.AddAttribute(51, "Label", (object)("Имя драйвера"));
                        __builder4.AddAttribute(52, "isError", (bool)(isInvalid[ValidationKeys.driverName]));
                        __builder4.AddAttribute(53, "Value", (string)(request.driverName));
                        __builder4.AddAttribute(54, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => request.driverName = __value, request.driverName))));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(55, "\r\n                ");
                        __builder4.OpenComponent<MyInput>(56);
                        __builder4.AddAttribute(57, "Disabled", (bool)(true));
                        __builder4.AddAttribute(58, "Label", (object)("ID терменала"));
                        __builder4.AddAttribute(59, "isError", (bool)(isInvalid[ValidationKeys.driverTerminalID]));
                        __builder4.AddAttribute(60, "OnContentClicked", (Microsoft.AspNetCore.Components.EventCallback)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (System.Func<object, System.Threading.Tasks.Task>)((e) =>
                        {
                            return CopyToclipBoard(request.terminalId ?? string.Empty);
                        }))));
                        __builder4.AddAttribute(61, "Value", (string)(request.terminalId));
                        __builder4.AddAttribute(62, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => request.terminalId = __value, request.terminalId))));
                        __builder4.CloseComponent();
                        if (request.driverType != "TERMINAL")
                        {
                            __builder4.OpenComponent<MyInput>(63);
                            __builder4.AddAttribute(64, "HtmlType", (FiscalDrive.Models.Enums.HtmlType)(HtmlType.Number));
                            __builder4.AddAttribute(65, "Label", (object)("Фискальный серийный номер"));
                            __builder4.AddAttribute(66, "ErrorText", (string)(!isUnique ? "Фискальный серийный номер должен быть уникальным." : ""));
                            __builder4.AddAttribute(67, "isError", (bool)(isInvalid[ValidationKeys.driverFiscalSn] || !isUnique));
                            __builder4.AddAttribute(68, "Value", (string)(request.fiscalSn));
                            __builder4.AddAttribute(69, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => request.fiscalSn = __value, request.fiscalSn))));
                            __builder4.CloseComponent();
                        }
                        if (request.driverType != "TERMINAL")
                        {
                            __builder4.OpenComponent<MyInput>(70);
                            __builder4.AddAttribute(71, "HtmlType", (FiscalDrive.Models.Enums.HtmlType)(HtmlType.Number));
                            __builder4.AddAttribute(72, "Label", (object)("Время офлайн"));
                            __builder4.AddAttribute(73, "Value", (string)(timeOffline));
                            __builder4.AddAttribute(74, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => timeOffline = __value, timeOffline))));
                            __builder4.CloseComponent();
                        }
                        __builder4.OpenComponent<FiscalDrive.Shared.Components.MySelect.MySelect>(75);
                        __builder4.AddAttribute(76, "DefaultString", (object)((request.driverType ?? "Выберите тип драйвера")));
                        __builder4.AddAttribute(77, "SelectOptions", (object)(driverTypeOptions));
                        __builder4.AddAttribute(78, "SelectedValue", (string)(request.driverType));
                        __builder4.AddAttribute(79, "SelectedOptionChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, DriverTypeChanged)));
                        __builder4.AddAttribute(80, "Style", (string)("margin:0px;"));
                        __builder4.AddAttribute(81, "Label", (object)("Тип драйвера"));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(82, "\r\n                ");
                        __builder4.OpenComponent<MyCheckBox>(83);
                        __builder4.AddAttribute(84, "Label", (object)("Активный"));
                        __builder4.AddAttribute(85, "Value", (bool)(request.enabled));
                        __builder4.AddAttribute(86, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback<bool>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, driverState)));
                        __builder4.AddAttribute(87, "TickStyle", (string)("left:89%;"));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(88, "\r\n\r\n            ");
                    __builder3.OpenComponent<MyColumn>(89);
                    __builder3.AddAttribute(90, "Style", (string)("flex:1; gap:10px; height:100%; position:relative;"));
                    __builder3.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<FiscalDrive.Shared.MyInputSelect.MyInputSelect>(92);
                        __builder4.AddAttribute(93, "Label", (object)("Компания"));
                        __builder4.AddAttribute(94, "Placeholder", (object)("Выберите компанию"));
                        __builder4.AddAttribute(95, "SelectOptions", (object)(selectOptions));
                        __builder4.AddAttribute(96, "OnInputt", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, GetCompanies)));
                        __builder4.AddAttribute(97, "Value", (string)(CompanyName));
                        __builder4.AddAttribute(98, "FloatingDrop", (bool)(true));
                        __builder4.AddAttribute(99, "DropHeight", (object)("80%"));
                        __builder4.AddAttribute(100, "Eleveation", (bool)(false));
                        __builder4.AddAttribute(101, "DropStyle", (object)("overflow:auto;"));
                        __builder4.AddAttribute(102, "ParentNotRelative", (bool)(true));
                        __builder4.AddAttribute(103, "IconWrapperStyle", (object)("margin:6px"));
                        __builder4.AddAttribute(104, "SelectedOptionChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, ComponaySelectionChanged)));
                        __builder4.AddAttribute(105, "Loading", (bool)(CompanyDataloading));
                        __builder4.AddAttribute(106, "isError", (bool)(isInvalid[ValidationKeys.driverInn]));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(107, "\r\n\r\n             ");
                    __builder3.OpenComponent<MyColumn>(108);
                    __builder3.AddAttribute(109, "Style", (string)("flex:1; gap:10px; height:100%; position:relative;"));
                    __builder3.AddAttribute(110, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        if (request.inn != null && !string.IsNullOrEmpty(request.inn) && brandOptions.Count > 0)
                        {
                            __builder4.OpenComponent<FiscalDrive.Shared.MyInputSelect.MyInputSelect>(111);
                            __builder4.AddAttribute(112, "Label", (object)("Бренд"));
                            __builder4.AddAttribute(113, "Placeholder", (object)("Выберите бренд"));
                            __builder4.AddAttribute(114, "SelectOptions", (object)(brandOptions));
                            __builder4.AddAttribute(115, "OnInputt", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, GetBrands)));
                            __builder4.AddAttribute(116, "Value", (string)(BrandName));
                            __builder4.AddAttribute(117, "FloatingDrop", (bool)(true));
                            __builder4.AddAttribute(118, "DropHeight", (object)("80%"));
                            __builder4.AddAttribute(119, "Eleveation", (bool)(false));
                            __builder4.AddAttribute(120, "DropStyle", (object)("overflow:auto;"));
                            __builder4.AddAttribute(121, "ParentNotRelative", (bool)(true));
                            __builder4.AddAttribute(122, "IconWrapperStyle", (object)("margin:6px"));
                            __builder4.AddAttribute(123, "SelectedOptionChanged", (Microsoft.AspNetCore.Components.EventCallback<string>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, BrandSelectionChanged)));
                            __builder4.AddAttribute(124, "Loading", (bool)(BrandLoading));
                            __builder4.AddAttribute(125, "isError", (bool)(isInvalid[ValidationKeys.driverBrand]));
                            __builder4.CloseComponent();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(126, "Footer", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MyRow>(127);
                __builder2.AddAttribute(128, "Style", (string)("width:100%"));
                __builder2.AddAttribute(129, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MyRow>(130);
                    __builder3.AddAttribute(131, "Style", (string)("justify-content:space-between; width:50%"));
                    __builder3.AddAttribute(132, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MyButton>(133);
                        __builder4.AddAttribute(134, "Style", (string)("flex:1"));
                        __builder4.AddAttribute(135, "Disabled", (bool)(deleteLoading || registerLoading));
                        __builder4.AddAttribute(136, "Loading", (bool?)(saveLoading));
                        __builder4.AddAttribute(137, "HtmlType", ("submit"));
                        __builder4.AddAttribute(138, "Label", ("Сохранить"));
                        __builder4.AddAttribute(139, "OnClick", (Microsoft.AspNetCore.Components.EventCallback)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (System.Func<System.Threading.Tasks.Task>)(() => SaveDriver()))));
                        __builder4.CloseComponent();
                        if (driver.FromTab == Tabs.Driver && isAdmin)
                        {
                            __builder4.OpenComponent<MyButton>(140);
                            __builder4.AddAttribute(141, "Style", (string)("flex:1"));
                            __builder4.AddAttribute(142, "Disabled", (bool)(saveLoading || registerLoading));
                            __builder4.AddAttribute(143, "Loading", (bool?)(rejectLoading));
                            __builder4.AddAttribute(144, "Type", ((ButtonType)(ButtonType.Red)));
                            __builder4.AddAttribute(145, "HtmlType", ("submit"));
                            __builder4.AddAttribute(146, "OnClick", (Microsoft.AspNetCore.Components.EventCallback)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (System.Func<System.Threading.Tasks.Task>)(() => Reject()))));
                            __builder4.AddAttribute(147, "Label", (string)(rejectState == true ? "Подтверждать" : "Отклонять"));
                            __builder4.CloseComponent();
                        }
                        if (driver.FromTab != Tabs.Company && driver.FromTab != Tabs.Driver)
                        {
                            __builder4.OpenComponent<MyButton>(148);
                            __builder4.AddAttribute(149, "Style", (string)("flex:1"));
                            __builder4.AddAttribute(150, "Disabled", (bool)(saveLoading || registerLoading));
                            __builder4.AddAttribute(151, "Loading", (bool?)(deleteLoading));
                            __builder4.AddAttribute(152, "Type", ((ButtonType)(ButtonType.Red)));
                            __builder4.AddAttribute(153, "HtmlType", ("submit"));
                            __builder4.AddAttribute(154, "OnClick", (Microsoft.AspNetCore.Components.EventCallback)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (System.Func<System.Threading.Tasks.Task>)(() => Delete()))));
                            __builder4.AddAttribute(155, "Label", ("Удалить"));
                            __builder4.CloseComponent();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    if (registerRequest.guidConfirm != null && driver.FromTab == Tabs.Driver)
                    {
                        __builder3.OpenComponent<MyRow>(156);
                        __builder3.AddAttribute(157, "Style", (string)("justify-content:end; flex:1; width:50%; align-items:end;"));
                        __builder3.AddAttribute(158, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.OpenComponent<MyButton>(159);
                            __builder4.AddAttribute(160, "Disabled", (bool)(saveLoading || deleteLoading));
                            __builder4.AddAttribute(161, "Loading", (bool?)(registerLoading));
                            __builder4.AddAttribute(162, "OnClick", (Microsoft.AspNetCore.Components.EventCallback)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create((object)this, (System.Func<System.Threading.Tasks.Task>)(() => RegisterDriver()))));
                            __builder4.AddAttribute(163, "HtmlType", ("submit"));
                            __builder4.AddAttribute(164, "Label", ("За регистировать"));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
