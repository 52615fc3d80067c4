/*
 * Provides two small display components. MyLabel wraps its text in a span with the my-label class.
 * MyLoader draws a sized box holding one circle, and renders nothing at all while Loading is
 * false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Components
{
    public class MyLabel : ComponentBase
    {
        [Parameter]
        public string Label { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "my-label");
            builder.AddContent(2, Label);
            builder.CloseElement();
        }
    }

    public class MyLoader : ComponentBase
    {
        [Parameter]
        public string WrapperStyle { get; set; }
        [Parameter]
        public string LoaderHW { get; set; } = "40px";
        [Parameter]
        public string CircleHW { get; set; } = "0.8rem";
        [Parameter]
        public bool Loading { get; set; }
        [Parameter]
        public string CircleColor { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any element is opened leaves the render tree empty, so a hidden
            // loader adds no markup to the layout.
            if (!Loading)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-loader-wrapper");
            builder.AddAttribute(2, "style", WrapperStyle);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "my-loader");
            builder.AddAttribute(5, "style", $"width:{LoaderHW}; height:{LoaderHW};");
            builder.OpenElement(6, "span");
            // The sizes are raw CSS lengths inserted into the style as given. A null CircleColor
            // falls back to the --blue custom property.
            builder.AddAttribute(7, "style", $"width:{CircleHW}; height:{CircleHW}; background:{CircleColor ?? "var(--blue)"};");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
