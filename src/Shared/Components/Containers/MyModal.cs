/*
 * Renders a modal dialog as an overlay holding a header, a body and a footer, and renders nothing
 * when it is not visible. The header shows the given fragment, or else the title as a label,
 * followed by a close mark. While loading, the body shows a loader in place of its content.
 * Closing only raises OnClose; the dialog stays until the parent sets Visible to false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components.Containers
{
    public class MyModal : ComponentBase
    {
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public bool Visible { get; set; }
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public string HeaderStyle { get; set; }
        [Parameter]
        public string BodyStyle { get; set; }
        [Parameter]
        public string FooterStyle { get; set; }
        [Parameter]
        public string CloseIconStyle { get; set; }
        [Parameter]
        public string LoaderStyle { get; set; }
        /// <summary>
        /// Width and height go into the inline style ahead of Style, so a width set in Style wins
        /// as the later declaration.
        /// </summary>
        [Parameter]
        public string Width { get; set; } = "50%";
        [Parameter]
        public string Height { get; set; } = "auto";
        [Parameter]
        public bool Loading { get; set; }
        [Parameter]
        public EventCallback OnClose { get; set; }
        [Parameter]
        public RenderFragment Header { get; set; }
        [Parameter]
        public RenderFragment Body { get; set; }
        [Parameter]
        public RenderFragment Footer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Rendering nothing removes the dialog and its child components from the page, so form
            // state inside Body is lost on close.
            if (!Visible)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-modal-overlay");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "my-modal");
            builder.AddAttribute(4, "style", $"width:{Width}; height:{Height}; {Style}");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "my-modal-header");
            builder.AddAttribute(7, "style", HeaderStyle);
            if (Header != null)
            {
                builder.AddContent(8, Header);
            }
            else
            {
                builder.OpenComponent<MyLabel>(9);
                builder.AddAttribute(10, "Label", Title);
                builder.CloseComponent();
            }
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "my-modal-close");
            builder.AddAttribute(13, "style", CloseIconStyle);
            // Created as an event callback on this component, so this modal re-renders after
            // OnClose runs.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClose.InvokeAsync()));
            builder.AddContent(15, "✕");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "my-modal-body");
            builder.AddAttribute(18, "style", BodyStyle);
            if (Loading)
            {
                // The loader replaces only the body; the header and footer stay, so footer buttons
                // remain clickable while loading.
                builder.OpenComponent<MyLoader>(19);
                builder.AddAttribute(20, "Loading", true);
                builder.AddAttribute(21, "WrapperStyle", LoaderStyle);
                builder.CloseComponent();
            }
            else
            {
                builder.AddContent(22, Body);
            }
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "my-modal-footer");
            builder.AddAttribute(25, "style", FooterStyle);
            // A null Footer adds nothing and leaves an empty footer div.
            builder.AddContent(26, Footer);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
