/*
 * Builds the driver dashboard page from counts held in ApiHelpers.DriverCounter. On initialization
 * it asks DriversService to refresh those counts only when the active count is zero, then rebuilds
 * three chart data sets: drivers by state, by expiry band, and by type. The render tree is written
 * by hand with RenderTreeBuilder as one row of three labeled columns, each passing one data set to
 * a MyChart. ChangeTab redraws through a single captured chart reference.
 */
using FiscalDrive.Helpers;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components.Charts;
using FiscalDrive.Shared.Components;
using FiscalDrive.Shared.Components.Containers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Pages;

[Route("/dashboard")]
public partial class Dashboard : ComponentBase
{
    [Inject]
    private DriversService driversService { get; set; } = default!;

    /// <summary>
    /// OnInitializedAsync replaces these three objects rather than filling them. The empty starting
    /// instances mean the first render, which happens before the counts arrive, never passes null
    /// to a chart.
    /// </summary>
    private MyChartData totalData = new();
    private MyChartData statusDrivers = new();
    private MyChartData typeDrivers = new();
    /// <summary>
    /// All three charts assign this one field, so it holds whichever capture ran last.
    /// </summary>
    MyChart? MyChart;
    List<string> statusColors = new();

    private ChartType selectedTab;
    /// <summary>
    /// The parameter hides the field of the same name, so the assignment has to go through this.
    /// </summary>
    private void ChangeTab(ChartType selectedTab)
    {
        this.selectedTab = selectedTab;

        // The null-conditional call skips drawing before the first render has captured any chart.
        MyChart?.DrawChart(selectedTab);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals from 0 to 38 and unique within this method. The
        // renderer diffs by them, so they must stay constant and must not be computed or reused.
        builder.OpenComponent<MyRow>(0);
        builder.AddAttribute(1, "Style", "height:70% !important; justify-content:center;");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(rowBuilder =>
        {
            rowBuilder.OpenComponent<MyColumn>(3);
            rowBuilder.AddAttribute(4, "Style", "height:70% !important; width:30% !important;");
            rowBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(columnBuilder =>
            {
                columnBuilder.OpenComponent<MyLabel>(6);
                columnBuilder.AddAttribute(7, "Label", "Всего драйверов");
                columnBuilder.CloseComponent();
                columnBuilder.AddMarkupContent(8, "\r\n        ");
                columnBuilder.OpenComponent<MyChart>(9);
                columnBuilder.AddAttribute(10, "ChartData", totalData);
                columnBuilder.AddAttribute(11, "Style", "width:480px; height:240px");
                columnBuilder.AddAttribute(12, "ChartType", ChartType.Doughnut);
                // The value shows the total followed by the deleted count, so Total 120 with
                // Deleted 7 gives "120(7)". It reads the counter during render, so it reflects the
                // refreshed counts on the render after initialization.
                columnBuilder.AddAttribute(13, "Value", $"{ApiHelpers.DriverCounter.Total}({ApiHelpers.DriverCounter.Deleted})");
                columnBuilder.AddComponentReferenceCapture(14, chart => MyChart = (MyChart)chart);
                columnBuilder.CloseComponent();
            }));
            rowBuilder.CloseComponent();
            rowBuilder.AddMarkupContent(15, "\r\n    ");
            rowBuilder.OpenComponent<MyColumn>(16);
            rowBuilder.AddAttribute(17, "Style", "height:70% !important; width:30% !important;");
            rowBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(columnBuilder =>
            {
                columnBuilder.OpenComponent<MyLabel>(19);
                columnBuilder.AddAttribute(20, "Label", "Статус драйверов");
                columnBuilder.CloseComponent();
                columnBuilder.AddMarkupContent(21, "\r\n        ");
                columnBuilder.OpenComponent<MyChart>(22);
                columnBuilder.AddAttribute(23, "ChartData", statusDrivers);
                columnBuilder.AddAttribute(24, "Style", "width:480px; height:240px");
                columnBuilder.AddAttribute(25, "ChartType", ChartType.Pie);
                columnBuilder.AddComponentReferenceCapture(26, chart => MyChart = (MyChart)chart);
                columnBuilder.CloseComponent();
            }));
            rowBuilder.CloseComponent();
            rowBuilder.AddMarkupContent(27, "\r\n    ");
            rowBuilder.OpenComponent<MyColumn>(28);
            rowBuilder.AddAttribute(29, "Style", "height:70% !important; width:30% !important;");
            rowBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(columnBuilder =>
            {
                columnBuilder.OpenComponent<MyLabel>(31);
                columnBuilder.AddAttribute(32, "Label", "Тип драйверов");
                columnBuilder.CloseComponent();
                columnBuilder.AddMarkupContent(33, "\r\n        ");
                columnBuilder.OpenComponent<MyChart>(34);
                columnBuilder.AddAttribute(35, "ChartData", typeDrivers);
                columnBuilder.AddAttribute(36, "Style", "width:480px; height:240px");
                columnBuilder.AddAttribute(37, "ChartType", ChartType.Pie);
                columnBuilder.AddComponentReferenceCapture(38, chart => MyChart = (MyChart)chart);
                columnBuilder.CloseComponent();
            }));
            rowBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Because the counter is shared rather than held by this page, counts loaded earlier are
    /// reused. A real count of zero active drivers triggers a refresh on every visit.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (ApiHelpers.DriverCounter.Active == 0)
            await driversService.UpdateDriverCounts();

        // XData and YData are parallel lists: position i of the labels names position i of the
        // values. For example, New = 4 yields the label "Новые (4)" paired with the value 4, so
        // reordering one list means reordering the other.
        totalData = new()
        {
            XData = new()
            {
                $"Новые ({ApiHelpers.DriverCounter.New})",
                $"Активные ({ApiHelpers.DriverCounter.Active})",
                $"Не активные ({ApiHelpers.DriverCounter.InActive})",
                $"Удаленные ({ApiHelpers.DriverCounter.Deleted})",
                $"Истекающие ({ApiHelpers.DriverCounter.Expiring})"
            },
            YData = new()
            {
                ApiHelpers.DriverCounter.New,
                ApiHelpers.DriverCounter.Active,
                ApiHelpers.DriverCounter.InActive,
                ApiHelpers.DriverCounter.Deleted,
                ApiHelpers.DriverCounter.Expiring
            }
        };

        // The three colors match the three bands by position: green for up to 50%, brown for
        // 50–85%, red for above 85%.
        statusDrivers = new()
        {
            XData = new()
            {
                $"До 50% ({ApiHelpers.DriverCounter.Allgood})",
                $"Более 50% До 85%({ApiHelpers.DriverCounter.ExpiringYellow})",
                $"Более 85% ({ApiHelpers.DriverCounter.ExpiringRed})"
            },
            YData = new()
            {
                ApiHelpers.DriverCounter.Allgood,
                ApiHelpers.DriverCounter.ExpiringYellow,
                ApiHelpers.DriverCounter.ExpiringRed
            },
            Colors = new[]
            {
                "var(--light-green)",
                "var(--light-brown)",
                "var(--light-red)"
            }
        };

        // Labels and values are both built from the same DriverTypes collection, so they stay
        // aligned only while enumerating its pairs and its Values gives the same order. A null
        // collection gives two empty lists.
        typeDrivers = new()
        {
            XData = ApiHelpers.DriverCounter.DriverTypes?.Select(kv => $"{kv.Key} ({kv.Value})").ToList() ?? new(),
            YData = ApiHelpers.DriverCounter.DriverTypes?.Values.ToList() ?? new()
        };
    }
}
