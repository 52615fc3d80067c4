/*
 * Gives each test the app's service setup against its own copy of the API from FiscalApiHost,
 * started in this process on a free loopback port with fresh seed data. The constructor points
 * MyUrl at that API, resets the static DriverCounter figures, registers the app's services through
 * Program.AddServices, and logs every request of the unnamed HttpClient to Calls. Helpers sign in,
 * render the whole Routes tree and wait with WaitForAssertion, which retries until the renders
 * catch up. MyUrl and DriverCounter are static, so the assembly turns off parallel runs.
 */
using AngleSharp.Dom;
using Bunit;
using CostumAuthBlazorServer.Services;
using FiscalApi;
using FiscalDrive.Helpers.ApiHelpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FiscalDrive.Tests;

// The app's services as Program.cs registers them, against a fresh stand-in API in this process.
public abstract class AppTest : BunitContext
{
    /// <summary>
    /// Built per test instance, and xUnit makes a new instance for each test, so data changed by
    /// one test never reaches another.
    /// </summary>
    protected readonly WebApplication Api;
    protected readonly List<string> Calls = new();

    protected AppTest()
    {
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        // Port 0 lets the system choose a free port; after StartAsync, Api.Urls holds the real
        // address.
        Api = FiscalApiHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
        Api.StartAsync().GetAwaiter().GetResult();
        MyUrl.Url = MyUrl.Url2 = Api.Urls.First();
        // These counters are static and would otherwise carry the last test's figures into the
        // next.
        DriverCounter.New = DriverCounter.Active = DriverCounter.InActive = DriverCounter.Deleted = 0;
        DriverCounter.ExpiringYellow = DriverCounter.ExpiringRed = DriverCounter.FiftySessionLeft = 0;
        DriverCounter.DriverTypes = null;

        // Loose mode answers unplanned JS calls such as showNotification with defaults instead of
        // throwing, and still records them for Notifications.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Program.AddServices(Services);
        Services.AddHttpClient(string.Empty).AddHttpMessageHandler(() => new Recorder(Calls));
    }

    protected T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    protected Task SignIn(string user = "admin", string password = "admin123") =>
        ((CustomAuthenticationStateProvider)Get<AuthenticationStateProvider>()).ChangeUser(user, password);

    // The whole app (router, MainLayout, page) at the given address, signed in.
    protected async Task<IRenderedComponent<Routes>> OpenPage(string uri, string user = "admin", string password = "admin123")
    {
        // Signing in and navigating before the render lets the router open the page at once for a
        // signed-in user.
        await SignIn(user, password);
        Get<NavigationManager>().NavigateTo(uri);
        return Render<Routes>();
    }

    protected static string[] Column(IRenderedComponent<Routes> app, int index) =>
        app.FindAll(".page-content tbody tr").Select(r => r.Children[index].TextContent).ToArray();

    protected static IElement Tab(IRenderedComponent<Routes> app, string label) =>
        app.FindAll(".my-tab-item").First(t => t.FirstChild?.TextContent == label);

    // Waits for the page to show these rows with its driver types and counts loaded.
    protected static void Shows(IRenderedComponent<Routes> app, params string[] terminals) => app.WaitForAssertion(() =>
    {
        // Column 4 holds the terminal ids on the drivers page. The tab checks wait for the driver
        // types and counts to finish loading.
        Assert.Equal(terminals, Column(app, 4));
        Assert.Empty(app.FindAll(".my-tab-item.disabled"));
        Assert.Contains(app.FindAll(".my-tab-item"), t => t.TextContent == "TERMINAL");
        Assert.NotEqual("0", app.Find(".my-tab-note").TextContent);
    });

    protected static void Click(IRenderedComponent<Routes> app, string tab, params string[] terminals)
    {
        Do(app, () => Tab(app, tab).Click());
        Shows(app, terminals);
    }

    // Acts once the element is found in the latest render: a render between finding and acting retries.
    protected static void Do(IRenderedComponent<Routes> app, Action action) => app.WaitForAssertion(action);

    // The notifications that reached the browser, "kind: text".
    protected string[] Notifications() => JSInterop.Invocations["showNotification"]
        .Select(i => $"{i.Arguments[1]}: {i.Arguments[0]}").ToArray();

    protected override void Dispose(bool disposing)
    {
        Api.StopAsync().GetAwaiter().GetResult();
        base.Dispose(disposing);
    }

    private class Recorder(List<string> calls) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            // Logged before sending, so calls that fail are recorded too.
            calls.Add($"{request.Method} {request.RequestUri}");
            return base.SendAsync(request, token);
        }
    }
}
