/*
 * Wraps the backend's company endpoints: save or update, paged list, lookup and delete by INN, and
 * list by INN. Each method sends one request through HttpService to MyUrl.Url. It then passes the
 * HttpResponseMessage, a freshly built empty result and the NavigationManager to
 * ApiResponseHandler.HandleMyResponse, and returns what that produces. Every method catches
 * exceptions, shows an error notification and returns a new empty result, so callers get an object
 * back instead of the exception. SaveUpdateCompany first asks AuthenticationService for the
 * current user and stamps that id on the request.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Helpers;
using FiscalDrive.Helpers.ApiHelpers;
using FiscalDrive.Models;
using FiscalDrive.Models.ApiModels;
using FiscalDrive.Models.ApiModels.Brands;
using FiscalDrive.Models.ApiModels.Company;
using FiscalDrive.Models.ApiModels.Users;
using FiscalManager.DTO.CommonModals;
using Microsoft.AspNetCore.Components;

namespace FiscalDrive.Services.ApiServices;

public class CompanyService
{
  private readonly HttpService _httpService;
  private readonly AuthenticationService _AuthenticationService;
  private readonly NavigationManager navigation;
  private readonly NotificationService notficationService;
  /// <summary>
  /// This field is reused by GetCompanyList and GetCompanyByINN, so each of those calls overwrites
  /// it. SaveUpdateCompany and DeleteCompany declare a local of the same name that hides it.
  /// </summary>
  private HttpResponseMessage response = new();

  public CompanyService(HttpService httpService, AuthenticationService authenticationService, NavigationManager manager, NotificationService notficationService)
  {
    _httpService = httpService;
    _AuthenticationService = authenticationService;
    navigation = manager;
    this.notficationService = notficationService;
  }

  public async Task<BaseResponse<CompanyPostRequest>> SaveUpdateCompany(CompanyPostRequest request)
  {
    try
    {
      HttpResponseMessage response = new();
      BaseResponse<CompanyPostRequest> retVal = new();
      // The inner try lets the save go ahead even when fetching the current user throws. In that
      // case userId keeps whatever value the caller set.
      try
      {
        BaseResponse<UsersList?> user = await _AuthenticationService.GetMe();
        // If GetMe returns null or a response without a body, userId is set to null, replacing any
        // value the caller supplied.
        request.userId = user?.Body?.Id;
      }
      catch { }

      // retVal is only the empty instance handed to the handler together with the response.
      response = await _httpService.Post("/company/save", request, MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<CompanyPostRequest>>(response, retVal, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при сохранении компании", 2.5);
      return new BaseResponse<CompanyPostRequest>();
    }
  }

  public async Task<BaseListModel<CompanyList>> GetCompanyList(RequestPagination request)
  {
    try
    {
      response = new();
      BaseListModel<CompanyList> data = new();
      response = await _httpService.Post("/company/list", request, MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseListModel<CompanyList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении списка компаний", 2.5);
      return new BaseListModel<CompanyList>();
    }
  }
  public async Task<BaseResponse<CompanyList>> GetCompanyByINN(string inn)
  {
    try
    {
      BaseResponse<CompanyList> data = new();
      // The INN goes directly into the path. DeleteCompany uses the same /company/{inn} route with
      // DELETE instead of GET.
      response = await _httpService.Get($"/company/{inn}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<CompanyList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении списка компаний", 2.5);
      return new BaseResponse<CompanyList>();
    }
  }

  public async Task<BaseListModel<CompanyList>> GetComanyListByINN(CompanyByInn inn)
  {
    try
    {
      BaseListModel<CompanyList> data = new();
      // Unlike GetCompanyByINN, the INN here travels in the POST body as a CompanyByInn object,
      // and the result is a list model.
      response = await _httpService.Post($"/company/list/inn", inn, MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseListModel<CompanyList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении списка компаний", 2.5);
      return new BaseListModel<CompanyList>();
    }
  }

  public async Task<BaseResponse<CompanyPostRequest>> DeleteCompany(string inn)
  {
    try
    {
      HttpResponseMessage response = new();
      BaseResponse<CompanyPostRequest> resoult = new();
      response = await _httpService.Delete($"/company/{inn}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<CompanyPostRequest>>(response, resoult, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при удалении компании", 2.5);
      return new BaseResponse<CompanyPostRequest>();
    }
  }
}
