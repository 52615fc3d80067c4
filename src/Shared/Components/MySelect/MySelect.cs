/*
 * Renders a labelled native select whose choices come from SelectOptions. A change passes the
 * chosen option's value string to SelectedOptionChanged. The shown selection is rebuilt on every
 * render from SelectedValue, so it follows the parent rather than the browser.
 */
using FiscalDrive.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Components.MySelect
{
    public class MySelect : ComponentBase
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string DefaultString { get; set; }
        [Parameter]
        public List<SelectOptions> SelectOptions { get; set; } = new List<SelectOptions>();
        [Parameter]
        public string SelectedValue { get; set; }
        [Parameter]
        public EventCallback<string> SelectedOptionChanged { get; set; }
        [Parameter]
        public string Style { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-input-wrapper");
            builder.AddAttribute(2, "style", Style);
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "input-label");
            builder.AddContent(5, Label);
            builder.CloseElement();
            builder.OpenElement(6, "select");
            builder.AddAttribute(7, "class", "my-select");
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SelectedOptionChanged.InvokeAsync(e.Value?.ToString())));
            // The first option has an empty value and is disabled; it serves as the no-choice
            // entry. It is shown as selected while SelectedValue is null or empty, and it cannot
            // be picked again once another option is chosen.
            builder.OpenElement(9, "option");
            builder.AddAttribute(10, "value", "");
            builder.AddAttribute(11, "disabled", true);
            builder.AddAttribute(12, "selected", string.IsNullOrEmpty(SelectedValue));
            builder.AddContent(13, DefaultString);
            builder.CloseElement();
            // A null list renders only the first option instead of throwing.
            foreach (var option in SelectOptions ?? new List<SelectOptions>())
            {
                builder.OpenElement(14, "option");
                builder.AddAttribute(15, "value", option.Key?.ToString());
                // Keys are compared as strings, so SelectedValue must equal Key.ToString()
                // exactly. For example, key 5 matches "5".
                builder.AddAttribute(16, "selected", option.Key?.ToString() == SelectedValue);
                builder.AddContent(17, option.Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
