/*
 * Tracks which modal the layout shows and, when a modal closes, raises one of four events so
 * listening pages can reload their data. OpenMyModal stores the modal kind and its data, sets
 * OpenModal, asks cssHelper to change the table head, then rerenders. Close clears the flag,
 * reverts the table head and, if asked, passes the modal kind to HandleNotify, which picks the
 * event. GetUserData switches the signed-in user through the authentication state provider and
 * navigates home.
 */
using FiscalDrive.Models.ApiModels.AuthModels;
using FiscalDrive.Models.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace FiscalDrive.Shared.Layouts
{

    public partial class MainLayout
    {
        #region CustomEvents
        /// <summary>
        /// HandleNotify invokes these with null-conditional calls, so an event with no subscribers
        /// is skipped.
        /// </summary>
        public event Action NotifyUsers;
        public event Action NotifyDrivers;
        public event Action NotifyCompany;
        public event Action NotifyBrand;

        #endregion


        #region Logic for myModials
        /// <summary>
        /// The fields are set before the awaited table-head change, and StateHasChanged runs last,
        /// so the rerender sees the new modal and its data together.
        /// </summary>
        public async Task OpenMyModal(FromMyModal _modalToBeShown,object ModalData=null)
        {
            OpenModal = true;
            ModalToBeShown = _modalToBeShown;
            this.ModalData = ModalData;
            await cssHelper.ChangeTableHead(true);
            StateHasChanged();
        }
        void LoadTbData(FromMyModal from)
        {
            HandleNotify(from);
        }

        #endregion

        #region HandleEvents

        /// <summary>
        /// For example, (AddNewCompany, true) closes the modal and raises NotifyCompany, while
        /// (AddNewCompany, false) only closes it.
        /// </summary>
        public async Task Close((FromMyModal from , bool isNeedToHandleNotify ) param)
        {
            OpenModal = false;
            await cssHelper.ChangeTableHead(false);
        
            if (param.isNeedToHandleNotify)
            {
                HandleNotify(param.from);
            }
        }
        public void HandleNotify(FromMyModal from)
        {
            // Three driver modals share NotifyDrivers; FromMyModal values not listed here raise no
            // event.
            if (from == FromMyModal.AddNewDriver || from == FromMyModal.ReplaceDriver || from == FromMyModal.RegisterDriver)
            {
                NotifyDrivers?.Invoke();
            }
            else if (from == FromMyModal.AddNewCompany)
            {
                NotifyCompany?.Invoke();
            }
            else if (from == FromMyModal.AddNewUser)
            {
                NotifyUsers?.Invoke();
            }
            else if (from == FromMyModal.BrandModal)
            {
                NotifyBrand?.Invoke();
            }
        }

        #endregion

        #region GetUserInfo

        public delegate void GetUserInfoDelegate(LoginRequest message, AuthenticationStateProvider stateProvider, NavigationManager nav);
        /// <summary>
        /// GetUserData runs on a newly created MainLayout, so UserName and user are set on that
        /// instance.
        /// </summary>
        public static async void GetUserInfo(LoginRequest info, AuthenticationStateProvider stateProvider, NavigationManager nav)
        {

            MainLayout mainLayout = new MainLayout();
            await mainLayout.GetUserData(info, stateProvider, nav);

        }
        public string UserName = string.Empty;

        public async Task GetUserData(LoginRequest userData, AuthenticationStateProvider AuthState, NavigationManager nav)
        {
            try
            {
                // Falls back to "Admin" when userData or its username is null.
                UserName = userData?.username ?? "Admin";
                // AuthState must be a CustomAuthenticationStateProvider for this cast to succeed;
                // when userData is null, ChangeUser gets null username and password.
                var result = await ((CostumAuthBlazorServer.Services.CustomAuthenticationStateProvider)AuthState).ChangeUser(userData?.username, userData?.password);
                user = result.User;
                nav.NavigateTo("/",false,false);
            }
            catch (Exception)
            {
            }
        }

        #endregion 

        #region BlurEffect
        // This helps to make Blur over the page
        public void ChangeBlur(bool blur)
        {
            // OpenModal also drives the blur, so ChangeBlur(false) clears an open modal's flag
            // too.
            OpenModal = blur;
            StateHasChanged();
        }
        //  for Ceteral Fragment

        public void GetCeteralFragment(RenderFragment fragment)
        {
            OpenModal = true;
            StateHasChanged();
        }

        #endregion
    }
}
