/*
 * Keeps three pieces of state: the text in the box, the last Value received from the parent, and
 * whether the option list is open. Focus or a click opens the list and blur closes it. Typing
 * updates the text and asks the parent for options; choosing or clearing writes the text locally
 * and reports a key. A parent Value overwrites the text only when it changes, so re-renders that
 * the parent triggers keep what the user typed.
 */
using FiscalDrive.Helpers;
using FiscalDrive.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.MyInputSelect
{
    // A type-ahead select: the typed text goes to OnInputt, which refreshes SelectOptions; a chosen
    // option shows its Value and hands its Key, as a string, to SelectedOptionChanged.
    public class MyInputSelect : ComponentBase
    {
        [Parameter]
        public string Label { get; set; }
        [Parameter]
        public string LabelStyle { get; set; }
        [Parameter]
        public string Placeholder { get; set; }
        [Parameter]
        public string Value { get; set; }
        [Parameter]
        public List<SelectOptions> SelectOptions { get; set; } = new List<SelectOptions>();
        [Parameter]
        public EventCallback<string> OnInputt { get; set; }
        [Parameter]
        public EventCallback<string> SelectedOptionChanged { get; set; }
        [Parameter]
        public bool Clearable { get; set; }
        [Parameter]
        public bool Loading { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public bool isError { get; set; }
        [Parameter]
        public bool FloatingDrop { get; set; }
        [Parameter]
        public string DropHeight { get; set; } = "300px";
        [Parameter]
        public string DropStyle { get; set; }
        [Parameter]
        public bool ParentNotRelative { get; set; }
        [Parameter]
        public bool Eleveation { get; set; }
        [Parameter]
        public string IconWrapperStyle { get; set; }
        [Parameter]
        public string WrapperStyle { get; set; }
        [Parameter]
        public RenderFragment FooterData { get; set; }

        /// <summary>
        /// The text shown in the input. It starts from Value and then follows typing, choices and
        /// clears.
        /// </summary>
        private string text = "";
        /// <summary>
        /// The last Value seen from the parent. OnParametersSet compares against it to tell a new
        /// Value from a repeat of the old one.
        /// </summary>
        private string shownValue;
        /// <summary>
        /// Whether the option list is rendered. Focus, click and typing set it; blur and a choice
        /// clear it.
        /// </summary>
        private bool open;

        protected override void OnParametersSet()
        {
            // Example: Value "Alma" sets the text to "Alma". If the user then types "Al" and the
            // parent re-renders with Value still "Alma", the text stays "Al". A null Value on the
            // first render leaves the text empty.
            if (Value != shownValue)
            {
                shownValue = Value;
                text = Value ?? "";
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-input-select");
            // The wrapper is position:relative unless ParentNotRelative is set. That lets a
            // FloatingDrop list anchor either to this wrapper or to an outer positioned element.
            builder.AddAttribute(2, "style", (ParentNotRelative ? "" : "position:relative; ") + WrapperStyle);
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "input-label");
            builder.AddAttribute(5, "style", LabelStyle);
            builder.AddContent(6, Label);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", $"my-input{(Eleveation ? " elevation" : "")}{(isError ? " error" : "")}{(Disabled ? " disabled" : "")}");
            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "value", text);
            builder.AddAttribute(11, "placeholder", Placeholder);
            builder.AddAttribute(12, "disabled", Disabled);
            builder.AddAttribute(13, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, () => open = true));
            // A click reopens the list as well. After a choice the input keeps its focus, so
            // onfocus alone would not fire again.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = true));
            builder.AddAttribute(15, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, () => open = false));
            builder.AddAttribute(16, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.CloseElement();
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "select-icons");
            builder.AddAttribute(19, "style", IconWrapperStyle);
            builder.OpenComponent<MyLoader>(20);
            builder.AddAttribute(21, "Loading", Loading);
            builder.AddAttribute(22, "LoaderHW", "18px");
            builder.AddAttribute(23, "CircleHW", "0.4rem");
            builder.CloseComponent();
            // The clear cross appears only when Clearable is set, there is text to clear and the
            // field is enabled.
            if (Clearable && !string.IsNullOrEmpty(text) && !Disabled)
            {
                builder.OpenElement(24, "span");
                builder.AddAttribute(25, "class", "select-clear");
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
                builder.AddContent(27, "✕");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            if (open && !Disabled)
            {
                // A press inside the list keeps the focus in the input, so the list stays open for it.
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "my-input-select-drop");
                // FloatingDrop positions the list absolutely above the following content.
                // max-height, 300px by default, caps its height, and DropStyle is appended last so
                // it can override both.
                builder.AddAttribute(30, "style", $"{(FloatingDrop ? "position:absolute; z-index:10;" : "")} max-height:{DropHeight}; {DropStyle}");
                builder.AddEventPreventDefaultAttribute(32, "onmousedown", true);
                foreach (var option in SelectOptions ?? new List<SelectOptions>())
                {
                    builder.OpenElement(33, "div");
                    // An option is marked selected when its displayed Value equals the current
                    // text, so typing an option's exact label highlights it as well.
                    builder.AddAttribute(34, "class", option.Value?.ToString() == text ? "select-option selected" : "select-option");
                    builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Choose(option)));
                    builder.AddContent(36, option.Value);
                    builder.CloseElement();
                }
                // The empty marker appears only for a null or empty list; FooterData is still
                // rendered after it.
                if (SelectOptions == null || SelectOptions.Count == 0)
                {
                    builder.OpenComponent<MyEmpty>(37);
                    builder.CloseComponent();
                }
                builder.AddContent(38, FooterData);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task OnInput(ChangeEventArgs e)
        {
            // open is set again so that typing reopens a list that an earlier choice closed while
            // focus stayed in the input.
            text = e.Value?.ToString() ?? "";
            open = true;
            // The parent receives the full text on every keystroke; nothing here delays or batches
            // the calls.
            await OnInputt.InvokeAsync(text);
        }

        private async Task Choose(SelectOptions option)
        {
            // The box shows the option's label while the parent receives its key, so the text and
            // Value can differ. shownValue is not touched, so a later change of Value still
            // overwrites the text.
            text = option.Value?.ToString() ?? "";
            open = false;
            await SelectedOptionChanged.InvokeAsync(option.Key?.ToString());
        }

        private async Task Clear()
        {
            text = "";
            // SelectedOptionChanged receives an empty string, not null. OnInputt then receives an
            // empty string too, so the parent can drop its selection and refresh the options for
            // empty text.
            await SelectedOptionChanged.InvokeAsync("");
            await OnInputt.InvokeAsync("");
        }
    }
}
