/*
 * Chooses and hosts the modal components, and gives them a shared base with their parameters and
 * form checks. MainLayout passes in the modal kind and data; the chosen modal receives them plus
 * CloseModal, which reports the modal kind and a flag back. Validation records each field's result
 * in one static dictionary keyed by field.
 */
using FiscalDrive.Models.ApiModels.Brands;
using FiscalDrive.Models.ApiModels.Company;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Models.Enums;
using FiscalDrive.Shared.Brands;
using FiscalDrive.Shared.Company;
using FiscalDrive.Shared.Drivers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Components
{
    // Shows the modal that MainLayout names, with its data and the way back to MainLayout.
    public class MyAllModals : ComponentBase
    {
        [Parameter]
        public object ModalData { get; set; }
        [Parameter]
        public FromMyModal ModalToBeShown { get; set; }
        [Parameter]
        public EventCallback<(FromMyModal, bool)> CloseModal { get; set; }
        [Parameter]
        public EventCallback<FromMyModal> LoadTableData { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Two kinds share the driver modal; AddNewUser has no case and falls to null, so
            // nothing renders for it.
            Type modal = ModalToBeShown switch
            {
                FromMyModal.RegisterDriver or FromMyModal.AddNewDriver => typeof(_DriversModal),
                FromMyModal.ReplaceDriver => typeof(_DriversReplaceModal),
                FromMyModal.AddNewCompany => typeof(_AddNewCompanyModal),
                FromMyModal.BrandModal => typeof(_BrandsModal),
                _ => null
            };
            if (modal == null)
                return;

            builder.OpenComponent(0, modal);
            // Every modal type chosen above must accept Visible, ModalData and CloseModal, or
            // rendering fails when these parameters are set.
            builder.AddAttribute(1, "Visible", true);
            builder.AddAttribute(2, "ModalData", ModalData);
            builder.AddAttribute(3, "CloseModal", CloseModal);
            builder.CloseComponent();
        }
    }

    // Base of the modals: their parameters, their loading states and the rules of their forms.
    public class MyAllModalsHelper : ComponentBase
    {
        public enum ValidationKeys
        {
            driverName, driverTerminalID, driverFiscalSn, driverInn, driverBrand,
            CompanyINN, CompanyName, CompanyAddress, CompanytimeOffline,
            brandName, brandINN
        }

        /// <summary>
        /// Static, so one set of marks is shared by every modal instance; it starts with every
        /// field unmarked.
        /// </summary>
        public static Dictionary<ValidationKeys, bool> isInvalid = Enum.GetValues<ValidationKeys>().ToDictionary(k => k, k => false);

        [Parameter]
        public bool Visible { get; set; }
        [Parameter]
        public object ModalData { get; set; }
        [Parameter]
        public EventCallback<(FromMyModal, bool)> CloseModal { get; set; }

        protected bool ConfirmLoading { get; set; }
        protected bool DeleteLoading { get; set; }

        public MyAllModalsHelper()
        {
            // Each new modal clears all marks, so a form opens without leftover errors from an
            // earlier one.
            foreach (var key in isInvalid.Keys)
                isInvalid[key] = false;
        }

        protected void CloseModel(FromMyModal from, bool isNeedToHandleNotify)
        {
            CloseModal.InvokeAsync((from, isNeedToHandleNotify));
        }

        public static bool ValidateDriverModel(DriverPostSaveRequest model) => Mark(
            (ValidationKeys.driverName, string.IsNullOrWhiteSpace(model.driverName)),
            (ValidationKeys.driverTerminalID, string.IsNullOrWhiteSpace(model.terminalId)),
            (ValidationKeys.driverFiscalSn, model.driverType != "TERMINAL" && string.IsNullOrWhiteSpace(model.fiscalSn)),
            (ValidationKeys.driverInn, string.IsNullOrWhiteSpace(model.inn)),
            (ValidationKeys.driverBrand, string.IsNullOrWhiteSpace(model.brandName)));

        public static bool ValidateCompanyModel(CompanyPostRequest model) => Mark(
            (ValidationKeys.CompanyINN, model.inn == null || model.inn.Length != 9 || !model.inn.All(char.IsDigit)),
            (ValidationKeys.CompanyName, string.IsNullOrWhiteSpace(model.companyName)),
            (ValidationKeys.CompanyAddress, string.IsNullOrWhiteSpace(model.address)),
            (ValidationKeys.CompanytimeOffline, model.timeOffline < 0));

        public static bool ValidateBrand(BrandSave model) => Mark(
            (ValidationKeys.brandName, string.IsNullOrWhiteSpace(model.brandName)),
            (ValidationKeys.brandINN, model.inn == null || !model.inn.Any(inn => !string.IsNullOrEmpty(inn))));

        // Marks each field by its rule; the form is valid when no field is marked.
        private static bool Mark(params (ValidationKeys key, bool invalid)[] rules)
        {
            // Every rule is written before the result is computed, so each field's mark is
            // refreshed, not only those up to the first failure.
            foreach (var (key, invalid) in rules)
                isInvalid[key] = invalid;
            return !rules.Any(rule => rule.invalid);
        }
    }
}
