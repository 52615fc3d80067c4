/*
 * Runs the companies and brands pages end to end against seed data of three companies and two
 * brands, drives the forms through their modals and reads the results back from the tables. One
 * test also checks that the brands a driver modal offers follow a new brand's companies. The last
 * three tests call MyCheckBox and the static MyAllModalsHelper validators directly, with no API.
 */
using AngleSharp.Dom;
using Bunit;
using FiscalDrive.Models.ApiModels.Brands;
using FiscalDrive.Models.ApiModels.Company;
using FiscalDrive.Services.ApiServices;
using FiscalDrive.Shared.Components;
using Microsoft.AspNetCore.Components;
using Xunit;
using Keys = FiscalDrive.Shared.Components.MyAllModalsHelper.ValidationKeys;

namespace FiscalDrive.Tests;

public class CompanyBrandTests : AppTest
{
    /// <summary>
    /// Waits for the exact row count, so later checks read loaded data rather than an empty table.
    /// </summary>
    private async Task<IRenderedComponent<Routes>> Open(string uri, int rows, string user = "admin", string password = "admin123")
    {
        var app = await OpenPage(uri, user, password);
        app.WaitForAssertion(() => Assert.Equal(rows, app.FindAll(".page-content tbody tr").Count));
        return app;
    }

    /// <summary>
    /// Matches the first cell exactly: the INN on the companies page, the name on the brands page.
    /// </summary>
    private static IElement Row(IRenderedComponent<Routes> app, string first) =>
        app.FindAll(".page-content tbody tr").First(r => r.Children[0].TextContent == first);

    /// <summary>
    /// The modal's text inputs in page order. On the company modal these are INN, name, address and
    /// offline time, the order of the row's first four cells.
    /// </summary>
    private static IElement[] Inputs(IRenderedComponent<Routes> app) => app.FindAll(".my-modal .my-input-wrapper input").ToArray();

    /// <summary>
    /// Searches the footer and page buttons by trimmed text; Do retries while the modal is still
    /// rendering.
    /// </summary>
    private static void Press(IRenderedComponent<Routes> app, string label) =>
        Do(app, () => app.FindAll(".my-modal-footer button, .page-content button").First(b => b.TextContent.Trim() == label).Click());

    private static void ChooseCompany(IRenderedComponent<Routes> app, string name)
    {
        // Two retried steps, because the options exist only once the select has been opened.
        Do(app, () => app.Find(".my-modal .my-input-select input").Click());
        Do(app, () => app.FindAll(".select-option").First(o => o.TextContent == name).Click());
    }

    /// <summary>
    /// Each chosen company appears as an input after the select, with its name in the placeholder.
    /// </summary>
    private static string[] ChosenCompanies(IRenderedComponent<Routes> app) =>
        app.FindAll(".my-modal .my-input-select ~ .my-input-wrapper input").Select(i => i.GetAttribute("placeholder")!).ToArray();

    [Fact]
    public async Task The_companies_page_lists_the_companies_with_paging()
    {
        var app = await Open("/companies", 3);

        Assert.Equal(new[] { "ООО Ромашка", "ООО Вектор", "ИП Каримов" }, Column(app, 1));
        Assert.Equal(new[] { "Активный", "Активный", "Неактивный" }, Column(app, 4));
        // The footer counts all rows, and the current page is shown 1-based.
        Assert.Equal("Всего: 3", app.Find(".my-table-footer span").TextContent);
        Assert.Equal("1", app.Find(".page.active").TextContent);
    }

    [Fact]
    public async Task Adding_a_company_checks_the_form_then_saves_it()
    {
        var app = await Open("/companies", 3);
        Press(app, "Добавить");
        // Inside WaitForAssertion because the modal's inputs appear only after the click renders;
        // "12345" has five digits, too few for an INN.
        app.WaitForAssertion(() => Inputs(app)[0].Input("12345"));
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Equal("ИНН должен состоять из 9 символов", app.Find(".my-modal .input-error").TextContent));
        // Three fields are flagged: the short INN and the still empty name and address.
        Assert.Equal(3, app.FindAll(".my-modal .my-input.error").Count);

        Inputs(app)[0].Input("308000111");
        Inputs(app)[1].Input("ООО Заря");
        Inputs(app)[2].Input("Навои, ул. Мира 1");
        Inputs(app)[3].Input("25");
        Press(app, "Сохранить");

