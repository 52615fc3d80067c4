/*
 * Client for the driver endpoints: save, register, copy, reject, delete, tab-based lists, counts,
 * driver types and a fiscal-number check. Each method follows one pattern: build a request through
 * HttpService, hand the response and an empty result to ApiResponseHandler.HandleMyResponse, and
 * on an exception notify and return an empty result, false or 0. GetDriversList assembles its
 * route from an optional driver type, a tab segment from GetDriverUrl and an optional company INN.
 * It switches to MyUrl.Url2 for the Expiring tab, tags each returned item with its tab, and can
 * refresh the static DriverCounter totals through UpdateDriverCounts.
 */
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Helpers;
using FiscalDrive.Helpers.ApiHelpers;
using FiscalDrive.Models;
using FiscalDrive.Models.ApiModels;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Models.Enums;
using FiscalManager.DTO.CommonModals;
using FiscalManager.DTO.Drivers;
using Microsoft.AspNetCore.Components;

namespace FiscalDrive.Services.ApiServices;

public class DriversService
{
  private readonly HttpService _httpService;
  private readonly NavigationManager navigation;
  private readonly NotificationService notficationService;
  public DriversService(HttpService httpService, NavigationManager manager, NotificationService notficationService)
  {
    _httpService = httpService;
    navigation = manager;
    this.notficationService = notficationService;
  }

  public async Task<BaseResponse<DriverList>> AddNewDriver(DriverPostSaveRequest request)
  {
    try
    {
      BaseResponse<DriverList> data = new();
      // A GUID is generated only when guidConfirm is null. Saving the same request object again
      // therefore resends the first GUID.
      request.guidConfirm ??= Guid.NewGuid().ToString();
      // driverType picks the per-type route; for example, driverType "rkeeper" posts to
      // /drivers/rkeeper/save.
      HttpResponseMessage response = await _httpService.Post($"/drivers/{request.driverType}/save", request, MyUrl.Url);
      // This is the only call in the class that also passes notficationService to the handler.
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<DriverList>>(response, data, navigation, notficationService);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при сохранении данных драйвера", 2.5);
      return new BaseResponse<DriverList>();
    }
  }

  public async Task<BaseResponse<DriverList>> ReplaceDriver(int fromDriver, int toDriver)
  {
    try
    {
      BaseResponse<DriverList> data = new();
      // Both ids go in the path with no body; for example, ReplaceDriver(3, 7) posts to
      // /drivers/copy/3/7.
      HttpResponseMessage response = await _httpService.PostWithoutBody($"/drivers/copy/{fromDriver}/{toDriver}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<DriverList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при регистрации данных драйвера", 2.5);
      return new BaseResponse<DriverList>();
    }
  }

