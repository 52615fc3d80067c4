/*
 * Renders the sign-in form and passes the typed credentials to MainLayout.GetUserInfo. The result
 * does not come back from that call. Instead the page listens to the AuthenticationStateProvider's
 * AuthenticationStateChanged event, and its handler ends the loading state and shows an error
 * under the password field unless the new state is authenticated. OnInitialized subscribes and
 * Dispose unsubscribes, so the two must stay paired.
 */
using FiscalDrive.Models.ApiModels.AuthModels;
using FiscalDrive.Models.Enums;
using FiscalDrive.Shared.Components;
using FiscalDrive.Shared.Components.Buttons;
using FiscalDrive.Shared.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Pages
{
    // The sign-in form that MainLayout shows to a visitor who has not signed in.
    public class LoginPage : ComponentBase, IDisposable
    {
        [Inject] private AuthenticationStateProvider stateProvider { get; set; }
        [Inject] private NavigationManager nav { get; set; }

        /// <summary>
        /// Both inputs write into this object on every change. SignIn passes a new LoginRequest
        /// built from its two fields, not this instance.
        /// </summary>
        private LoginRequest request = new LoginRequest();
        /// <summary>
        /// Drives the button's Loading flag: SignIn sets it and only OnStateChanged clears it.
        /// </summary>
        private bool signingIn;
        /// <summary>
        /// Empty means no error; any text marks the password field as in error and is shown as its
        /// error text.
        /// </summary>
        private string error = "";

        protected override void OnInitialized()
        {
            stateProvider.AuthenticationStateChanged += OnStateChanged;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "login-page");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "login-form");
            builder.OpenComponent<MyLabel>(4);
            builder.AddAttribute(5, "Label", "Вход в систему");
            builder.CloseComponent();
            builder.OpenComponent<MyInput>(6);
            builder.AddAttribute(7, "Label", "Имя пользователя");
            builder.AddAttribute(8, "Value", request.username);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.username = value));
            // Enter in either field and a click on the button all run the same SignIn.
            builder.AddAttribute(10, "OnEnter", EventCallback.Factory.Create(this, SignIn));
            builder.CloseComponent();
            builder.OpenComponent<MyInput>(11);
            builder.AddAttribute(12, "Label", "Пароль");
            builder.AddAttribute(13, "HtmlType", HtmlType.Password);
            builder.AddAttribute(14, "isError", !string.IsNullOrEmpty(error));
            builder.AddAttribute(15, "ErrorText", error);
            builder.AddAttribute(16, "Value", request.password);
            builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => request.password = value));
            builder.AddAttribute(18, "OnEnter", EventCallback.Factory.Create(this, SignIn));
            builder.CloseComponent();
            builder.OpenComponent<MyButton>(19);
            builder.AddAttribute(20, "Label", "Войти");
            builder.AddAttribute(21, "Loading", signingIn);
            builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create(this, SignIn));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void SignIn()
        {
            signingIn = true;
            error = "";
            MainLayout.GetUserInfo(new LoginRequest { username = request.username, password = request.password }, stateProvider, nav);
        }

        /// <summary>
        /// Runs for every change of the provider's state, not only those started here. For example,
        /// a state whose Identity is null gives null == true, which is false, so the error text is
        /// set.
        /// </summary>
        private async void OnStateChanged(Task<AuthenticationState> task)
        {
            var state = await task;
            signingIn = false;
            error = state.User.Identity?.IsAuthenticated == true ? "" : "Неверное имя пользователя или пароль";
            // The event may arrive off the renderer's context, so the re-render goes through
            // InvokeAsync.
            await InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            stateProvider.AuthenticationStateChanged -= OnStateChanged;
        }
    }
}
