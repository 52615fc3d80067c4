/*
 * A div that wraps its child content with a layout class and an optional inline style; the column
 * reuses the row and changes only the class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Components.Containers
{
    public class MyRow : ComponentBase
    {
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Virtual, so a subclass changes the class without repeating the rendering.
        /// </summary>
        protected virtual string CssClass => "my-row";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", CssClass);
            builder.AddAttribute(2, "style", Style);
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }
    }

    public class MyColumn : MyRow
    {
        protected override string CssClass => "my-column";
    }
}
