/*
 * Holds process-wide values, the API base addresses and the driver counts, and turns each API
 * answer into a typed result or a reported error. The addresses must be set at startup, before any
 * service builds a request URL from them.
 */
using FiscalDrive.Services;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FiscalDrive.Helpers.ApiHelpers
{
    public static class MyUrl
    {
        /// <summary>
        /// Static, so one value serves every circuit; Program reads it from Api:Url.
        /// </summary>
        public static string Url { get; set; }
        public static string Url2 { get; set; }
    }

    public static class DriverCounter
    {
        public static int New { get; set; }
        public static int Active { get; set; }
        public static int InActive { get; set; }
        public static int Deleted { get; set; }
        public static int ExpiringYellow { get; set; }
        public static int FiftySessionLeft { get; set; }
        public static int ExpiringRed { get; set; }
        public static Dictionary<string, int> DriverTypes { get; set; }

        /// <summary>
        /// Recomputed on each read: New 3, Active 10 and InActive 2 give 15.
        /// </summary>
        public static int Total => New + Active + InActive;
        public static int Expiring => FiftySessionLeft;
        /// <summary>
        /// Active 10, InActive 2, ExpiringYellow 1 and ExpiringRed 2 give 9.
        /// </summary>
        public static int Allgood => Active + InActive - ExpiringYellow - ExpiringRed;
    }

    public static class ApiResponseHandler
    {
        // Reads the answer into T; an unsigned caller goes back to the sign-in form. An error answer
        // reaches the user through the notification when one is handed in, else the caller's catch.
        public static async Task<T> HandleMyResponse<T>(HttpResponseMessage response, T data, NavigationManager navigation, NotificationService notification = null)
        {
            string content = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                // An empty body or a JSON null gives back the caller's default object, so a
                // success never yields null unless data was null.
                return string.IsNullOrWhiteSpace(content) ? data : JsonConvert.DeserializeObject<T>(content) ?? data;
            }
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                navigation.NavigateTo("/", true);
            }
            string message = $"Ошибка сервера ({(int)response.StatusCode})";
            // Takes the body's message field when the body parses as a JSON object; otherwise the
            // status-code text stays.
            try { message = JObject.Parse(content)["message"]?.ToString() ?? message; } catch (JsonException) { }
            if (notification == null)
            {
                throw new HttpRequestException(message, null, response.StatusCode);
            }
            await notification.Error(message, 2.5);
            return data;
        }
    }
}
