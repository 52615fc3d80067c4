/*
 * Backs a modal for creating, editing and deleting a brand, with its markup built by hand in
 * BuildRenderTree. On first render it loads driver types and an initial company list. Whenever the
 * parameters are set with a Brand, it copies that brand into the request and fetches the linked
 * companies by INN. Picking or removing a company updates two lists together: the INNs in the
 * request and the (INN, name) pairs shown as chips. Save and Delete call the brand service, close
 * the modal with a result flag, then show a success notification.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Helpers;
using FiscalDrive.Models.ApiModels.Brands;
using FiscalDrive.Models.ApiModels.Company;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components;
using FiscalDrive.Shared.Components.Buttons;
using FiscalDrive.Shared.Components.Containers;
using FiscalManager.DTO.CommonModals;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Brands;

public class _BrandsModal : MyAllModalsHelper
{

    // SERVICES 
    [Inject] private NotificationService notficationService { get; set; }
    [Inject] NavigationManager navManager { get; set; }
    [Inject] BrandService brandService { get; set; }
    [Inject] DriversService drivers { get; set; }
    [Inject] CompanyService companyService { get; set; }

    //OTHER VARIABLES 
    private BrandSave request = new BrandSave();
    /// <summary>
    /// Falls back to this when an incoming brand has no driverTypeId.
    /// </summary>
    private string selectedDriverType = "RKEEPER";
    /// <summary>
    /// Holds the display text of the company select; it ends up as the name of the last company
    /// added or resolved.
    /// </summary>
    private string CompanyName = "";
    /// <summary>
    /// Options for the company dropdown, with Key as the INN and Value as the company name.
    /// GetCompanies rebuilds this list on every search.
    /// </summary>
    private List<SelectOptions> companyOptions = new List<SelectOptions>() { };
    private BaseListModel<CompanyList> Companies = new BaseListModel<CompanyList>();
    private BaseListModel<DriverTypes> driverTypes = new BaseListModel<DriverTypes>();
    private string nameError = string.Empty;
    /// <summary>
    /// Each pair is (INN, company name) and renders as one removable chip. RemoveItem and
    /// ComponaySelectionChanged keep it in step with request.inn.
    /// </summary>
    public List<(string, string)> CompanyInns = new List<(string, string)>();

    private bool CompanyDataloading = false;
    private bool DriverTypeLoading = false;
    /// <summary>
    /// Becomes true when the incoming brand has a name. It switches the second footer button
    /// between delete and cancel, and decides what Delete does.
    /// </summary>
    private bool isUpdate = false;

    // LAYOUT
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor can diff the tree between renders; they
        // must stay unique and keep their order when attributes are added.
        builder.OpenComponent<MyModal>(0);
        builder.AddAttribute(1, "Title", "Добавление новой бренд");
        builder.AddAttribute(2, "Visible", Visible);
        builder.AddAttribute(3, "Style", "padding:0px");
        builder.AddAttribute(4, "HeaderStyle", "margin:20px;");
        builder.AddAttribute(5, "Loading", loading);
        builder.AddAttribute(6, "Height", "90%");
        builder.AddAttribute(7, "LoaderStyle", "height:220px;");
        builder.AddAttribute(8, "FooterStyle", "padding:25px; height:70px;");
        // Closing via the header passes false, which tells the parent that nothing changed.
        builder.AddAttribute(9, "OnClose", EventCallback.Factory.Create(this, () => { CloseModel(FromMyModal.BrandModal, false); }));
        builder.AddAttribute(10, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<MyRow>(11);
            body.AddAttribute(12, "Style", "gap:30px; display: flex; height:100%; justify-content: center; align-items: flex-start;");
            body.AddAttribute(13, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MyColumn>(14);
                row.AddAttribute(15, "Style", "flex:1; gap:10px; height:100%;");
                row.AddAttribute(16, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<MyInput>(17);
                    column.AddAttribute(18, "MainWrapperStyle", "padding:0px 20px;");
                    column.AddAttribute(19, "Label", "Имя");
                    // The error flag is read from the isInvalid map of the base class using the
                    // brand-name key, so that key must exist there before the first render.
                    column.AddAttribute(20, "isError", isInvalid[ValidationKeys.brandName]);
                    column.AddAttribute(21, "ErrorText", nameError);
                    column.AddAttribute(22, "Value", request.brandName);
                    column.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { request.brandName = value; }));
                    column.CloseComponent();

                    column.OpenComponent<MyInput>(25);
                    column.AddAttribute(26, "MainWrapperStyle", "padding:0px 20px;");
                    column.AddAttribute(27, "Label", "Описание");
                    column.AddAttribute(28, "Value", request.description);
                    column.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { request.description = value; }));
                    column.CloseComponent();

                    column.OpenComponent<MyColumn>(31);
                    column.AddAttribute(32, "Style", "flex:1; gap:10px; height:100%; position:relative; margin: 0px 20px;");
                    column.AddAttribute(33, "ChildContent", (RenderFragment)(companies =>
                    {
                        companies.OpenComponent<MyInputSelect.MyInputSelect>(34);
                        companies.AddAttribute(35, "Label", "Компания");
                        companies.AddAttribute(36, "isError", isInvalid[ValidationKeys.brandINN]);
                        companies.AddAttribute(37, "Placeholder", "Выберите компанию");
                        companies.AddAttribute(38, "SelectOptions", companyOptions);
                        // Each keystroke in the select calls GetCompanies with the typed text as a
                        // server-side search.
                        companies.AddAttribute(39, "OnInputt", EventCallback.Factory.Create<string>(this, GetCompanies));
                        companies.AddAttribute(40, "FloatingDrop", true);
                        companies.AddAttribute(41, "DropHeight", "80%");
                        companies.AddAttribute(42, "Eleveation", false);
                        companies.AddAttribute(43, "DropStyle", "overflow:auto;");
                        companies.AddAttribute(44, "ParentNotRelative", true);
                        // The select is locked while a save is running, so the company list cannot
                        // change mid-request.
                        companies.AddAttribute(45, "Disabled", ConfirmLoading);
                        companies.AddAttribute(46, "LabelStyle", "color:#000");
                        companies.AddAttribute(47, "Value", CompanyName);
                        companies.AddAttribute(48, "IconWrapperStyle", "margin:6px");
                        companies.AddAttribute(49, "SelectedOptionChanged", EventCallback.Factory.Create<string>(this, ComponaySelectionChanged));
                        companies.AddAttribute(50, "Loading", CompanyDataloading);
                        companies.CloseComponent();

                        // One disabled input is rendered per selected company, showing its name.
                        // The suffix icon removes it by INN, and the foreach variable is captured
                        // fresh on each pass, so every chip removes its own entry.
                        foreach (var item in CompanyInns)
                        {
                            companies.OpenComponent<MyInput>(51);
                            companies.AddAttribute(52, "PlaceHolder", item.Item2);
                            companies.AddAttribute(53, "Disabled", true);
                            companies.AddAttribute(54, "SuffixClass", "close-btn");
                            companies.AddAttribute(55, "Suffix", "imgs/close.svg");
                            companies.AddAttribute(56, "OnSuffixClick", EventCallback.Factory.Create(this, () => { RemoveItem(item.Item1); }));
                            companies.CloseComponent();
                        }
                    }));
                    column.CloseComponent();
                }));
                row.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.AddAttribute(57, "Footer", (RenderFragment)(footer =>
        {
            footer.OpenComponent<MyRow>(58);
            footer.AddAttribute(59, "Style", "justify-content:space-between; width:100%");
            footer.AddAttribute(60, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<MyButton>(61);
                buttons.AddAttribute(62, "Style", "flex:1");
                buttons.AddAttribute(63, "HtmlType", "submit");
                buttons.AddAttribute(64, "Label", "Сохранить");
                buttons.AddAttribute(65, "OnClick", EventCallback.Factory.Create(this, Save));
                // Save and delete disable each other while either is loading, so only one request
                // runs at a time.
                buttons.AddAttribute(66, "Loading", ConfirmLoading);
                buttons.AddAttribute(67, "Disabled", DeleteLoading);
                buttons.CloseComponent();

                buttons.OpenComponent<MyButton>(69);
                buttons.AddAttribute(70, "Style", "flex:1");
                buttons.AddAttribute(71, "Type", ButtonType.Red);
                buttons.AddAttribute(72, "OnClick", EventCallback.Factory.Create(this, Delete));
                buttons.AddAttribute(73, "Loading", DeleteLoading);
                buttons.AddAttribute(74, "Disabled", ConfirmLoading);
                buttons.AddAttribute(75, "Label", isUpdate ? "Удалить" : "Отмена");
                buttons.CloseComponent();
            }));
            footer.CloseComponent();
        }));
        builder.CloseComponent();
    }

    // PAGE FUNCTIONS 
    private bool loading => CompanyDataloading && DriverTypeLoading;
    protected override async Task OnInitializedAsync()
    {

        DriverTypeLoading = true;
        CompanyDataloading = true;
        // Renders once so the loader appears before the awaited calls begin.
        StateHasChanged();

        driverTypes = await drivers.GetDriverTypes();
        // GetCompanies clears CompanyDataloading in its own finally, so only the driver-type flag
        // needs resetting here.
        await GetCompanies();

        DriverTypeLoading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Runs on every parameter update, not only the first one, so the request is rebuilt from the
    /// brand each time the parent passes one in.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (ModalData != null && ModalData is Brand brand)
        {
            CompanyDataloading = true;
            DriverTypeLoading = true;
            StateHasChanged();

            request.id = brand.id;
            request.brandName = brand.brandName;
            request.description = brand.description;
            request.driverTypeId = brand.driverTypeId;
            selectedDriverType = brand.driverTypeId ?? "RKEEPER";
            // An empty or null brand name marks create mode. For example, an empty Brand opens the
            // form with a cancel button instead of delete.
            isUpdate = string.IsNullOrEmpty(brand.brandName) ? false : true;
            // Resets the INN list so INNs from an earlier brand do not carry over.
            request.inn = new List<string>() { };

            if (brand.companies?.Count() > 0)
            {
                foreach (var c in brand.companies)
                {
                    // A null INN is stored as an empty string; Save strips those entries before
                    // sending.
                    request.inn.Add(c.inn ?? "");
                }
            }

            try
            {

                // The chip list is rebuilt only when the brand has a companies collection. If it
                // is null, the chips from the previous parameters stay on screen.
                if (brand.companies != null)
                {
                    CompanyInns = new List<(string, string)>();
                    CompanyByInn innRequest = new CompanyByInn(request.inn);
                    var res = await companyService.GetComanyListByINN(innRequest);
                    if (res?.List?.Count() > 0)
                    {
                        foreach (var c in res.List)
                        {
                            // Companies missing either an INN or a name are left out of the chips,
                            // although their INNs stay in request.inn.
                            if (!string.IsNullOrEmpty(c.inn) && !string.IsNullOrEmpty(c.companyName))
                            {
                                CompanyName = c.companyName;
                                CompanyInns.Add((c.inn, CompanyName));
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                CompanyDataloading = false;
                DriverTypeLoading = false;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Called with an empty search on init and with typed text from the select. It fetches one page
    /// of 15 companies and rebuilds the dropdown options from it.
    /// </summary>
    private async Task GetCompanies(string searchText = "")
    {
        try
        {
            var model = new RequestPagination();
            model.searchText = searchText;
            model.pageSize = 15;

            CompanyDataloading = true;

            // When no service is injected, the previous Companies value is kept and the options
            // are rebuilt from it.
            if (companyService != null)
            {
                var res = await companyService.GetCompanyList(model);
                if (res != null)
                {
                    Companies = res;
                }
                else
                {
                    // A null response is replaced by an empty model, which yields an empty option
                    // list rather than stale results.
                    Companies = new BaseListModel<CompanyList>();
                }
            }

            if (Companies != null && Companies.List != null)
                companyOptions = Companies.List.Take(200).Select(company => new SelectOptions { Key = company.inn, Value = company.companyName }).ToList();
        }
        catch (Exception)
        {

        }
        finally
        {
            CompanyDataloading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Removes every occurrence of the INN from both the request and the chip list, so the saved
    /// INNs match what is shown.
    /// </summary>
    private void RemoveItem(string remove)
    {
        request?.inn?.RemoveAll(r => r == remove);
        CompanyInns.RemoveAll(r => r.Item1 == remove);
    }

    /// <summary>
    /// Called with the INN key of the chosen option. The INN is added to the request at most once,
    /// and a chip is added only when both a name and an INN were found and no chip for that INN
    /// exists yet. For example, choosing the same company twice leaves one INN and one chip.
    /// </summary>
    private void ComponaySelectionChanged(Object key)
    {

        var selectedINN = (key as string) as string;

        CompanyName = companyOptions?.FirstOrDefault(f => f.Key == key)?.Value?.ToString() ?? "";

        if (request.inn == null)
            request.inn = new List<string>() { };
        if (!request.inn.Contains(selectedINN ?? ""))
            request.inn.Add(selectedINN ?? "");

        if (!string.IsNullOrEmpty(CompanyName) && !string.IsNullOrEmpty(selectedINN) && !(CompanyInns.Any(a => a.Item1 == selectedINN)))
        {
            CompanyInns.Add((selectedINN, CompanyName));
        }
    }

    private void ChangeDriverType(string type = "")
    {
        selectedDriverType = type;
        request.driverTypeId = type;
    }
    /// <summary>
    /// ValidateBrand gates the call; when it fails, the modal stays open and only the loading flag
    /// is reset.
    /// </summary>
    private async Task Save()
    {
        try
        {
            ConfirmLoading = true;
            if (ValidateBrand(request))
            {
                // Drops the empty INN placeholders that may have come from null company INNs or a
                // null selection.
                request.inn?.RemoveAll(r => string.IsNullOrEmpty(r));
                await brandService.SaveBrand(request);
                // The modal is closed with true before the notification is awaited, so the parent
                // can refresh without waiting for the toast.
                CloseModel(FromMyModal.BrandModal, true);
                await notficationService.Success("Успешный", 2.5);
            }
        }
        catch (Exception)
        {

        }
        finally
        {
            ConfirmLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// In create mode this acts as cancel and closes with false. In edit mode it deletes the brand,
    /// passing its name rather than its id, then closes with true.
    /// </summary>
    private async Task Delete()
    {
        if (!isUpdate)
        {
            CloseModel(FromMyModal.BrandModal, false);
        }
        else
        {
            await brandService.DeleteBrand(request.brandName ?? "");
            CloseModel(FromMyModal.BrandModal, true);
            await notficationService.Success("Успешный", 2.5);
        }
    }

}
