/*
 * Renders a clickable checkbox whose container toggles the bound Value on each click and reports
 * the new state through ValueChanged, the usual Blazor two-way binding pair. Under the container
 * sit a native checkbox input, an optional label and a tick mark. The tick mark is what visibly
 * shows the state: it is displayed only while Value is true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components
{
    public class MyCheckBox : ComponentBase
    {

        [Parameter]
        public string MainWrapperStyle { get; set; }

        [Parameter]
        public object Label { get; set; }

        [Parameter]
        public bool Value { get; set; }

        [Parameter]
        public string TickStyle { get; set; }

        [Parameter]
        public EventCallback<bool> ValueChanged { get; set; }

        /// <summary>
        /// Each instance gets its own id, 32 hex digits in the "N" format, so a label's "for"
        /// attribute points at this instance's input and not at another checkbox on the page.
        /// </summary>
        private readonly string id = "myCheckbox" + Guid.NewGuid().ToString("N");

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "checkbox-container");
            // The whole container carries the toggle, so a click on the tick, the label or the
            // padding flips Value.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToogleCheckBox));
            builder.AddAttribute(3, "style", MainWrapperStyle);
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "checkbox");
            builder.AddAttribute(6, "class", "checkbox-input");
            builder.AddAttribute(7, "id", id);
            builder.AddAttribute(8, "checked", Value);
            builder.AddAttribute(9, "value", BindConverter.FormatValue(Value, culture: null));
            // This binder writes the input's checked state straight into Value and does not raise
            // ValueChanged; only the container click notifies the parent.
            builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, (bool newValue) => Value = newValue, Value, culture: null));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            if (Label != null)
            {
                builder.OpenElement(11, "label");
                builder.AddAttribute(12, "for", id);
                builder.AddAttribute(13, "class", "checkbox-label");
                builder.AddAttribute(14, "style", "cursor:pointer;");
                // The container toggles on the label's click; the label does not click the input too.
                builder.AddEventPreventDefaultAttribute(20, "onclick", true);
                builder.AddContent(15, Label);
                builder.CloseElement();
            }
            builder.OpenElement(16, "span");
            builder.AddAttribute(17, "class", "tick-icon");
            // Visibility comes first and TickStyle is appended. For example, Value true and
            // TickStyle "color:red;" give "display:flex; color:red;".
            builder.AddAttribute(18, "style", (Value ? "display:flex;" : "display:none;") + " " + TickStyle);
            builder.AddMarkupContent(19, "✓");
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task OnValueChanged(bool newValue)
        {
            Value = newValue;
            await ValueChanged.InvokeAsync(newValue);
        }

        /// <summary>
        /// Flips Value before raising ValueChanged, so the parent receives the new state: false
        /// becomes true, and true is passed on.
        /// </summary>
        private void ToogleCheckBox()
        {
            Value = !Value;
            ValueChanged.InvokeAsync(Value);
        }

    }
}
