/*
 * Renders one fixed markup block, a div with class my-empty holding a static not-found message,
 * and takes no parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace FiscalDrive.Shared.Components
{
    public class MyEmpty : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"my-empty\">\r\n    К сожалению, данные не найдены!!!\r\n</div>");
        }
    }
}
