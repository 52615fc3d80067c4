/*
 * Provides the pieces of a tab strip. MyTab is a styled container that renders whatever Content it
 * receives. MyTabItem shows a label, an optional note and active or disabled classes. Items hold
 * no selection state: the parent decides which one is Active and reacts through OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components.MyTab
{
    public class MyTab : ComponentBase
    {
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public RenderFragment Content { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-tab");
            builder.AddAttribute(2, "style", Style);
            builder.AddContent(3, Content);
            builder.CloseElement();
        }
    }

    public class MyTabItem : ComponentBase
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string Note { get; set; }
        [Parameter]
        public bool Active { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public EventCallback OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"my-tab-item{(Active ? " active" : "")}{(Disabled ? " disabled" : "")}");
            // The handler stays attached even when the item is disabled. It checks Disabled itself
            // at click time, so a disabled item raises no OnClick.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
            {
                if (!Disabled)
                    await OnClick.InvokeAsync();
            }));
            builder.AddContent(3, Label);
            // The note span is left out when the note is null or empty.
            if (!string.IsNullOrEmpty(Note))
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", "my-tab-note");
                builder.AddContent(6, Note);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
