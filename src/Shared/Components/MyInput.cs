/*
 * Renders two hand-built input fields: a text-style input with an optional label, prefix and
 * suffix images, error text and click, Enter and change callbacks, and a date input. Neither field
 * keeps the typed value itself. Each change is handed up through ValueChanged, and the field
 * renders whatever Value the parent passes back. Enter presses are routed to OnEnter in both.
 */
using FiscalDrive.Models.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components
{
    public class MyInput : ComponentBase
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string Value { get; set; }
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }
        [Parameter]
        public string PlaceHolder { get; set; }
        [Parameter]
        public HtmlType HtmlType { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public bool isError { get; set; }
        [Parameter]
        public string ErrorText { get; set; }
        [Parameter]
        public bool Elevation { get; set; }
        [Parameter]
        public string MainWrapperClass { get; set; }
        [Parameter]
        public string MainWrapperStyle { get; set; }
        [Parameter]
        public string Prefix { get; set; }
        [Parameter]
        public string Suffix { get; set; }
        [Parameter]
        public string SuffixClass { get; set; }
        [Parameter]
        public EventCallback OnSuffixClick { get; set; }
        [Parameter]
        public EventCallback OnEnter { get; set; }
        // A click anywhere on the field, a disabled one too (its input lets the click through).
        [Parameter]
        public EventCallback OnContentClicked { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"my-input-wrapper {MainWrapperClass}");
            builder.AddAttribute(2, "style", MainWrapperStyle);
            // The wrapper gets an onclick only when a handler is bound. A click on the suffix
            // image bubbles up to this wrapper, so it raises both OnSuffixClick and
            // OnContentClicked.
            if (OnContentClicked.HasDelegate)
            {
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnContentClicked.InvokeAsync()));
            }
            if (!string.IsNullOrEmpty(Label))
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", "input-label");
                builder.AddContent(6, Label);
                builder.CloseElement();
            }

            builder.OpenElement(7, "div");
            // Each modifier class is appended with its own leading space. For example, Elevation
            // and isError true with Disabled false give "my-input elevation error".
            builder.AddAttribute(8, "class", $"my-input{(Elevation ? " elevation" : "")}{(isError ? " error" : "")}{(Disabled ? " disabled" : "")}");
            if (!string.IsNullOrEmpty(Prefix))
            {
                builder.OpenElement(9, "img");
                builder.AddAttribute(10, "class", "input-prefix");
                builder.AddAttribute(11, "src", Prefix);
                builder.CloseElement();
            }
            builder.OpenElement(12, "input");
            // The type attribute is the HtmlType member's name lowercased, so a member named
            // Password would render type "password".
            builder.AddAttribute(13, "type", HtmlType.ToString().ToLowerInvariant());
            builder.AddAttribute(14, "value", Value);
            builder.AddAttribute(15, "placeholder", PlaceHolder);
            // Blazor leaves a false boolean attribute out of the markup, so the input is disabled
            // only while Disabled is true.
            builder.AddAttribute(16, "disabled", Disabled);
            // Fires on every keystroke, not on blur. A null event value is passed on as null
            // rather than as an empty string.
            builder.AddAttribute(17, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ValueChanged.InvokeAsync(e.Value?.ToString())));
            builder.AddAttribute(18, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
            builder.CloseElement();
            if (!string.IsNullOrEmpty(Suffix))
            {
                builder.OpenElement(19, "img");
                builder.AddAttribute(20, "class", SuffixClass);
                builder.AddAttribute(21, "src", Suffix);
                builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSuffixClick.InvokeAsync()));
                builder.CloseElement();
            }
            builder.CloseElement();

            // The message needs both flags: isError alone only adds the error class, and ErrorText
            // alone shows nothing.
            if (isError && !string.IsNullOrEmpty(ErrorText))
            {
                builder.OpenElement(23, "span");
                builder.AddAttribute(24, "class", "input-error");
                builder.AddContent(25, ErrorText);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Only the Enter key reaches OnEnter; other keys are ignored here, and typed text still
        /// reaches ValueChanged through oninput.
        /// </summary>
        private async Task OnKeyDown(KeyboardEventArgs e)
        {
            if (e.Key == "Enter")
                await OnEnter.InvokeAsync();
        }
    }

    /// <summary>
    /// Date-only counterpart of MyInput. PlaceHolder is shown as a leading span with the
    /// input-prefix class, not as a placeholder attribute. Value is a non-nullable DateTime, so an
    /// unset parameter renders as 0001-01-01.
    /// </summary>
    public class MyInputDateTime : ComponentBase
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string LabelStyle { get; set; }
        [Parameter]
        public string PlaceHolder { get; set; }
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public bool Elevation { get; set; }
        [Parameter]
        public DateTime Value { get; set; }
        [Parameter]
        public EventCallback<DateTime> ValueChanged { get; set; }
        [Parameter]
        public EventCallback OnEnter { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-input-wrapper");
            if (!string.IsNullOrEmpty(Label))
            {
                builder.OpenElement(2, "span");
                builder.AddAttribute(3, "class", "input-label");
                builder.AddAttribute(4, "style", LabelStyle);
                builder.AddContent(5, Label);
                builder.CloseElement();
            }
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", $"my-input{(Elevation ? " elevation" : "")}");
            builder.AddAttribute(8, "style", Style);
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "input-prefix");
            builder.AddContent(11, PlaceHolder);
            builder.CloseElement();
            builder.OpenElement(12, "input");
            builder.AddAttribute(13, "type", "date");
            // yyyy-MM-dd is the form an HTML date input requires in its value attribute; any other
            // layout would leave the field blank.
            builder.AddAttribute(14, "value", Value.ToString("yyyy-MM-dd"));
            builder.AddAttribute(15, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.AddAttribute(16, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, async e =>
            {
                if (e.Key == "Enter")
                    await OnEnter.InvokeAsync();
            }));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Parsing uses the current culture. A value that TryParse rejects, such as the empty
        /// string a cleared date field sends, raises nothing, so the parent keeps its last date.
        /// </summary>
        private async Task OnInput(ChangeEventArgs e)
        {
            if (DateTime.TryParse(e.Value?.ToString(), out var date))
                await ValueChanged.InvokeAsync(date);
        }
    }
}
