using Microsoft.JSInterop;

namespace FiscalDrive.Services
{
    // Shows a message in MainLayout's .notification-container for the given seconds (app.js).
    public class NotificationService
    {
        private readonly IJSRuntime _js;

        public NotificationService(IJSRuntime js)
        {
            _js = js;
        }

        public Task Success(string text, double seconds) => Show(text, "success", seconds);

        public Task Error(string text, double seconds) => Show(text, "error", seconds);

        private async Task Show(string text, string kind, double seconds)
        {
            await _js.InvokeVoidAsync("showNotification", text, kind, seconds);
        }
    }

    // Lowers the tables' sticky heads under an open modal (app.js).
    public class CssHelperJsService
    {
        private readonly IJSRuntime _js;

        public CssHelperJsService(IJSRuntime js)
        {
            _js = js;
        }

        public async Task ChangeTableHead(bool modalOpen)
        {
            await _js.InvokeVoidAsync("changeTableHead", modalOpen);
        }
    }
}
