/*
 * Lists drivers on the site root and on /drivers, with a search box, date and company filters,
 * status tabs with counters, and optional driver-type tabs above a child `_DriversTable` that
 * loads the rows. The page builds its markup by hand in `BuildRenderTree` and holds the filter
 * state. It forwards every change to the table through the reference captured at render time, so
 * the table does the fetching. The table reports back through the `Loading` callback, which sets
 * `loadState` and locks the tabs and company selector during a load.
 */
using System;
using System.Threading.Tasks;
using FiscalDrive.Helpers;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Models.Enums;
using FiscalDrive.Services;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components;
using FiscalDrive.Shared.Components.Containers;
using FiscalDrive.Shared.Components.MyTab;
using FiscalDrive.Shared.Drivers;
using FiscalManager.DTO.CommonModals;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq;

namespace FiscalDrive.Pages;

[Route("/")]
[Route("/drivers")]
public class Drivers : ComponentHelper
{
    [Inject] DriversService drivers { get; set; }
    [Inject] NotificationService notify { get; set; }

    /// <summary>
    /// Starts empty and is replaced in `OnInitializedAsync`; while its list is null or empty, the
    /// driver-type tab strip is not rendered.
    /// </summary>
    private BaseListModel<DriverTypes> driverTypes = new();
    /// <summary>
    /// Holds a fresh instance so calls are never made on null. The reference capture in
    /// `BuildRenderTree` replaces it with the instance actually rendered.
    /// </summary>
    private _DriversTable DriversTable = new();

    /// <summary>
    /// An empty string means no type filter, which is the "Все" tab.
    /// </summary>
    private string selectedDriverType = "";
    private Tabs selectedTab = Tabs.New;

    private DateTime endDate = DateTime.Today;
    /// <summary>
    /// The default date range covers the last three months up to today, e.g. opened on 15 May it
    /// spans 15 February to 15 May.
    /// </summary>
    private DateTime startDate = DateTime.Today.AddMonths(-3);

    /// <summary>
    /// True while the table reports a load in progress; the tab items and company selector are
    /// rendered disabled while it is set.
    /// </summary>
    private bool loadState = false;

    /// <summary>
    /// The sequence numbers passed to the builder must stay constant for each source position so
    /// the renderer can diff trees between renders. They are unique across this method and the two
    /// fragment methods it embeds.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MyColumn>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(column =>
        {
            column.OpenComponent<MyRow>(2);
            column.AddAttribute(3, "Style", "justify-content: left; align-items: end;");
            column.AddAttribute(4, "ChildContent", (RenderFragment)RenderFilters);
            column.CloseComponent();

            column.OpenComponent<MyRow>(46);
            column.AddAttribute(47, "ChildContent", (RenderFragment)RenderTabs);
            column.CloseComponent();

            column.OpenElement(99, "div");
            column.OpenComponent<_DriversTable>(101);
            column.AddAttribute(102, "ActiveTab", selectedTab);
            column.AddAttribute(103, "driverType", selectedDriverType);
            // `EventCallback.Factory.Create` with `this` as receiver makes the page re-render
            // after `isLoadng` runs, so the disabled state takes effect without an explicit
            // `StateHasChanged`.
            column.AddAttribute(104, "Loading", EventCallback.Factory.Create<bool>(this, isLoadng));
            // Runs after each render, keeping `DriversTable` pointed at the live child component
            // that the filter handlers call into.
            column.AddComponentReferenceCapture(105, reference => DriversTable = (_DriversTable)reference);
            column.CloseComponent();
            column.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void RenderFilters(RenderTreeBuilder filters)
    {
        filters.OpenComponent<MyInput>(5);
        filters.AddAttribute(6, "MainWrapperClass", "search-input");
        filters.AddAttribute(7, "Prefix", "imgs/Search.svg");
        // Typing only updates `pagination.searchText` through `ValueChanged`; the table is asked
        // to search only when Enter fires `Search`.
        filters.AddAttribute(8, "OnEnter", EventCallback.Factory.Create(this, Search));
        filters.AddAttribute(9, "PlaceHolder", MyStrings.DriverSearchPlaceHolder);
        filters.AddAttribute(10, "Elevation", true);
        filters.AddAttribute(11, "Value", pagination.searchText);
        filters.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => pagination.searchText = value));
        filters.CloseComponent();

