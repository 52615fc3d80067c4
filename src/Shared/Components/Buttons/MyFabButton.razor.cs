/*
 * Renders a clickable div containing an image whose source is Icon. On click, it passes
 * CallBackData to the OnClick callback so a parent sharing one handler can tell which button
 * fired.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components.Buttons
{
    public class MyFabButton:ComponentBase
    {
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public EventCallback<object> OnClick { get; set; }
        [Parameter]
        public string Icon { get; set; }
        [Parameter]
        public object CallBackData { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-fab-button");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, MyOnClick));
            builder.AddAttribute(3, "b-purn8n3r1c");

            builder.OpenElement(4, "img");
            builder.AddAttribute(5, "src", Icon);
            builder.AddAttribute(6, "b-purn8n3r1c");
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The mouse event is discarded, and OnClick receives whatever object the parent bound to
        /// CallBackData, which may be null.
        /// </summary>
        private void MyOnClick()
        {
            OnClick.InvokeAsync(CallBackData);
        }
    }
    
}
