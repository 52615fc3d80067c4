/*
 * Starts the real Program in a test host, without AppTest. It checks that the root page, the
 * Blazor script, app.js and app.css are served, and that startup settings give MyUrl.Url its
 * address.
 */
using FiscalDrive.Helpers.ApiHelpers;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace FiscalDrive.Tests;

public class StartTests
{
    [Fact]
    public async Task The_app_starts_with_its_settings_and_serves_the_page_its_script_and_its_styles()
    {
        await using var app = new WebApplicationFactory<Program>();
        var client = app.CreateClient();

        var page = await client.GetStringAsync("/");

        Assert.Contains("<script src=\"_framework/blazor.web.js\"></script>", page);
        // The page carries a marker for an interactive server component.
        Assert.Contains("\"type\":\"server\"", page);
        Assert.Contains("window.showNotification", await client.GetStringAsync("/app.js"));
        Assert.Contains("--light-green", await client.GetStringAsync("/app.css"));
        Assert.True((await client.GetAsync("/_framework/blazor.web.js")).IsSuccessStatusCode);
        Assert.Equal("http://localhost:5080", MyUrl.Url);
    }
}
