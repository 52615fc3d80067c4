/*
 * Builds the shell of a data table. The parent supplies header cells and body rows as render
 * fragments, and MyTable adds a loader, an empty marker, a total and a MyPagination footer. Page
 * clicks go straight from MyPagination to the parent through OnPageChange. The parent must then
 * reload and pass back CurrentPage, PageCount, Total and Loading, because the table stores none of
 * them. MyTableHeader, MyTableRow and MyTableData render single th, tr and td elements for use
 * inside those fragments.
 */
using FiscalDrive.DTO.CommonModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace FiscalDrive.Shared.Components.Table
{
    public class MyTable : ComponentBase
    {
        [Parameter]
        public bool Loading { get; set; }
        [Parameter]
        public bool Scrollable { get; set; }
        [Parameter]
        public int Total { get; set; }
        [Parameter]
        public int CurrentPage { get; set; }
        [Parameter]
        public int PageCount { get; set; }
        [Parameter]
        public int PageSize { get; set; }
        [Parameter]
        public bool isNoData { get; set; }
        [Parameter]
        public EventCallback<RequestPagination> OnPageChange { get; set; }
        [Parameter]
        public RenderFragment TableHeader { get; set; }
        [Parameter]
        public RenderFragment TableData { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Scrollable ? "my-table-wrapper scrollable" : "my-table-wrapper");
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "my-table");
            builder.OpenElement(4, "thead");
            builder.OpenElement(5, "tr");
            // TableHeader is placed inside a single header row, so it should supply cells only,
            // such as MyTableHeader items.
            builder.AddContent(6, TableHeader);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(7, "tbody");
            builder.AddContent(8, TableData);
            builder.CloseElement();
            builder.CloseElement();
            // The loader sits after the table inside the same wrapper and renders nothing unless
            // Loading is true.
            builder.OpenComponent<MyLoader>(9);
            builder.AddAttribute(10, "Loading", Loading);
            builder.AddAttribute(11, "WrapperStyle", "padding:20px;");
            builder.CloseComponent();
            // The empty marker is hidden while loading, so it never appears together with the
            // loader.
            if (isNoData && !Loading)
            {
                builder.OpenComponent<MyEmpty>(12);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "my-table-footer");
            builder.OpenElement(15, "span");
            // Total is the count the parent passes in, not the number of rows rendered on this
            // page.
            builder.AddContent(16, $"Всего: {Total}");
            builder.CloseElement();
            builder.OpenComponent<MyPagination>(17);
            // While Loading is true, every page button, including both arrows, is disabled.
            builder.AddAttribute(18, "Disabled", Loading);
            builder.AddAttribute(19, "Count", PageCount);
            builder.AddAttribute(20, "CurrentPage", CurrentPage);
            builder.AddAttribute(21, "PageSize", PageSize);
            // OnPageChange is handed to MyPagination unchanged, so the table itself never sees
            // page clicks.
            builder.AddAttribute(22, "OnChange", OnPageChange);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    public class MyTableHeader : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "th");
            builder.AddContent(1, Value);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// A table row whose double-click passes the row's own Value object to OnDoubleClick. This
    /// tells the parent which record was opened without needing a separate closure per row.
    /// </summary>
    public class MyTableRow : ComponentBase
    {
        [Parameter]
        public object Value { get; set; }
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public EventCallback<object> OnDoubleClick { get; set; }
        [Parameter]
        public RenderFragment RowContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "style", Style);
            builder.AddAttribute(2, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDoubleClick.InvokeAsync(Value)));
            builder.AddContent(3, RowContent);
            builder.CloseElement();
        }
    }

    public class MyTableData : ComponentBase
    {
        [Parameter]
        public object Value { get; set; }
        [Parameter]
        public string Style { get; set; }
        [Parameter]
        public RenderFragment MyCellData { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "style", Style);
            // A custom MyCellData fragment takes precedence, and Value is then ignored entirely.
            // Without the fragment, Value is rendered as plain content.
            if (MyCellData != null)
                builder.AddContent(2, MyCellData);
            else
                builder.AddContent(3, Value);
            builder.CloseElement();
        }
    }
}
