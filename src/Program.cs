/*
 * Starts the interactive server-rendered app. It reads the two API base addresses into MyUrl,
 * registers the services, then maps static assets, antiforgery and the root App component.
 */
using CostumAuthBlazorServer.Services;
using FiscalDrive;
using FiscalDrive.Helpers.ApiHelpers;
using FiscalDrive.Services;
using FiscalDrive.Services.ApiServices;
using Microsoft.AspNetCore.Components.Authorization;

var builder = WebApplication.CreateBuilder(args);

// Set before Build and Run, so the addresses are in place before any circuit sends a request; a
// missing key leaves null.
MyUrl.Url = builder.Configuration["Api:Url"];
MyUrl.Url2 = builder.Configuration["Api:Url2"];

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
Program.AddServices(builder.Services);

var app = builder.Build();

app.MapStaticAssets();
app.UseAntiforgery();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();

public partial class Program
{
    // The services that the pages, layout and services inject, one set a circuit.
    public static void AddServices(IServiceCollection services)
    {
        services.AddHttpClient();
        services.AddCascadingAuthenticationState();
        services.AddAuthorizationCore();
        services.AddScoped<HttpService>();
        services.AddScoped<NotificationService>();
        services.AddScoped<CssHelperJsService>();
        services.AddScoped<AuthenticationService>();
        services.AddScoped<UsersService>();
        // Registered under the base type, which the authorization components resolve; its
        // constructor takes AuthenticationService from the same scope.
        services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
        services.AddScoped<DriversService>();
        services.AddScoped<CompanyService>();
        services.AddScoped<BrandService>();
    }
}
