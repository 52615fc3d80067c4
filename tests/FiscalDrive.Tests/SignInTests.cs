/*
 * Signs in through the login form of a freshly rendered app. It checks that a seeded user reaches
 * the drivers page at the root address, that a wrong password keeps the form with its message, and
 * that an API refusal reaches the user as a notification.
 */
using Bunit;
using FiscalDrive.Services.ApiServices;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace FiscalDrive.Tests;

public class SignInTests : AppTest
{
    private IRenderedComponent<Routes> TypeCredentials(string user, string password)
    {
        // Routes is rendered directly, so the login form shows, and inputs 0 and 1 take the user
        // and password.
        var app = Render<Routes>();
        var inputs = app.FindAll(".login-form input");
        inputs[0].Input(user);
        inputs[1].Input(password);
        app.Find(".login-form button").Click();
        return app;
    }

    [Fact]
    public void Seed_user_signs_in_and_the_drivers_page_opens()
    {
        var app = TypeCredentials("operator", "operator123");

        app.WaitForAssertion(() => Assert.Equal(new[] { "T-1001", "T-1002", "T-1003" }, Column(app, 4)));
        Assert.Empty(app.FindAll(".login-form"));
        Assert.Equal("http://localhost/", Get<NavigationManager>().Uri);
    }

    [Fact]
    public void Wrong_password_keeps_the_form_and_says_so()
    {
        var app = TypeCredentials("admin", "wrong");

        app.WaitForAssertion(() => Assert.Contains("Неверное имя пользователя или пароль", app.Find(".login-form").TextContent));
        Assert.Empty(app.FindAll(".page-content"));
    }

    [Fact]
    public async Task A_call_the_API_refuses_reaches_the_user_as_a_notification()
    {
        // The call is made without signing in first, and the refusal yields a null List and
        // exactly one error notification.
        var types = await Get<DriversService>().GetDriverTypes();

        Assert.Null(types.List);
        Assert.Equal(new[] { "error: Ошибка при получении типов драйверов" }, Notifications());
    }
}
