/*
 * Wraps the backend's brand endpoints for the client. Each method sends one request through
 * HttpService to the base address MyUrl.Url. It then passes the reply, a new default result object
 * and the NavigationManager to ApiResponseHandler.HandleMyResponse, whose result it returns. Every
 * method writes its reply into the shared response field, so the field only holds the latest
 * reply. Any exception is caught, shown through NotificationService.Error with a Russian message
 * and replaced by a new empty object instead of being rethrown, so callers cannot tell a failure
 * from an empty result by the return type alone.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Helpers;
using FiscalDrive.Helpers.ApiHelpers;
using FiscalDrive.Models;
using FiscalDrive.Models.ApiModels;
using FiscalDrive.Models.ApiModels.Brands;
using Microsoft.AspNetCore.Components;
using FiscalManager.DTO.CommonModals;

namespace FiscalDrive.Services.ApiServices;

public class BrandService
{
  private readonly HttpService _httpService;
  private readonly AuthenticationService _AuthenticationService;
  private readonly NavigationManager navigation;
  private readonly NotificationService notficationService;
  /// <summary>
  /// Shared by every method and reset at the start of each call, so concurrent calls on one
  /// instance overwrite each other's reply here.
  /// </summary>
  private HttpResponseMessage response = new();

  public BrandService(HttpService httpService, AuthenticationService authenticationService, NavigationManager manager, NotificationService notficationService)
  {
    _httpService = httpService;
    _AuthenticationService = authenticationService;
    navigation = manager;
    this.notficationService = notficationService;
  }

  public async Task<Brand> GetBrandById(int id)
  {
    try
    {
      response = new();
      Brand data = new();
      response = await _httpService.Get($"/brand/{id}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<Brand>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении бренд", 2.5);
      return new Brand();
    }
  }


  public async Task<BaseListModel<Brand>> GetBrandList(RequestPagination request, string? inn)
  {
    try
    {
      response = new();
      BaseListModel<Brand> data = new();
      // A null or empty inn gives "/brand/list", while inn "123" gives "/brand/list/company/123";
      // the pagination request is posted as the body in both cases.
      response = await _httpService.Post($"/brand/list{(string.IsNullOrEmpty(inn) ? "" : $"/company/{inn}")}", request, MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseListModel<Brand>> (response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении списка бренды", 2.5);
      return new BaseListModel<Brand>();
    }
  }

  public async Task<BaseListModel<Brand>> GetCompanyListByINNS(CompanyByInn request)
  {
    try
    {
      response = new();
      BaseListModel<Brand> data = new();
      // Writes the INNs to the console joined by ", "; a null inn list prints an empty string
      // instead of throwing.
      Console.WriteLine($"INNs: {string.Join(", ", request.inn?.Select(c => c.ToString()) ?? Array.Empty<string>())}");
      response = await _httpService.Post($"/brand/list/company", request, MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseListModel<Brand>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при обновлении бренда", 2.5);
      return new BaseListModel<Brand>();
    }
  }

  public async Task<BaseResponse<Brand>> SaveBrand(BrandSave request)
  {
    try
    {
      response = new();
      BaseResponse<Brand> data = new();
      response = await _httpService.Post("/brand/save", request, MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<Brand>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при обновлении бренда", 2.5);
      return new BaseResponse<Brand>();
    }
  }

  public async Task<BaseResponse<string>> DeleteBrand(string brandName)
  {
    try
    {
      response = new();
      BaseResponse<string> data = new();
      // Escaping keeps a name with spaces or slashes inside one path segment, so "A B" becomes
      // "A%20B".
      response = await _httpService.Delete($"/brand/name/{Uri.EscapeDataString(brandName)}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<string>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при удалении бренда", 2.5);
      return new BaseResponse<string>();
    }
  }
}