        // The offline time 25 lands in the fourth cell, and a new company is shown as active.
        app.WaitForAssertion(() => Assert.Equal(new[] { "308000111", "ООО Заря", "Навои, ул. Мира 1", "25", "Активный" },
            Row(app, "308000111").Children.Select(c => c.TextContent)));
        Assert.Empty(app.FindAll(".my-modal"));
    }

    [Fact]
    public async Task A_company_is_edited_and_deleted_from_its_modal()
    {
        var app = await Open("/companies", 3);
        Do(app, () => Row(app, "306654321").DoubleClick());
        // The modal opens filled with the company's INN, name, address and offline time.
        app.WaitForAssertion(() => Assert.Equal(new[] { "306654321", "ООО Вектор", "Самарканд, ул. Регистан 5", "20" }, Inputs(app).Select(i => i.GetAttribute("value"))));

        Inputs(app)[1].Input("ООО Вектор Плюс");
        // A click on the label, and the click that a browser then passes on to its input unless the label prevents it.
        var label = app.Find(".my-modal .checkbox-label");
        label.Click();
        if (!label.HasAttribute("blazor:onclick:preventDefault"))
            app.Find($"#{label.GetAttribute("for")}").Click();
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Equal("ООО Вектор Плюс", Row(app, "306654321").Children[1].TextContent));
        // The one toggle of the active checkbox turns the company inactive.
        Assert.Equal("Неактивный", Row(app, "306654321").Children[4].TextContent);

        Do(app, () => Row(app, "306654321").DoubleClick());
        Press(app, "Удалить");
        // Deletion leaves the other two companies, in id order.
        app.WaitForAssertion(() => Assert.Equal(new[] { "305123456", "307111222" }, Column(app, 0)));
    }

    [Fact]
    public async Task Saving_a_company_records_the_signed_in_user()
    {
        await SignIn("operator", "operator123");

        await Get<CompanyService>().SaveUpdateCompany(new CompanyPostRequest { inn = "309000222", companyName = "ООО Восток", address = "Термез", userId = 1 });

        // The userId of 1 in the request is not what gets stored: the test expects 2, the id the
        // saved company gets for the signed-in operator.
        Assert.Equal(2, (await Get<CompanyService>().GetCompanyByINN("309000222")).Body.userId);
    }

    [Fact]
    public async Task The_brands_page_lists_the_brands_with_their_companies()
    {
        var app = await Open("/brands", 2);

        Assert.Equal(new[] { "Вектор Маркет", "Супермаркеты", "ООО Вектор, ИП Каримов" }, Row(app, "Вектор Маркет").Children.Select(c => c.TextContent));
    }

    [Fact]
    public async Task Adding_a_brand_checks_the_form_and_the_driver_modal_offers_it_for_its_companies()
    {
        var app = await Open("/brands", 2);
        Press(app, "Добавить");
        // Saving an empty form flags both the name field and the company select.
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Contains("error", app.Find(".my-modal .my-input").ClassName));
        Assert.NotNull(app.Find(".my-modal .my-input-select .my-input.error"));

        Inputs(app)[0].Input("Заря Фуд");
        ChooseCompany(app, "ООО Ромашка");
        ChooseCompany(app, "ООО Вектор");
        ChooseCompany(app, "ИП Каримов");
        app.WaitForAssertion(() => Assert.Equal(new[] { "ООО Ромашка", "ООО Вектор", "ИП Каримов" }, ChosenCompanies(app)));
        // The close button at index 1 belongs to the second chosen company, ООО Вектор.
        Do(app, () => app.FindAll(".my-modal .close-btn")[1].Click());
        Assert.Equal(new[] { "ООО Ромашка", "ИП Каримов" }, ChosenCompanies(app));
        Press(app, "Сохранить");
        // The API lists a brand's companies in its own company order, which here matches the order
        // of choice.
        app.WaitForAssertion(() => Assert.Equal("ООО Ромашка, ИП Каримов", Row(app, "Заря Фуд").Children[2].TextContent));

        Get<NavigationManager>().NavigateTo("/drivers");
        Shows(app, "T-1001", "T-1002", "T-1003");
        // The test expects the second driver's brand select to offer exactly Ромашка Кафе and the
        // new Заря Фуд, the brands of that driver's company.
        Do(app, () => app.FindAll(".page-content tbody tr")[1].DoubleClick());
        Do(app, () => app.FindAll(".my-modal .my-input-select input")[1].Click());
        app.WaitForAssertion(() => Assert.Equal(new[] { "Ромашка Кафе", "Заря Фуд" }, app.FindAll(".select-option").Select(o => o.TextContent)));
    }

    [Fact]
    public async Task A_brand_is_edited_and_deleted_from_its_modal()
    {
        var app = await Open("/brands", 2);
        Do(app, () => Row(app, "Вектор Маркет").DoubleClick());
        app.WaitForAssertion(() => Assert.Equal(new[] { "ООО Вектор", "ИП Каримов" }, ChosenCompanies(app)));

        Inputs(app)[1].Input("Гипермаркеты");
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Equal("Гипермаркеты", Row(app, "Вектор Маркет").Children[1].TextContent));

        Do(app, () => Row(app, "Вектор Маркет").DoubleClick());
        Press(app, "Удалить");
        app.WaitForAssertion(() => Assert.Equal(new[] { "Ромашка Кафе" }, Column(app, 0)));
    }

    [Fact]
    public async Task The_brand_modal_given_its_brand_again_holds_that_brand_s_companies_once()
    {
        var app = await Open("/brands", 2);
        Do(app, () => Row(app, "Вектор Маркет").DoubleClick());
        app.WaitForAssertion(() => Assert.Equal(new[] { "ООО Вектор", "ИП Каримов" }, ChosenCompanies(app)));
        // The added company is never saved; navigating to the same page hands the open modal its
        // brand a second time.
        ChooseCompany(app, "ООО Ромашка");

        Get<NavigationManager>().NavigateTo("/brands");

        // The choice is reset to the brand's own two companies, each listed once, and the unsaved
        // ООО Ромашка is gone.
        app.WaitForAssertion(() => Assert.Equal(new[] { "ООО Вектор", "ИП Каримов" }, ChosenCompanies(app)));
        Press(app, "Сохранить");
        app.WaitForAssertion(() => Assert.Equal("ООО Вектор, ИП Каримов", Row(app, "Вектор Маркет").Children[2].TextContent));
    }

    [Fact]
    public void Each_checkbox_label_names_its_own_input()
    {
        // Two boxes with the same label must still get distinct input ids, with each label's for
        // naming its own input, or a label click would toggle the wrong box.
        var boxes = Render(builder =>
        {
            builder.OpenComponent<MyCheckBox>(0);
            builder.AddAttribute(1, "Label", "Активный");
            builder.CloseComponent();
            builder.OpenComponent<MyCheckBox>(2);
            builder.AddAttribute(3, "Label", "Активный");
            builder.CloseComponent();
        });

        var ids = boxes.FindAll("input").Select(i => i.Id).ToArray();
        Assert.Equal(ids, boxes.FindAll("label").Select(l => l.GetAttribute("for")));
        Assert.NotEqual(ids[0], ids[1]);
    }

    [Fact]
    public void The_company_rules_need_a_nine_digit_inn_a_name_and_an_address()
    {
        var company = new CompanyPostRequest { inn = "305123456", companyName = "ООО Ромашка", address = "Ташкент" };
        Assert.True(MyAllModalsHelper.ValidateCompanyModel(company));

        // Eight digits, a letter among nine characters, and null all fail; isInvalid is static and
        // reflects only the last call.
        foreach (var inn in new[] { "30512345", "30512345a", null })
        {
            company.inn = inn;
            Assert.False(MyAllModalsHelper.ValidateCompanyModel(company));
            Assert.True(MyAllModalsHelper.isInvalid[Keys.CompanyINN]);
        }

        // A name of one space counts as missing, and the absent address is flagged too, while the
        // valid INN is not.
        Assert.False(MyAllModalsHelper.ValidateCompanyModel(new CompanyPostRequest { inn = "305123456", companyName = " " }));
        Assert.True(MyAllModalsHelper.isInvalid[Keys.CompanyName]);
        Assert.True(MyAllModalsHelper.isInvalid[Keys.CompanyAddress]);
        Assert.False(MyAllModalsHelper.isInvalid[Keys.CompanyINN]);
    }

    [Fact]
    public void The_brand_rules_need_a_name_and_a_company()
    {
        // One non-empty INN in the list is enough; a list holding only an empty string fails.
        Assert.True(MyAllModalsHelper.ValidateBrand(new BrandSave { brandName = "Заря", inn = new() { "", "305123456" } }));

        Assert.False(MyAllModalsHelper.ValidateBrand(new BrandSave { brandName = "Заря", inn = new() { "" } }));
        Assert.True(MyAllModalsHelper.isInvalid[Keys.brandINN]);
        // A missing name fails on its own and leaves the INN flag clear.
        Assert.False(MyAllModalsHelper.ValidateBrand(new BrandSave { inn = new() { "305123456" } }));
        Assert.True(MyAllModalsHelper.isInvalid[Keys.brandName]);
        Assert.False(MyAllModalsHelper.isInvalid[Keys.brandINN]);
    }
}
