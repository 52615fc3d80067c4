/*
 * Exercises the drivers list: status and type tabs with their counts, search, the date range, the
 * company type-ahead, paging, the list address DriversService builds, and that only the table on
 * screen reloads when modals close. Calls, from AppTest, holds API requests as "METHOD url"
 * strings, which several tests read back.
 */
using Bunit;
using FiscalDrive.DTO.CommonModels;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Layouts;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace FiscalDrive.Tests;

public class DriversPageTests : AppTest
{
    [Fact]
    public async Task Status_tabs_list_their_drivers_with_the_counts_of_driver_stat()
    {
        var app = await OpenPage("/drivers");

        Shows(app, "T-1001", "T-1002", "T-1003");
        // The notes follow the tab order New, Active, Inactive, Deleted, Expiring.
        Assert.Equal(new[] { "3", "5", "2", "2", "2" }, app.FindAll(".my-tab-note").Select(n => n.TextContent));
        Click(app, "Активные", "T-2001", "T-2002", "T-2003", "T-2004", "T-2005");
        Click(app, "Не активные", "T-3001", "T-3002");
        Click(app, "Удаленые", "T-4001", "T-4002");
        // The Expiring tab lists rows from both Active and Inactive, fetched from list-expiring.
        Click(app, "Истекающие", "T-2004", "T-3002");
        Assert.Contains(Calls, c => c.EndsWith("/drivers/list-expiring"));
    }

    [Fact]
    public async Task Type_tabs_narrow_the_list()
    {
        // The root address opens the same drivers page.
        var app = await OpenPage("/");
        Shows(app, "T-1001", "T-1002", "T-1003");
        Click(app, "Активные", "T-2001", "T-2002", "T-2003", "T-2004", "T-2005");

        Click(app, "TERMINAL", "T-2003", "T-2005");
        Click(app, "RKEEPER", "T-2001", "T-2002", "T-2004");
        Click(app, "Все", "T-2001", "T-2002", "T-2003", "T-2004", "T-2005");
    }

    [Fact]
    public async Task Enter_in_the_search_box_searches()
    {
        var app = await OpenPage("/drivers");
        Shows(app, "T-1001", "T-1002", "T-1003");
        Click(app, "Активные", "T-2001", "T-2002", "T-2003", "T-2004", "T-2005");

        var search = app.Find(".search-input input");
        search.Input("вектор");
        // Enter sends the typed text as a search, and "вектор" leaves the two drivers of ООО
        // Вектор.
        search.KeyDown("Enter");

        app.WaitForAssertion(() => Assert.Equal(new[] { "T-2003", "T-2004" }, Column(app, 4)));
    }

    [Fact]
    public async Task The_two_dates_narrow_by_registration_date()
    {
        var app = await OpenPage("/drivers");
        Shows(app, "T-1001", "T-1002", "T-1003");
        // The date inputs are absent on New and appear on Active.
        Assert.Empty(app.FindAll("input[type=date]"));
        Click(app, "Активные", "T-2001", "T-2002", "T-2003", "T-2004", "T-2005");

        var dates = app.FindAll("input[type=date]");
        dates[0].Input("2026-08-15");
        // The inputs are looked up again after each change, so the events go to the elements of
        // the latest render.
        app.FindAll("input[type=date]")[1].Input("2026-10-05");
        app.FindAll("input[type=date]")[1].KeyDown("Enter");

        app.WaitForAssertion(() => Assert.Equal(new[] { "T-2002", "T-2003", "T-2004" }, Column(app, 4)));
    }

    [Fact]
    public async Task The_company_type_ahead_narrows_the_list_and_clearing_it_lifts_that()
    {
        var app = await OpenPage("/drivers");
        Shows(app, "T-1001", "T-1002", "T-1003");
        Click(app, "Активные", "T-2001", "T-2002", "T-2003", "T-2004", "T-2005");

        app.Find(".my-input-select input").Input("Вект");
        // Typing "Вект" narrows the options to one company. Choosing it filters the rows and keeps
        // its name in the box, and the clear button lifts the filter.
        app.WaitForAssertion(() => Assert.Equal(new[] { "ООО Вектор" }, app.FindAll(".select-option").Select(o => o.TextContent)));
        Do(app, () => app.Find(".select-option").Click());
        app.WaitForAssertion(() => Assert.Equal(new[] { "T-2003", "T-2004" }, Column(app, 4)));
        Assert.Equal("ООО Вектор", app.Find(".my-input-select input").GetAttribute("value"));

        Do(app, () => app.Find(".select-clear").Click());
        app.WaitForAssertion(() => Assert.Equal(new[] { "T-2001", "T-2002", "T-2003", "T-2004", "T-2005" }, Column(app, 4)));
    }

