/*
 * A modal form that creates a new company or edits an existing one, opened with an optional
 * CompanyList as ModalData. OnInitialized fills defaults, and OnParametersSet then overwrites them
 * from ModalData when it is a CompanyList, including id. That id decides whether the red button
 * deletes or only cancels. Inputs write straight into the shared request object, except offline
 * time, which stays as text until PostNewCompany parses it. Save and delete each pass CloseModel a
 * true flag on success, while cancel and close pass false.
 */
using FiscalDrive.Models.ApiModels.Company;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components;
using FiscalDrive.Shared.Components.Buttons;
using FiscalDrive.Shared.Components.Containers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Company;

public class _AddNewCompanyModal : MyAllModalsHelper
{
    /// <summary>
    /// Raw text of the offline-time input; it is copied into request.timeOffline only when it
    /// parses as an int at save time, so text such as "abc" leaves the previous number in place.
    /// </summary>
    private string timeOffline;
    [Inject]
    private CompanyService compnayService { get; set; }
    /// <summary>
    /// Pairs bool keys with display labels; SelectChanged looks up the chosen key here.
    /// </summary>
    public List<Helpers.SelectOptions> eneble = new List<Helpers.SelectOptions>();
    /// <summary>
    /// The one model bound to every input and sent on save; a non-null id marks an edit of an
    /// existing company.
    /// </summary>
    public CompanyPostRequest request = new CompanyPostRequest();
    private string enebledState => request.enabled ? "Активный" : "Неактивный";
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are constants, unique within each builder, because Blazor's render
        // diffing matches frames by them; computing them at run time would break updates.
        builder.OpenComponent<MyModal>(0);
        builder.AddAttribute(1, "Visible", Visible);
        builder.AddAttribute(2, "Title", "Добавление новой компании");
        builder.AddAttribute(3, "Style", "height:fit-content; padding:0px");
        builder.AddAttribute(4, "HeaderStyle", "margin:20px;");
        builder.AddAttribute(5, "FooterStyle", "padding:25px; height:70px;");
        builder.AddAttribute(6, "OnClose", EventCallback.Factory.Create(this, _ => CloseModel(FromMyModal.AddNewCompany, false)));
        builder.AddAttribute(7, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<MyColumn>(8);
            body.AddAttribute(9, "Style", "gap:15px;");
            body.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MyInput>(11);
                content.AddAttribute(12, "MainWrapperStyle", "padding:0px 20px;");
                content.AddAttribute(13, "Label", "ИНН компании");
                content.AddAttribute(14, "HtmlType", HtmlType.Number);
                // Error flags come from the inherited isInvalid map keyed by ValidationKeys; in
                // this class only the CompanyName entry is written, by PostNewCompany.
                content.AddAttribute(15, "isError", isInvalid[ValidationKeys.CompanyINN]);
                content.AddAttribute(16, "ErrorText", isInvalid[ValidationKeys.CompanyINN] ? "ИНН должен состоять из 9 символов" : "");
                content.AddAttribute(17, "Value", request.inn);
                content.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.inn = value));
                content.CloseComponent();

                content.OpenComponent<MyInput>(20);
                content.AddAttribute(21, "MainWrapperStyle", "padding:0px 20px;");
                content.AddAttribute(22, "Label", "Название компании");
                content.AddAttribute(23, "ErrorText", "Выберите другое имя");
                content.AddAttribute(24, "isError", isInvalid[ValidationKeys.CompanyName]);
                content.AddAttribute(25, "Value", request.companyName);
                content.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.companyName = value));
                content.CloseComponent();

                content.OpenComponent<MyInput>(28);
                content.AddAttribute(29, "MainWrapperStyle", "padding:0px 20px;");
                content.AddAttribute(30, "Label", "Адрес");
                content.AddAttribute(31, "isError", isInvalid[ValidationKeys.CompanyAddress]);
                content.AddAttribute(32, "Value", request.address);
                content.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.address = value));
                content.CloseComponent();

                content.OpenComponent<MyInput>(35);
                content.AddAttribute(36, "MainWrapperStyle", "padding:0px 20px;");
                content.AddAttribute(37, "Label", "Время офлайн");
                content.AddAttribute(38, "HtmlType", HtmlType.Number);
                content.AddAttribute(39, "isError", isInvalid[ValidationKeys.CompanytimeOffline]);
                content.AddAttribute(40, "Value", timeOffline);
                content.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => timeOffline = value));
                content.CloseComponent();

                content.OpenComponent<MyCheckBox>(43);
                content.AddAttribute(44, "MainWrapperStyle", "padding:0px 20px;");
                content.AddAttribute(45, "Label", "Активный");
                content.AddAttribute(46, "Value", request.enabled);
                // The checkbox writes through enebaledCompany, which sets request.enabled
                // directly.
                content.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<bool>(this, enebaledCompany));
                content.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.AddAttribute(48, "Footer", (RenderFragment)(footer =>
        {
            footer.OpenComponent<MyRow>(49);
            footer.AddAttribute(50, "Style", "justify-content:space-between; width:100%");
            footer.AddAttribute(51, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<MyButton>(52);
                buttons.AddAttribute(53, "Style", "flex:1");
                buttons.AddAttribute(54, "HtmlType", "submit");
                buttons.AddAttribute(55, "Label", "Сохранить");
                buttons.AddAttribute(56, "OnClick", EventCallback.Factory.Create(this, PostNewCompany));
                // Each button shows its own spinner and is disabled while the other's call runs,
                // so a save and a delete cannot run at the same time.
                buttons.AddAttribute(57, "Loading", ConfirmLoading);
                buttons.AddAttribute(58, "Disabled", DeleteLoading);
                buttons.CloseComponent();

                buttons.OpenComponent<MyButton>(60);
                buttons.AddAttribute(61, "Style", "flex:1");
                buttons.AddAttribute(62, "Type", ButtonType.Red);
                buttons.AddAttribute(63, "HtmlType", "submit");
                buttons.AddAttribute(64, "OnClick", EventCallback.Factory.Create(this, DeleteBtn));
                buttons.AddAttribute(65, "Loading", DeleteLoading);
                // With an id the button deletes via DeleteBtn; without one it just closes the
                // modal.
                buttons.AddAttribute(66, "Label", request.id.HasValue ? "Удалить" : "Отмена");
                buttons.AddAttribute(67, "Disabled", ConfirmLoading);
                buttons.CloseComponent();
            }));
            footer.CloseComponent();
        }));
        builder.CloseComponent();
    }
    protected override void OnInitialized()
    {
        eneble = new List<Helpers.SelectOptions>()
        {
            new Helpers.SelectOptions(){Key = true,Value= "Активный"},

            new Helpers.SelectOptions(){Key = false,Value= "Неактивный"},
        };
        // Defaults for a new company; when editing, OnParametersSet replaces them with the row's
        // values.
        request.enabled = true;
        request.driverRKeeper = true;
        request.userId = 1;
    }
    protected override void OnParametersSet()
    {
        // Runs on every parameter update, so the fields are re-copied from ModalData each time;
        // ModalData of any other type leaves the defaults untouched.
        if (ModalData != null)
        {
            var d = ModalData as CompanyList;
            if (d != null)
            {
                request.id = d.id;
                request.companyName = d.companyName;
                request.address = d.address;
                request.inn = d.inn;
                request.userId = d.userId;
                request.driverRKeeper = d.driverRKeeper;
                request.enabled = d.enabled;
                request.timeOffline = d.timeOffline;
                // Mirrors the number into the text field the input binds to.
                timeOffline = d.timeOffline.ToString();
                StateHasChanged();
            }
        }
    }
    private void SelectChanged(string key)
    {
        // Compares each option's key and the incoming key as bools, e.g. key "false" matches the
        // second option, giving "False" and enabled = false; a key that is not "true" or "false"
        // makes bool.Parse throw.
        var item = eneble.FirstOrDefault(f=>bool.Parse(f?.Key?.ToString()??"false") == bool.Parse(key))?.Key?.ToString();
        request.enabled = bool.Parse(item ?? "false");
    }
    private async Task PostNewCompany()
    {
        try
        {
            // Cleared first so that an error from an earlier attempt disappears once this attempt
            // succeeds.
            isInvalid[ValidationKeys.CompanyName] = false;
            int int_timeOffline;
            // E.g. "15" sets timeOffline to 15; an empty or non-numeric entry skips the
            // assignment.
            if(!string.IsNullOrEmpty(timeOffline) && int.TryParse(timeOffline,out int_timeOffline))
            {
                request.timeOffline = int_timeOffline;
            }
            // When validation fails, nothing is sent and the modal stays open showing the flags.
            if (ValidateCompanyModel(request))
            {
                ConfirmLoading = true;
                await compnayService.SaveUpdateCompany(request);
                CloseModel(FromMyModal.AddNewCompany, true);
            }
        }
        catch (Exception e)
        {
            // Any exception, from validation or the service call, marks the name field, which then
            // shows its "choose another name" text.
            isInvalid[ValidationKeys.CompanyName] = true;
        }
        finally
        {
            // Runs on success and failure alike, so the save button never stays in the loading
            // state.
            ConfirmLoading = false;
        }
    }
    private async Task DeleteBtn()
    {
        try
        {
            if (request.id.HasValue)
            {
                DeleteLoading = true;
                // The delete call is keyed by the company's inn, not by request.id.
                await compnayService.DeleteCompany(request.inn);
                CloseModel(FromMyModal.AddNewCompany, true);
            }
            else
            {
                CloseModel(FromMyModal.AddNewCompany, false);
            }
        }
        catch (Exception e)
        {

        }
        finally
        {
            // Reset even if the delete throws, which re-enables the save button.
            DeleteLoading = false;
        }
    }
    private void enebaledCompany(bool state)
    {
        request.enabled = state;
    }
}
