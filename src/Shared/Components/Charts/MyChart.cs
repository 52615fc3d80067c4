/*
 * Draws a pie or doughnut chart as SVG paths inside a unit circle, with a legend list beside it.
 * Each positive count becomes a slice sized by its share of the total, and the slices follow one
 * another clockwise from the top. The type comes from the parameter each time the parent sets
 * parameters, and DrawChart can switch it until then.
 */
using System.Globalization;
using FiscalDrive.Models.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Components.Charts
{
    public class MyChartData
    {
        public List<string> XData { get; set; } = new List<string>();
        public List<int> YData { get; set; } = new List<int>();
        /// <summary>
        /// Optional; slices and legend entries take colours by index, cycling when there are fewer
        /// colours than values.
        /// </summary>
        public string[] Colors { get; set; }
    }

    // A pie or doughnut drawn as SVG: one slice a value, its label in the legend beside it.
    public class MyChart : ComponentBase
    {
        private static readonly string[] DefaultColors = { "var(--blue)", "var(--light-green)", "var(--gray)", "var(--light-red)", "var(--light-brown)" };

        [Parameter]
        public MyChartData ChartData { get; set; }
        [Parameter]
        public ChartType ChartType { get; set; }
        [Parameter]
        public string Value { get; set; }
        [Parameter]
        public string Style { get; set; }

        private ChartType drawnType;

        protected override void OnParametersSet()
        {
            drawnType = ChartType;
        }

        public void DrawChart(ChartType type)
        {
            drawnType = type;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var values = ChartData?.YData ?? new List<int>();
            var colors = ChartData?.Colors ?? DefaultColors;
            double total = values.Sum();

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-chart");
            builder.AddAttribute(2, "style", Style);
            builder.OpenElement(3, "svg");
            // A view box from -1 to 1 on both axes puts the unit circle's centre at the origin,
            // matching the coordinates Slice produces.
            builder.AddAttribute(4, "viewBox", "-1 -1 2 2");
            double start = 0;
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] <= 0)
                    continue;
                // Values 1 and 3 give a total of 4, so the slices run from 0 to 0.25 and from 0.25
                // to 1.
                double end = start + values[i] / total;
                builder.OpenElement(5, "path");
                builder.AddAttribute(6, "d", Slice(start, end));
                builder.AddAttribute(7, "style", $"fill:{colors[i % colors.Length]}");
                builder.OpenElement(8, "title");
                builder.AddContent(9, values[i]);
                builder.CloseElement();
                builder.CloseElement();
                start = end;
            }
            if (drawnType == ChartType.Doughnut)
            {
                // A white disc of radius 0.6 over the slices leaves a ring.
                builder.OpenElement(10, "circle");
                builder.AddAttribute(11, "r", "0.6");
                builder.AddAttribute(12, "style", "fill:white");
                builder.CloseElement();
                builder.OpenElement(13, "text");
                builder.AddAttribute(14, "class", "my-chart-value");
                builder.AddAttribute(15, "text-anchor", "middle");
                builder.AddAttribute(16, "dominant-baseline", "middle");
                builder.AddContent(17, Value);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(18, "ul");
            builder.AddAttribute(19, "class", "my-chart-legend");
            // The legend follows XData, so label i shares colour i with slice i only when the two
            // lists line up.
            for (int i = 0; i < (ChartData?.XData?.Count ?? 0); i++)
            {
                builder.OpenElement(20, "li");
                builder.OpenElement(21, "i");
                builder.AddAttribute(22, "style", $"background:{colors[i % colors.Length]}");
                builder.CloseElement();
                builder.AddContent(23, ChartData.XData[i]);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // The path of the slice between two shares of the circle, from the top, clockwise.
        private static string Slice(double from, double to)
        {
            // A full share can't be drawn as one arc, because its start and end would coincide, so
            // it is drawn as two half-circle arcs.
            if (to - from >= 1)
                return "M 0 -1 A 1 1 0 1 1 0 1 A 1 1 0 1 1 0 -1 Z";
            // Share s lies at angle 2πs clockwise from the top: 0.25 gives (1, 0), the right edge,
            // and 0.5 gives (0, 1), the bottom, since SVG's y grows downward. The invariant
            // culture keeps the decimal point a dot.
            string Point(double share) => string.Format(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####}", Math.Sin(2 * Math.PI * share), -Math.Cos(2 * Math.PI * share));
            // The large-arc flag is set past half a circle: a 0.6 share draws the long way round,
            // and 0.4 the short way.
            return $"M 0 0 L {Point(from)} A 1 1 0 {(to - from > 0.5 ? 1 : 0)} 1 {Point(to)} Z";
        }
    }
}