        // Date filters are hidden on the New tab and when no tab value is set. The Deleted tab
        // gets a single date with a different label, and the other tabs get a from/to pair.
        if (selectedTab != default(Tabs) && selectedTab != Tabs.New)
        {
            filters.OpenComponent<MyInputDateTime>(13);
            filters.AddAttribute(14, "OnEnter", EventCallback.Factory.Create(this, DateChanged));
            filters.AddAttribute(15, "Style", "padding:6px;");
            filters.AddAttribute(16, "LabelStyle", "color:var(--gray)");
            filters.AddAttribute(17, "Label", selectedTab != Tabs.Deleted ? "Зарегистрированы за период:" : "Дата:");
            filters.AddAttribute(18, "PlaceHolder", "С");
            filters.AddAttribute(19, "Elevation", true);
            filters.AddAttribute(20, "Value", startDate);
            filters.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => startDate = value));
            filters.CloseComponent();

            if (selectedTab != Tabs.Deleted)
            {
                filters.OpenComponent<MyInputDateTime>(22);
                filters.AddAttribute(23, "Style", "padding:6px;");
                filters.AddAttribute(24, "OnEnter", EventCallback.Factory.Create(this, DateChanged));
                filters.AddAttribute(25, "PlaceHolder", "По");
                filters.AddAttribute(26, "Elevation", true);
                filters.AddAttribute(27, "Value", endDate);
                filters.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => endDate = value));
                filters.CloseComponent();
            }
        }

        // Company filtering is offered on every tab except New; `ChangeTab` also clears
        // `CompanyName` when switching to New.
        if (selectedTab != Tabs.New)
        {
            filters.OpenComponent<MyRow>(29);
            filters.AddAttribute(30, "ChildContent", (RenderFragment)(companyRow =>
            {
                companyRow.OpenComponent<Shared.MyInputSelect.MyInputSelect>(31);
                companyRow.AddAttribute(32, "Label", "Компания");
                companyRow.AddAttribute(33, "Placeholder", "Выберите компанию");
                companyRow.AddAttribute(34, "SelectOptions", companyOptions);
                // Typing in the selector calls `GetCompanies` with the typed text to refill
                // `companyOptions`.
                companyRow.AddAttribute(35, "OnInputt", EventCallback.Factory.Create<string>(this, GetCompanies));
                companyRow.AddAttribute(36, "Eleveation", true);
                companyRow.AddAttribute(37, "Clearable", true);
                companyRow.AddAttribute(38, "FloatingDrop", true);
                companyRow.AddAttribute(39, "LabelStyle", "color:var(--gray)");
                companyRow.AddAttribute(40, "Value", CompanyName);
                companyRow.AddAttribute(41, "IconWrapperStyle", "margin:6px");
                companyRow.AddAttribute(42, "Disabled", loadState);
                companyRow.AddAttribute(43, "SelectedOptionChanged", EventCallback.Factory.Create<string>(this, ComponaySelectionChanged));
                companyRow.AddAttribute(44, "Loading", CompanyDataloading);
                companyRow.CloseComponent();
            }));
            filters.CloseComponent();
        }
    }

    private void RenderTabs(RenderTreeBuilder tabs)
    {
        tabs.OpenComponent<MyTab>(48);
        tabs.AddAttribute(49, "Style", "flex:0.7");
        tabs.AddAttribute(50, "Content", (RenderFragment)(statusTabs =>
        {
            statusTabs.OpenComponent<MyTabItem>(51);
            // Each status tab shows its count from `DriverCounter` as the note, read at render
            // time, so a new count appears on the page's next render.
            statusTabs.AddAttribute(52, "Note", Helpers.ApiHelpers.DriverCounter.New.ToString());
            statusTabs.AddAttribute(53, "Disabled", loadState);
            statusTabs.AddAttribute(54, "Active", selectedTab == Tabs.New);
            statusTabs.AddAttribute(55, "Label", "Новые");
            statusTabs.AddAttribute(56, "OnClick", EventCallback.Factory.Create(this, () => ChangeTab(Tabs.New)));
            statusTabs.CloseComponent();

            statusTabs.OpenComponent<MyTabItem>(58);
            statusTabs.AddAttribute(59, "Note", Helpers.ApiHelpers.DriverCounter.Active.ToString());
            statusTabs.AddAttribute(60, "Disabled", loadState);
            statusTabs.AddAttribute(61, "Active", selectedTab == Tabs.Active);
            statusTabs.AddAttribute(62, "Label", "Активные");
            statusTabs.AddAttribute(63, "OnClick", EventCallback.Factory.Create(this, () => ChangeTab(Tabs.Active)));
            statusTabs.CloseComponent();

            statusTabs.OpenComponent<MyTabItem>(65);
            statusTabs.AddAttribute(66, "Note", Helpers.ApiHelpers.DriverCounter.InActive.ToString());
            statusTabs.AddAttribute(67, "Disabled", loadState);
            statusTabs.AddAttribute(68, "Active", selectedTab == Tabs.InActive);
            statusTabs.AddAttribute(69, "Label", "Не активные");
            statusTabs.AddAttribute(70, "OnClick", EventCallback.Factory.Create(this, () => ChangeTab(Tabs.InActive)));
            statusTabs.CloseComponent();

            statusTabs.OpenComponent<MyTabItem>(72);
            statusTabs.AddAttribute(73, "Note", Helpers.ApiHelpers.DriverCounter.Deleted.ToString());
            statusTabs.AddAttribute(74, "Disabled", loadState);
            statusTabs.AddAttribute(75, "Active", selectedTab == Tabs.Deleted);
            statusTabs.AddAttribute(76, "Label", "Удаленые");
            statusTabs.AddAttribute(77, "OnClick", EventCallback.Factory.Create(this, () => ChangeTab(Tabs.Deleted)));
            statusTabs.CloseComponent();

            statusTabs.OpenComponent<MyTabItem>(79);
            statusTabs.AddAttribute(80, "Note", Helpers.ApiHelpers.DriverCounter.FiftySessionLeft.ToString());
            statusTabs.AddAttribute(81, "Disabled", loadState);
            statusTabs.AddAttribute(82, "Active", selectedTab == Tabs.FiftySessionLeft);
            statusTabs.AddAttribute(83, "Label", "Истекающие");
            statusTabs.AddAttribute(84, "OnClick", EventCallback.Factory.Create(this, () => ChangeTab(Tabs.FiftySessionLeft)));
            statusTabs.CloseComponent();
        }));
        tabs.CloseComponent();

        // The null-conditional chain makes the comparison false when either `driverTypes` or its
        // `List` is null, so the type strip is skipped in both cases.
        if (driverTypes?.List?.Count > 0)
        {
            tabs.OpenComponent<MyTab>(85);
            tabs.AddAttribute(86, "Style", "flex:0.3");
            tabs.AddAttribute(87, "Content", (RenderFragment)(typeTabs =>
            {
                typeTabs.OpenComponent<MyTabItem>(88);
                typeTabs.AddAttribute(89, "Disabled", loadState);
                typeTabs.AddAttribute(90, "Active", selectedDriverType == string.Empty);
                typeTabs.AddAttribute(91, "Label", "Все");
                typeTabs.AddAttribute(92, "OnClick", EventCallback.Factory.Create(this, () => ChangeDriverType("")));
                typeTabs.CloseComponent();

                // All items reuse sequence numbers 93–97 because they come from one source
                // position, as the diffing requires. Each lambda captures its own `item`, since a
                // `foreach` variable is scoped per iteration.
                foreach (var item in driverTypes.List)
                {
                    typeTabs.OpenComponent<MyTabItem>(93);
                    typeTabs.AddAttribute(94, "Disabled", loadState);
                    typeTabs.AddAttribute(95, "Active", item.Id == selectedDriverType);
                    typeTabs.AddAttribute(96, "Label", item.Id);
                    typeTabs.AddAttribute(97, "OnClick", EventCallback.Factory.Create(this, () => ChangeDriverType(item?.Id ?? string.Empty)));
                    typeTabs.CloseComponent();
                }
            }));
            tabs.CloseComponent();
        }
    }

    /// <summary>
    /// Driver types are awaited first, then the company options are loaded with an empty query.
    /// Both finish before the initial async lifecycle step completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        driverTypes = await drivers.GetDriverTypes();
        await GetCompanies("");
    }

    /// <summary>
    /// Tracks the last tab requested, not `selectedTab`, so repeated clicks on the current tab do
    /// not reload the table. It starts at `default(Tabs)`, while `selectedTab` starts at
    /// `Tabs.New`.
    /// </summary>
    private Tabs _lastTab;
    private async Task ChangeTab(Tabs Value)
    {
        // This runs before the duplicate check, so clicking New always clears the company name
        // even when New is already active.
        CompanyName = Value == Tabs.New ? "" : CompanyName;
        if (_lastTab != Value)
        {
            _lastTab = Value;
            selectedTab = Value;
            // The table receives both the tab and the current driver type, so changing one filter
            // keeps the other.
            await DriversTable.ChangeDriverFilter(selectedTab, selectedDriverType);
        }
    }

    private string _lastSelectedDriverType = "";
    /// <summary>
    /// `type` is an empty string for "Все" or a type id. A repeated click on the same type tab is
    /// ignored, mirroring `ChangeTab`.
    /// </summary>
    private async Task ChangeDriverType(string type = "")
    {
        if (_lastSelectedDriverType != type)
        {
            _lastSelectedDriverType = type;
            selectedDriverType = type;
            await DriversTable.ChangeDriverFilter(selectedTab, selectedDriverType);
        }
    }

    private void Search()
    {
        // Passes the text as it stands when Enter is pressed; the dates and company are not
        // re-sent here.
        DriversTable.OnSearch(pagination.searchText);
    }

    private void DateChanged()
    {
        // Both dates are sent even on the Deleted tab, where only the start date is shown and
        // `endDate` keeps its last value.
        DriversTable.DateChanged(startDate, endDate);
    }

    private void isLoadng(bool loadingState)
    {
        loadState = loadingState;
    }

    /// <summary>
    /// `key` is the selected option's key, and a non-string key yields a null `inn`. The display
    /// name is looked up among the current options and falls back to an empty string when none
    /// matches, e.g. after the selection is cleared.
    /// </summary>
    private async Task ComponaySelectionChanged(object key)
    {
        string inn = key as string;
        CompanyName = companyOptions.FirstOrDefault(f => f.Key == key)?.Value?.ToString() ?? "";
        // The table gets the raw key rather than the display name, so filtering relies on the key.
        await DriversTable.CompanyChanged(inn);
    }


}
