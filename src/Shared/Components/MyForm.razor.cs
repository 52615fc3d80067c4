/*
 * Renders a bare form element whose only child is the markup supplied through the Contnet
 * parameter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Components
{
    public class MyForm : ComponentBase
    {
        [Parameter]
        public RenderFragment Contnet { get; set; }
        [Parameter]
        public object Context { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "form");
            // When Contnet is null nothing is added, so an empty form renders.
            builder.AddContent(1, Contnet);
            builder.CloseElement();
        }
    }
}
