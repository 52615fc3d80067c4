/*
 * Renders a fixed navigation bar. It adds one NavLink per entry of the static Links table, in
 * table order, each with the nav-link class and the entry's label as its content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace FiscalDrive.Shared.Layouts
{
    public class TopNavBar : ComponentBase
    {
        /// <summary>
        /// The hrefs have no leading slash, so they resolve against the app's base href. NavLink
        /// adds its active class when the current address matches the href.
        /// </summary>
        private static readonly (string Href, string Label)[] Links =
        {
            ("drivers", "Драйверы"),
            ("companies", "Компании"),
            ("brands", "Бренды"),
            ("dashboard", "Дашборд")
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "nav");
            builder.AddAttribute(1, "class", "nav-links");
            foreach (var link in Links)
            {
                builder.OpenComponent<NavLink>(2);
                builder.AddAttribute(3, "href", link.Href);
                builder.AddAttribute(4, "class", "nav-link");
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(b => b.AddContent(6, link.Label)));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
    }
}
