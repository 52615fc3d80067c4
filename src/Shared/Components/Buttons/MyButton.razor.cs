/*
 * Renders a styled HTML button with a MyLoader component and a centered label in a flex row,
 * taking its color class from Type. Loading has three states. Null reserves no extra space, false
 * puts a 23px spacer before the loader, and true disables the button. Both non-null states add
 * 23px of right padding to the label.
 */
using FiscalDrive.Models.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components.Buttons
{
    public class MyButton : ComponentBase
    {
        [Parameter]
        public ButtonType Type { get; set; }
        [Parameter]
        public EventCallback OnClick { get; set; }
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string HtmlType { get; set; }= "button";
        [Parameter]
        public bool? Loading { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public string Style { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals tied to each call site so the renderer can match
        /// nodes across renders. Keep them unique and unchanged when adding steps.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            bool isWhite = Type == ButtonType.White;

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", HtmlType);
            builder.AddAttribute(2, "class", GetCssClass());
            builder.AddAttribute(3, "style", string.IsNullOrEmpty(Style) ? "" : Style);
            // The native mouse event is dropped, and OnClick is invoked with no arguments.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick.InvokeAsync()));
            // Loading == true treats null like false, so among Loading's states only an explicit
            // true disables the button.
            builder.AddAttribute(5, "disabled", Disabled || Loading == true);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "display:flex; width:100%; gap:5px; margin-right:5px;");
            if (Loading == false)
            {
                builder.AddMarkupContent(8, "<div style=\"width:23px; display:block;\"></div>");
            }

            // The white variant gets a larger loader and circle and no circle color, while the
            // other types get a white circle nudged down by 2px.
            builder.OpenComponent<MyLoader>(9);
            builder.AddAttribute(10, "WrapperStyle", isWhite ? "" : "margin-top:2px");
            builder.AddAttribute(11, "LoaderHW", isWhite ? "23px" : "20px");
            builder.AddAttribute(12, "CircleHW", isWhite ? "0.7rem" : "0.5rem");
            builder.AddAttribute(13, "Loading", Loading.GetValueOrDefault());
            builder.AddAttribute(14, "CircleColor", isWhite ? null : "white");
            builder.CloseComponent();

            builder.AddMarkupContent(15, "\r\n        ");

            builder.OpenElement(16, "span");
            // When Loading is false, this 23px right padding matches the 23px spacer on the left.
            builder.AddAttribute(17, "style", "flex:1; display:flex; justify-content:center; align-items:center; font-weight:500;" + (Loading.HasValue ? "padding-right:23px;" : "") + " ");
            builder.AddContent(18, Label);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Default or unrecognized Type values fall back to button-blue.
        /// </summary>
        private string GetCssClass()
        {
            if (Type == default(ButtonType))
                return "button-blue";
            if (Type == ButtonType.Red)
                return "button-red";
            if (Type == ButtonType.White)
                return "button-white";
            return "button-blue";
        }
    }
}
