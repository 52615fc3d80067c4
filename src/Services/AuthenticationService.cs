/*
 * Calls the API's sign-in, current-user and user endpoints through the scoped HttpService. Login
 * stores the token on that same HttpService, so calls made after it carry the token. Errors pass
 * through HandleMyResponse, which throws here because no notification service is handed in.
 */
using FiscalDrive.Helpers.ApiHelpers;
using FiscalDrive.Models.ApiModels.AuthModels;
using FiscalDrive.Models.ApiModels.Users;
using FiscalManager.DTO.CommonModals;
using Microsoft.AspNetCore.Components;

namespace FiscalDrive.Services
{
    public class AuthenticationService
    {
        private readonly HttpService _httpService;
        private readonly NavigationManager navigation;

        public AuthenticationService(HttpService httpService, NavigationManager manager)
        {
            _httpService = httpService;
            navigation = manager;
        }

        // Signs in and keeps the token for the calls that follow; a refused sign-in gives null.
        public async Task<string> Login(LoginRequest request)
        {
            HttpResponseMessage response = await _httpService.Post("/auth/login", request, MyUrl.Url);
            // A refused sign-in returns before HandleMyResponse, so it neither redirects on 401
            // nor throws.
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            var data = await ApiResponseHandler.HandleMyResponse(response, new BaseResponse<string>(), navigation);
            // Body holds the token text; an empty success body leaves it null, which clears the
            // stored token.
            _httpService.Token = data.Body;
            return data.Body;
        }

        public async Task<BaseResponse<UsersList>> GetMe()
        {
            HttpResponseMessage response = await _httpService.Get("/auth/me", MyUrl.Url);
            return await ApiResponseHandler.HandleMyResponse(response, new BaseResponse<UsersList>(), navigation);
        }
    }

    public class UsersService
    {
        private readonly HttpService _httpService;
        private readonly NavigationManager navigation;

        public UsersService(HttpService httpService, NavigationManager manager)
        {
            _httpService = httpService;
            navigation = manager;
        }

        public async Task<BaseResponse<UsersList>> GetUser(int? id)
        {
            // A null id gives the path /users/ with nothing after it.
            HttpResponseMessage response = await _httpService.Get($"/users/{id}", MyUrl.Url);
            return await ApiResponseHandler.HandleMyResponse(response, new BaseResponse<UsersList>(), navigation);
        }
    }
}
