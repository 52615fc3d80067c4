/*
 * Keeps the current user's authentication state in memory and replaces it on each sign-in attempt.
 * ChangeUser signs in through AuthenticationService, builds the identity from the token, and tells
 * listeners about the new state.
 */
using System.Security.Claims;
using FiscalDrive.Helpers.JwtHelper;
using FiscalDrive.Models.ApiModels.AuthModels;
using FiscalDrive.Services;
using Microsoft.AspNetCore.Components.Authorization;

namespace CostumAuthBlazorServer.Services
{
    // The signed-in user of this circuit, read from the token that the API's sign-in gives.
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly AuthenticationService _authenticationService;
        /// <summary>
        /// Starts as an identity with no authentication type, which counts as not signed in.
        /// </summary>
        private AuthenticationState _state = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));

        public CustomAuthenticationStateProvider(AuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        public override Task<AuthenticationState> GetAuthenticationStateAsync() => Task.FromResult(_state);

        public async Task<AuthenticationState> ChangeUser(string username, string password)
        {
            string token = await _authenticationService.Login(new LoginRequest { username = username, password = password });
            // A refused sign-in also replaces any earlier user with the anonymous identity.
            var identity = string.IsNullOrEmpty(token) ? new ClaimsIdentity() : JwtParser.ParseIdentity(token);
            _state = new AuthenticationState(new ClaimsPrincipal(identity));
            // Without this call, listeners keep the old state.
            NotifyAuthenticationStateChanged(Task.FromResult(_state));
            return _state;
        }
    }
}