  public async Task<BaseResponse<DriverList>> RejectDriver(int driverId, bool state)
  {
    try
    {
      BaseResponse<DriverList> data = new();
      // Interpolating the bool writes "True" or "False" into the path segment.
      HttpResponseMessage response = await _httpService.PutWithoutBody($"/drivers/reject/{driverId}/{state}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<DriverList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при отклонении драйвера", 2.5);
      return new BaseResponse<DriverList>();
    }
  }
  public async Task<BaseResponse<DriverList>> Register(RegisterDriverRequest request, string driverType)
  {
    try
    {
      BaseResponse<DriverList> data = new();
      HttpResponseMessage response = await _httpService.Post($"/drivers/{driverType}/register", request, MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<DriverList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при регистрации данных драйвера", 2.5);
      return new BaseResponse<DriverList>();
    }
  }
  public async Task<BaseListModel<DriverList>> GetActiveInActiveDrivers(RequestPagination request)
  {
    try
    {
      BaseListModel<DriverList> data = new();
      HttpResponseMessage response = await _httpService.Post($"/drivers/list-reg-inactive", request, MyUrl.Url);
      data = await ApiResponseHandler.HandleMyResponse<BaseListModel<DriverList>>(response, data, navigation);
      // A null result from the handler is replaced with an empty list model, so callers never
      // receive null here.
      return data ?? new();
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении списка драйверов", 2.5);
      return new BaseListModel<DriverList>();
    }
  }

  public async Task<BaseListModel<DriverList>> GetDriversList(RequestPagination request, string? driverType, Tabs filter, string companyINN, bool updateCounts = false)
  {
    try
    {
      BaseListModel<DriverList> data = new();
      // Example: driverType "rkeeper", Tabs.Active and INN "123" post to
      // /drivers/rkeeper/list-registered/123 on MyUrl.Url. A null driverType, Tabs.Expiring and an
      // empty INN post to /drivers/list-expiring on MyUrl.Url2. A null or empty value drops its
      // segment entirely.
      HttpResponseMessage response = await _httpService.Post($"/drivers{(string.IsNullOrEmpty(driverType) ? "" : $"/{driverType}")}/{GetDriverUrl(filter)}{(string.IsNullOrEmpty(companyINN) ? "" : $"/{companyINN}")}", request, filter == Tabs.Expiring ? MyUrl.Url2 : MyUrl.Url);
      data = await ApiResponseHandler.HandleMyResponse<BaseListModel<DriverList>>(response, data, navigation);
      if (updateCounts)
      {
        // This is awaited after the list call, so the method returns only once the counters are
        // refreshed. UpdateDriverCounts catches its own exceptions, so a failure there never
        // reaches this method's error notification.
        await UpdateDriverCounts();
      }
      if (data != null && data.List != null && data.List.Count > 0)
      {
        // FromTab records which tab the item was loaded under.
        data.List.ForEach(item => item.FromTab = filter);
      }
      return data ?? new();
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении списка драйверов", 2.5);
      return new BaseListModel<DriverList>();
    }
  }

  public async Task UpdateDriverCounts()
  {
    try
    {
      DriverNumbers retVal = new();
      // The statistics come from MyUrl.Url2, the same base the Expiring list uses.
      HttpResponseMessage response = await _httpService.Get($"drivers/driver-stat", MyUrl.Url2);
      // If the handler yields null, reading retVal.New throws before any counter is assigned. The
      // empty catch then leaves every DriverCounter value as it was.
      retVal = await ApiResponseHandler.HandleMyResponse<DriverNumbers>(response, retVal, navigation);
      // DriverCounter is written through its type name, so these totals are shared rather than
      // held per service instance.
      DriverCounter.New = retVal.New;
      DriverCounter.Active = retVal.Active;
      DriverCounter.InActive = retVal.InActive;
      DriverCounter.Deleted = retVal.Deleted;
      DriverCounter.ExpiringYellow = retVal.ExpiringYellow;
      DriverCounter.FiftySessionLeft = retVal.FiftySessionLeft;
      DriverCounter.ExpiringRed = retVal.ExpiringRed;
      DriverCounter.DriverTypes = retVal.DriverTypes;
    }
    catch (Exception ex) { }
  }

  public async Task<int> GetDriversCount(Tabs driverType)
  {
    try
    {
      // Only page 1 is requested, because just the total row count is read from the response.
      RequestPagination request = new(1); //default
      BaseListModel<DriverList> data = new();
      HttpResponseMessage response = await _httpService.Post($"/drivers/{GetDriverUrl(driverType)}", request, MyUrl.Url);
      data = await ApiResponseHandler.HandleMyResponse<BaseListModel<DriverList>>(response, data, navigation);
      // Returns 0 when the response, its PageOption or rowCount is missing.
      return data?.PageOption?.rowCount ?? 0;
    }
    catch (Exception e)
    {
      await notficationService.Error($"Error getting count for {driverType} drivers", 2.5);
      return 0;
    }
  }

  public async Task<BaseListModel<DriverTypes>> GetDriverTypes()
  {
    try
    {
      BaseListModel<DriverTypes> data = new();
      HttpResponseMessage response = await _httpService.Get($"/driverTypes/list", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseListModel<DriverTypes>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при получении типов драйверов", 2.5);
      return new BaseListModel<DriverTypes>();
    }
  }
  public async Task<bool> IsUnique(string fiscalSn)
  {
    try
    {
      BaseResponse<DriverList> data = new();
      HttpResponseMessage response = await _httpService.Get($"/drivers/rkeeper/fiscalSn/{fiscalSn}", MyUrl.Url);
      data = await ApiResponseHandler.HandleMyResponse<BaseResponse<DriverList>>(response, data, navigation);
      // The serial counts as unique when the lookup returns no body. On an exception the method
      // returns false, so a failed check is treated as not unique.
      return data.Body == null;
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при проверке фискального номера", 2.5);
      return false;
    }
  }

  public async Task<BaseResponse<DriverList>> DeleteDriver(int? id)
  {
    try
    {
      BaseResponse<DriverList> data = new();
      // A null id interpolates as an empty string, giving /drivers/rkeeper/.
      HttpResponseMessage response = await _httpService.Delete($"/drivers/rkeeper/{id}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<DriverList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при удалении драйвера", 2.5);
      return new BaseResponse<DriverList>();
    }
  }

  public async Task<BaseResponse<DriverList>> Reject(int? id)
  {
    try
    {
      BaseResponse<DriverList> data = new();
      // This issues the same DELETE /drivers/rkeeper/{id} request as DeleteDriver.
      HttpResponseMessage response = await _httpService.Delete($"/drivers/rkeeper/{id}", MyUrl.Url);
      return await ApiResponseHandler.HandleMyResponse<BaseResponse<DriverList>>(response, data, navigation);
    }
    catch (Exception e)
    {
      await notficationService.Error("Ошибка при удалении драйвера", 2.5);
      return new BaseResponse<DriverList>();
    }
  }

  /// <summary>
  /// Maps a tab to its list route segment. Any value without its own case falls back to "list-new",
  /// the same as Tabs.New.
  /// </summary>
  public static string GetDriverUrl(Tabs filter)
  {
    switch (filter)
    {
      case Tabs.New:
        return "list-new";
      case Tabs.Active:
        return "list-registered";
      case Tabs.InActive:
        return "list-inactive";
      case Tabs.Deleted:
        return "list-deleted";
      case Tabs.Expiring:
        return "list-expiring";
      default:
        return "list-new";
    }
  }
}
