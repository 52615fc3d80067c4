/*
 * Drives the driver modal through the rendered app: opening a driver from a status tab, editing,
 * validation, registering, rejecting and confirming, deleting, copying the terminal id and
 * replacing a new driver with an existing one, plus the validation rule on its own. OpenDriver
 * signs in as the given user, moves to a tab and waits until the modal holds the chosen driver and
 * has stopped loading. The small helpers then read the modal's inputs and footer buttons by
 * position or label.
 */
using AngleSharp.Dom;
using Bunit;
using FiscalDrive.Models.ApiModels.Drivers;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components;
using Xunit;
using Keys = FiscalDrive.Shared.Components.MyAllModalsHelper.ValidationKeys;

namespace FiscalDrive.Tests;

public class DriverModalTests : AppTest
{
    /// <summary>
    /// Terminal ids the New and Active tabs are expected to list, in row order.
    /// </summary>
    private static readonly string[] New = { "T-1001", "T-1002", "T-1003" };
    private static readonly string[] Active = { "T-2001", "T-2002", "T-2003", "T-2004", "T-2005" };

    // The drivers page on a tab, with the modal of one of its drivers open and loaded.
    private async Task<IRenderedComponent<Routes>> OpenDriver(string tab, string[] rows, string terminal, string user = "admin", string password = "admin123")
    {
        var app = await OpenPage("/drivers", user, password);
        Shows(app, New);
        // The drivers page opens on the New tab, so only the other tabs need a click.
        if (tab != "Новые")
            Click(app, tab, rows);
        Do(app, () => Row(app, terminal).DoubleClick());
        // The modal counts as open once its second input, the terminal id, holds the chosen value,
        // and the next wait holds later steps until its loader has gone.
        app.WaitForAssertion(() => Assert.Equal(terminal, Inputs(app)[1].GetAttribute("value")));
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".my-modal .my-loader")));
        return app;
    }

    /// <summary>
    /// Column 4 of a row holds the terminal id, and First throws when no row has it, so a missing
    /// driver fails the test here.
    /// </summary>
    private static IElement Row(IRenderedComponent<Routes> app, string terminal) =>
        app.FindAll(".page-content tbody tr").First(r => r.Children[4].TextContent == terminal);

    /// <summary>
    /// Text inputs by position, as the tests use them: 0 is the name, 1 the terminal id and 2 the
    /// fiscal serial.
    /// </summary>
    private static IElement[] Inputs(IRenderedComponent<Routes> app) => app.FindAll(".my-modal .my-input-wrapper input").ToArray();

    /// <summary>
    /// Select inputs by position: 0 is the company and 1 the brand, which on a new driver appears
    /// only after a company is chosen.
    /// </summary>
    private static IElement[] Selects(IRenderedComponent<Routes> app) => app.FindAll(".my-modal .my-input-select input").ToArray();

    /// <summary>
    /// Labels are trimmed for plain comparison, and their order matters where a test compares the
    /// whole array.
    /// </summary>
    private static string[] Buttons(IRenderedComponent<Routes> app) => app.FindAll(".my-modal-footer button").Select(b => b.TextContent.Trim()).ToArray();

    private static void Press(IRenderedComponent<Routes> app, string label) =>
        Do(app, () => app.FindAll(".my-modal-footer button").First(b => b.TextContent.Trim() == label).Click());

    /// <summary>
    /// Focusing opens the option list, and the click sits inside WaitForAssertion so it retries
    /// until the option has rendered, since First throws while it is absent.
    /// </summary>
    private static void Choose(IRenderedComponent<Routes> app, int select, string option)
    {
        Selects(app)[select].Focus();
        app.WaitForAssertion(() => app.FindAll(".select-option").First(o => o.TextContent == option).Click());
    }

    [Fact]
    public async Task Editing_a_driver_shows_its_data_and_saves_the_new_name()
    {
        var app = await OpenDriver("Активные", Active, "T-2001");

        Assert.Contains("Создал: Иван", app.Find(".my-modal-header").TextContent);
        Assert.Contains("Время создания: 10.06.2026 09:00", app.Find(".my-modal-header").TextContent);
        app.WaitForAssertion(() => Assert.Equal(new[] { "ООО Ромашка", "Ромашка Кафе" }, Selects(app).Select(s => s.GetAttribute("value"))));
        // Only the name changes, and after saving the row's column 8 shows it and the modal
        // closes.
        Inputs(app)[0].Input("Ромашка главная касса");
        Press(app, "Сохранить");

        app.WaitForAssertion(() => Assert.Equal("Ромашка главная касса", Row(app, "T-2001").Children[8].TextContent));
        Assert.Empty(app.FindAll(".my-modal"));
    }

    [Fact]
    public async Task The_brand_list_follows_the_chosen_company()
    {
        var app = await OpenDriver("Новые", New, "T-1001");
        // A new driver shows only the company select, and choosing a company brings the brand
        // select with that company's brand filled in.
        Assert.Single(Selects(app));

        Choose(app, 0, "ИП Каримов");

        app.WaitForAssertion(() => Assert.Equal("Вектор Маркет", Selects(app)[1].GetAttribute("value")));
    }

    [Fact]
    public async Task Saving_marks_an_empty_name_a_taken_fiscal_serial_and_a_missing_brand()
    {
        var app = await OpenDriver("Активные", Active, "T-2001");
        // An empty name together with a serial already in use: the name field is marked and no
        // message appears, so the serial is checked only once the name passes.
        Inputs(app)[0].Input("");
        Inputs(app)[2].Input("30040003004");
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Contains("error", app.Find(".my-modal .my-input").ClassName));
        Assert.Empty(app.FindAll(".input-error"));

        Inputs(app)[0].Input("Касса");
        Press(app, "Сохранить");
        // With the name filled, the serial's uniqueness message appears and the modal stays open.
        app.WaitForAssertion(() => Assert.Equal("Фискальный серийный номер должен быть уникальным.", app.Find(".input-error").TextContent));
        Assert.NotEmpty(app.FindAll(".my-modal"));

        // The modal is reopened and closed before switching to New, where saving T-1001, which has
        // no brand, raises an error notification.
        Do(app, () => Row(app, "T-2001").DoubleClick());
        Do(app, () => app.Find(".my-modal-close").Click());
        Do(app, () => Tab(app, "Новые").Click());
        Shows(app, New);
        Do(app, () => Row(app, "T-1001").DoubleClick());
        app.WaitForAssertion(() => Assert.Equal("T-1001", Inputs(app)[1].GetAttribute("value")));
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Contains("error: Пожалуйста, выберите бренд", Notifications()));
    }

    [Fact]
    public async Task A_terminal_driver_has_no_fiscal_serial_field_and_saves_without_one()
    {
        var app = await OpenDriver("Активные", Active, "T-2003");
        // T-2003 is a TERMINAL driver, so its modal has no fiscal serial label, and saving still
        // succeeds without a serial.
        Assert.DoesNotContain(app.FindAll(".my-modal .input-label"), l => l.TextContent == "Фискальный серийный номер");

        Inputs(app)[0].Input("Вектор терминал 2");
        Press(app, "Сохранить");

        app.WaitForAssertion(() => Assert.Equal("Вектор терминал 2", Row(app, "T-2003").Children[8].TextContent));
    }

    [Fact]
    public async Task Registering_a_new_driver_moves_it_to_the_active_tab()
    {
        var app = await OpenDriver("Новые", New, "T-1001");
        // Registering takes two steps: saving a new driver with company, brand, name and serial
        // brings the register button, and pressing it moves T-1001 out of New.
        Choose(app, 0, "ООО Вектор");
        app.WaitForAssertion(() => Assert.Equal("Вектор Маркет", Selects(app)[1].GetAttribute("value")));
        Inputs(app)[0].Input("Новая касса");
        Inputs(app)[2].Input("90019001");
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Contains("За регистировать", Buttons(app)));

        Press(app, "За регистировать");

        Shows(app, "T-1002", "T-1003");
        // The first two tab notes go from 3 to 2 and from 5 to 6, and T-1001 comes first on
        // Active.
        Assert.Equal(new[] { "2", "6" }, app.FindAll(".my-tab-note").Take(2).Select(n => n.TextContent));
        Click(app, "Активные", Active.Prepend("T-1001").ToArray());
    }

    [Fact]
    public async Task The_admin_rejects_a_new_driver_and_confirms_it_again()
    {
        var app = await OpenDriver("Новые", New, "T-1002");
        // An admin sees Save and Reject on a new driver. Rejecting paints the row silver, and
        // reopening it offers Confirm, which clears the style to an empty string.
        Assert.Equal(new[] { "Сохранить", "Отклонять" }, Buttons(app));

        Press(app, "Отклонять");
        app.WaitForAssertion(() => Assert.Equal("background-color:silver;", Row(app, "T-1002").GetAttribute("style")));
        Do(app, () => Row(app, "T-1002").DoubleClick());
        app.WaitForAssertion(() => Assert.Contains("Подтверждать", Buttons(app)));
        Press(app, "Подтверждать");

        app.WaitForAssertion(() => Assert.Equal("", Row(app, "T-1002").GetAttribute("style")));
    }

    [Fact]
    public async Task The_buttons_follow_the_tab_and_the_role()
    {
        // The operator sees only Save on a new driver, but Save and Delete on an active one.
        var app = await OpenDriver("Новые", New, "T-1002", "operator", "operator123");
        Assert.Equal(new[] { "Сохранить" }, Buttons(app));

        Do(app, () => app.Find(".my-modal-close").Click());
        Click(app, "Активные", Active);
        Do(app, () => Row(app, "T-2001").DoubleClick());
        app.WaitForAssertion(() => Assert.Equal(new[] { "Сохранить", "Удалить" }, Buttons(app)));
    }

    [Fact]
    public async Task Deleting_a_driver_moves_it_to_the_deleted_tab()
    {
        var app = await OpenDriver("Активные", Active, "T-2002");

        Press(app, "Удалить");

        app.WaitForAssertion(() => Assert.Equal(new[] { "T-2001", "T-2003", "T-2004", "T-2005" }, Column(app, 4)));
        // The tab label is matched as the page spells it, and T-2002 is listed before the drivers
        // already deleted.
        Click(app, "Удаленые", "T-2002", "T-4001", "T-4002");
    }

    [Fact]
    public async Task Clicking_the_terminal_id_copies_it()
    {
        var app = await OpenDriver("Активные", Active, "T-2001");

        // Clicking the wrapper of input 1 calls copyToClipboard once through JS interop with the
        // terminal id and shows a success notification.
        app.FindAll(".my-modal .my-input-wrapper")[1].Click();

        Assert.Contains("success: Скопировано в буфер обмена", Notifications());
        Assert.Equal("T-2001", JSInterop.Invocations["copyToClipboard"].Single().Arguments[0]);
    }

    [Fact]
    public async Task Replacing_a_new_driver_copies_a_chosen_one_onto_it()
    {
        var app = await OpenPage("/drivers");
        Shows(app, New);
        // The floating button on a New row opens the replace modal, whose first input holds the
        // driver being replaced.
        Do(app, () => Row(app, "T-1001").QuerySelector(".my-fab-button")!.Click());
        app.WaitForAssertion(() => Assert.Equal("T-1001", app.Find(".my-modal input").GetAttribute("value")));
        app.Find(".my-modal .my-input-select input").Focus();
        app.WaitForAssertion(() => Assert.Equal(new[] { "Ромашка касса 1 (T-2001)", "Ромашка касса 2 (T-2002)", "Вектор касса (T-2004)", "Ромашка старая касса (T-3001)" },
            app.FindAll(".select-option").Select(o => o.TextContent)));

        // Candidates show name and terminal id, and typing "старая" narrows them to a single
        // option.
        app.Find(".my-modal .my-input-select input").Input("старая");
        app.WaitForAssertion(() => app.FindAll(".select-option").Single().Click());
        Press(app, "Менять");

        // After the replace, T-1001 leaves New, appears on Active and takes the chosen driver's
        // name in column 8.
        app.WaitForAssertion(() => Assert.Equal(new[] { "T-1002", "T-1003" }, Column(app, 4)));
        Assert.Contains("success: Драйвер успешно заменен", Notifications());
        Click(app, "Активные", Active.Prepend("T-1001").ToArray());
        Assert.Equal("Ромашка старая касса", Row(app, "T-1001").Children[8].TextContent);
    }

    [Fact]
    public async Task The_replacement_list_pages_and_highlights_the_chosen_page()
    {
        await SignIn();
        var drivers = Get<DriversService>();
        for (int i = 0; i < 4; i++)
        {
            // Four more RKEEPER drivers are added and registered through the service, using the
            // ids AddNewDriver returns, so the replacement list runs past one page.
            var saved = await drivers.AddNewDriver(new DriverPostSaveRequest { terminalId = $"R-{i}", driverName = $"Запасная {i}", driverType = "RKEEPER" });
            await drivers.Register(new RegisterDriverRequest { terminalId = saved.Body.TerminalId, guidRequest = saved.Body.GuidRequest, guidConfirm = saved.Body.GuidConfirm }, "RKEEPER");
        }
        var app = await OpenPage("/drivers");
        Shows(app, New);
        Do(app, () => Row(app, "T-1001").QuerySelector(".my-fab-button")!.Click());
        app.WaitForAssertion(() => app.Find(".my-modal .my-input-select input").Focus());

        app.WaitForAssertion(() => app.FindAll(".my-modal .page").First(p => p.TextContent == "2").Click());

        // Page 2 holds only the last added driver, and its page button is the active one.
        app.WaitForAssertion(() => Assert.Equal("2", app.Find(".my-modal .page.active").TextContent));
        Assert.Equal(new[] { "Запасная 3 (R-3)" }, app.FindAll(".select-option").Select(o => o.TextContent));
    }

    [Fact]
    public void The_driver_rules_need_a_name_terminal_company_brand_and_a_fiscal_serial_unless_terminal()
    {
        // A full RKEEPER model passes. An empty serial fails and flags its key, but switching the
        // type to TERMINAL lets the empty serial pass.
        var driver = new DriverPostSaveRequest { driverName = "Касса", terminalId = "T-1", inn = "305123456", brandName = "Ромашка Кафе", driverType = "RKEEPER", fiscalSn = "1" };
        Assert.True(MyAllModalsHelper.ValidateDriverModel(driver));

        driver.fiscalSn = "";
        Assert.False(MyAllModalsHelper.ValidateDriverModel(driver));
        Assert.True(MyAllModalsHelper.isInvalid[Keys.driverFiscalSn]);
        driver.driverType = "TERMINAL";
        Assert.True(MyAllModalsHelper.ValidateDriverModel(driver));

        var empty = new DriverPostSaveRequest { driverType = "TERMINAL" };
        Assert.False(MyAllModalsHelper.ValidateDriverModel(empty));
        // After the call, the static isInvalid map flags the name, terminal id, inn and brand of
        // an empty TERMINAL model.
        Assert.All(new[] { Keys.driverName, Keys.driverTerminalID, Keys.driverInn, Keys.driverBrand }, k => Assert.True(MyAllModalsHelper.isInvalid[k]));
    }
}