    [Fact]
    public async Task The_pager_moves_between_pages_and_highlights_the_current_one()
    {
        await SignIn();
        for (int i = 0; i < 9; i++)
            await Get<DriversService>().AddNewDriver(new() { terminalId = $"P-{i}", driverType = "RKEEPER" });
        var app = await OpenPage("/drivers");
        // Nine added drivers make 12 in New: page 1 shows 10, the first three then P-0 to P-6, and
        // page 2 the remaining P-7 and P-8.
        Shows(app, "T-1001", "T-1002", "T-1003", "P-0", "P-1", "P-2", "P-3", "P-4", "P-5", "P-6");
        Assert.Equal("1", app.Find(".page.active").TextContent);

        Do(app, () => app.FindAll(".page").First(p => p.TextContent == "2").Click());

        app.WaitForAssertion(() => Assert.Equal(new[] { "P-7", "P-8" }, Column(app, 4)));
        Assert.Equal("2", app.Find(".page.active").TextContent);
    }

    [Fact]
    public async Task A_tab_type_and_company_give_the_list_address()
    {
        await SignIn();
        // The swap comes before the calls, so each recorded URL shows which base address it used.
        MyUrlSwap();
        var drivers = Get<DriversService>();

        var all = await drivers.GetDriversList(new RequestPagination(), "", Tabs.New, "");
        // The New tab with no type or company goes to the first API address. FiftySessionLeft with
        // TERMINAL and an INN goes to Url2's list-expiring path with both in it, and its one row
        // comes back marked as from Expiring.
        var expiring = await drivers.GetDriversList(new RequestPagination(), "TERMINAL", Tabs.FiftySessionLeft, "306654321");

        Assert.Equal(3, all.List.Count);
        Assert.Equal("T-3002", Assert.Single(expiring.List).TerminalId);
        Assert.Equal(Tabs.Expiring, expiring.List[0].FromTab);
        Assert.Equal($"POST {Api.Urls.First()}/drivers/list-new", Calls[^2]);
        Assert.Equal($"POST {FiscalDrive.Helpers.ApiHelpers.MyUrl.Url2}/drivers/TERMINAL/list-expiring/306654321", Calls[^1]);
    }

    [Fact]
    public async Task A_table_that_was_left_no_longer_reloads_on_a_change()
    {
        var app = await OpenPage("/drivers");
        Shows(app, "T-1001", "T-1002", "T-1003");
        foreach (var uri in new[] { "/companies", "/brands" })
        {
            Get<NavigationManager>().NavigateTo(uri);
            app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll(".page-content tbody tr")));
        }
        Get<NavigationManager>().NavigateTo("/drivers");
        Shows(app, "T-1001", "T-1002", "T-1003");
        var layout = app.FindComponent<MainLayout>().Instance;
        // Cleared after the visits, so only the reloads that the closes below cause are counted.
        Calls.Clear();

        foreach (var modal in new[] { FromMyModal.AddNewCompany, FromMyModal.BrandModal, FromMyModal.AddNewDriver })
            await app.InvokeAsync(() => layout.Close((modal, true)));

        // Each call is split at its space, and only the URL's path is kept.
        Assert.Equal(new[] { "/drivers/list-new" }, Calls.Where(c => c.Contains("/list")).Select(c => new Uri(c.Split(' ')[1]).AbsolutePath));
    }

    // The second API address names the same stand-in by another host name, to tell the two apart.
    private static void MyUrlSwap() =>
        FiscalDrive.Helpers.ApiHelpers.MyUrl.Url2 = FiscalDrive.Helpers.ApiHelpers.MyUrl.Url.Replace("127.0.0.1", "localhost");
}
