/*
 * Checks the dashboard's three charts, their legends and the centre figure, right after sign-in
 * and again after a driver is deleted on the drivers page. It also checks the counter's derived
 * totals directly. Draws is the shared assertion, and page opening, clicking and waiting come from
 * AppTest.
 */
using Bunit;
using FiscalDrive.Helpers.ApiHelpers;
using Microsoft.AspNetCore.Components;
using Xunit;

namespace FiscalDrive.Tests;

public class DashboardTests : AppTest
{
    // Each chart's legend and the values of its slices.
    private static void Draws(IRenderedComponent<Routes> app, string centre, params string[][] legends) => app.WaitForAssertion(() =>
    {
        var charts = app.FindAll(".my-chart");
        Assert.Equal(legends, charts.Select(c => c.QuerySelectorAll("li").Select(l => l.TextContent).ToArray()));
        // Slice values come from each legend label's last bracket: "Более 50% До 85%(1)" splits at
        // '(' into "Более 50% До 85%" and "1)", and trimming gives "1". Zero values are dropped
        // because those slices draw no path with a title, while the legend still lists them.
        Assert.Equal(legends.Select(l => l.Select(label => label.Split('(')[^1].TrimEnd(')')).Where(v => v != "0")),
            charts.Select(c => c.QuerySelectorAll("path title").Select(t => t.TextContent)));
        Assert.Equal(centre, app.Find(".my-chart-value").TextContent);
    });

    [Fact]
    public async Task Straight_after_signing_in_the_dashboard_draws_the_counts_of_the_API()
    {
        var app = await OpenPage("/dashboard");

        Draws(app, "10(2)",
            new[] { "Новые (3)", "Активные (5)", "Не активные (2)", "Удаленные (2)", "Истекающие (2)" },
            new[] { "До 50% (3)", "Более 50% До 85%(1)", "Более 85% (3)" },
            new[] { "RKEEPER (6)", "TERMINAL (4)" });
    }

    [Fact]
    public async Task After_a_driver_is_deleted_the_dashboard_shows_the_new_counts()
    {
        var app = await OpenPage("/drivers");
        Shows(app, "T-1001", "T-1002", "T-1003");
        Click(app, "Активные", "T-2001", "T-2002", "T-2003", "T-2004", "T-2005");
        // Row index 1 on the Active tab is T-2002, which the next wait checks before the driver is
        // deleted.
        Do(app, () => app.FindAll(".page-content tbody tr")[1].DoubleClick());
        app.WaitForAssertion(() => Assert.Equal("T-2002", app.FindAll(".my-modal .my-input-wrapper input")[1].GetAttribute("value")));
        Do(app, () => app.FindAll(".my-modal-footer button").First(b => b.TextContent.Trim() == "Удалить").Click());
        Shows(app, "T-2001", "T-2003", "T-2004", "T-2005");

        Get<NavigationManager>().NavigateTo("/dashboard");

        // Deleting T-2002 takes one from Active and one from RKEEPER, adds one to Deleted, and
        // drops the middle slice to 0, so Draws expects only two titles in the second chart.
        Draws(app, "9(3)",
            new[] { "Новые (3)", "Активные (4)", "Не активные (2)", "Удаленные (3)", "Истекающие (2)" },
            new[] { "До 50% (3)", "Более 50% До 85%(0)", "Более 85% (3)" },
            new[] { "RKEEPER (5)", "TERMINAL (4)" });
    }

    [Fact]
    public void The_counter_derives_the_total_the_expiring_and_the_drivers_under_half()
    {
        // The counts are static members set without rendering, and the expected tuple pins Total,
        // Expiring and Allgood for these six inputs.
        DriverCounter.New = 3;
        DriverCounter.Active = 5;
        DriverCounter.InActive = 2;
        DriverCounter.ExpiringYellow = 1;
        DriverCounter.ExpiringRed = 3;
        DriverCounter.FiftySessionLeft = 2;

        Assert.Equal((10, 2, 3), (DriverCounter.Total, DriverCounter.Expiring, DriverCounter.Allgood));
    }
}
