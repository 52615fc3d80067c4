/*
 * Renders a row of page buttons: previous, up to seven numbered pages around CurrentPage, and
 * next. Each click builds a RequestPagination from that button's page and PageSize and passes it
 * to OnChange. The component keeps no state, so the highlighted page moves only when the parent
 * sets CurrentPage again.
 */
using FiscalDrive.DTO.CommonModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components
{
    // Pages 1..Count around the current one; a choice hands on the 1-based page in pageOffset.
    public class MyPagination : ComponentBase
    {
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public int Count { get; set; }
        [Parameter]
        public int CurrentPage { get; set; } = 1;
        [Parameter]
        public int PageSize { get; set; } = 10;
        [Parameter]
        public EventCallback<RequestPagination> OnChange { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The window starts three pages before the current one but is pulled back so it ends
            // at Count. For example, page 10 of 20 gives 7 to 13, page 19 of 20 gives 14 to 20,
            // and Count 3 gives 1 to 3. With Count 0 no numbered buttons appear.
            int first = Math.Max(1, Math.Min(CurrentPage - 3, Count - 6));
            int last = Math.Min(Count, first + 6);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "my-pagination");
            builder.AddAttribute(2, "style", Style);
            PageButton(builder, "‹", CurrentPage - 1, false);
            for (int page = first; page <= last; page++)
            {
                PageButton(builder, page.ToString(), page, page == CurrentPage);
            }
            PageButton(builder, "›", CurrentPage + 1, false);
            builder.CloseElement();
        }

        private void PageButton(RenderTreeBuilder builder, string text, int page, bool active)
        {
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "type", "button");
            builder.AddAttribute(5, "class", active ? "page active" : "page");
            // The arrows past either end point outside 1..Count and are disabled. For example,
            // previous on page 1 targets page 0. A disabled button fires no click, so OnChange
            // never receives an out-of-range page.
            builder.AddAttribute(6, "disabled", Disabled || page < 1 || page > Count);
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnChange.InvokeAsync(new RequestPagination { pageOffset = page, pageSize = PageSize })));
            builder.AddContent(8, text);
            builder.CloseElement();
        }
    }
}
