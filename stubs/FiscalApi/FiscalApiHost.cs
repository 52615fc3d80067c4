// Stand-in for FiscalDrive's REST API: the calls that the app's services make, answered from
// the in-memory Store. Its sign-in is a plain stand-in: a token a user, checked on every call.
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.Options;

namespace FiscalApi;

public static class FiscalApiHost
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var app = builder.Build();
        var json = app.Services.GetRequiredService<IOptions<JsonOptions>>().Value.SerializerOptions;
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), json)!;
        var gate = new SemaphoreSlim(1);

        app.Use(async (context, next) =>
        {
            string token = context.Request.Headers.Authorization.ToString().Replace("Bearer ", "");
            if (context.Request.Path != "/auth/login" && !store.Tokens.ContainsKey(token))
            {
                context.Response.StatusCode = 401;
                await context.Response.WriteAsJsonAsync(new { message = "Требуется вход в систему" });
                return;
            }
            context.Items["user"] = store.Tokens.GetValueOrDefault(token);
            await gate.WaitAsync();
            try { await next(); } finally { gate.Release(); }
        });

        MapAuth(app, store);
        MapDrivers(app, store);
        MapCompanies(app, store);
        MapBrands(app, store);
        return app;
    }

    static object Body(object? body) => new { body };

    static IResult Error(int status, string message) => Results.Json(new { message }, statusCode: status);

    // One page of the rows: the request's 0-based page in, the 1-based page out.
    static object Page<T>(IEnumerable<T> rows, Paging? paging)
    {
        var all = rows.ToList();
        int size = paging?.PageSize > 0 ? paging.PageSize : 10;
        int offset = Math.Max(0, paging?.PageOffset ?? 0);
        return new
        {
            list = all.Skip(offset * size).Take(size),
            pageOption = new { pageOffset = offset + 1, pageSize = size, rowCount = all.Count, pageCount = (all.Count + size - 1) / size }
        };
    }

    static bool Matches(string? search, params string?[] fields) =>
        string.IsNullOrEmpty(search) || fields.Any(f => f?.Contains(search, StringComparison.OrdinalIgnoreCase) == true);

    static object UserView(User u) => new { u.Id, u.Username, u.FirstName, u.LastName, u.Roles };

    static void MapAuth(WebApplication app, Store store)
    {
        app.MapPost("/auth/login", (LoginRequest request) =>
        {
            var user = store.Users.FirstOrDefault(u => u.Username == request.Username && u.Password == request.Password);
            if (user == null)
                return Error(401, "Неверное имя пользователя или пароль");
            string Part(object value) => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            string token = $"{Part(new { alg = "none", typ = "JWT" })}.{Part(new { sub = user.Username, roles = user.Roles })}.{Guid.NewGuid():N}";
            store.Tokens[token] = user;
            return Results.Ok(Body(token));
        });
        app.MapGet("/auth/me", (HttpContext context) => Body(UserView((User)context.Items["user"]!)));
        app.MapGet("/users/{id:int}", (int id) =>
            store.Users.FirstOrDefault(u => u.Id == id) is { } user ? Results.Ok(Body(UserView(user))) : Error(404, "Пользователь не найден"));
    }

    static void MapDrivers(WebApplication app, Store store)
    {
        Driver? Find(int id) => store.Drivers.FirstOrDefault(d => d.Id == id);

        app.MapGet("/driverTypes/list", () => Page(store.DriverTypes.Select(t => new { id = t }), new Paging(null, 0, 1000, null, null)));

        app.MapGet("/drivers/driver-stat", () => new
        {
            New = store.Drivers.Count(d => d.IsNew),
            Active = store.Drivers.Count(d => d.IsActive),
            InActive = store.Drivers.Count(d => d.IsInactive),
            Deleted = store.Drivers.Count(d => d.Deleted),
            ExpiringYellow = store.Drivers.Count(d => d.IsRegistered && d.ZreportShare >= 0.5 && d.ZreportShare <= 0.85),
            ExpiringRed = store.Drivers.Count(d => d.IsRegistered && d.ZreportShare > 0.85),
            FiftySessionLeft = store.Drivers.Count(d => d.IsExpiring),
            DriverTypes = store.Drivers.Where(d => !d.Deleted).GroupBy(d => d.DriverType).ToDictionary(g => g.Key, g => g.Count())
        });

        // /drivers[/{type}]/{list-...}[/{inn}]
        app.MapPost("/drivers/{**path}", (string path, Paging paging) =>
        {
            var parts = path.Split('/');
            int at = Array.FindIndex(parts, p => p.StartsWith("list-"));
            Func<Driver, bool>? status = at < 0 ? null : parts[at] switch
            {
                "list-new" => d => d.IsNew,
                "list-registered" => d => d.IsActive,
                "list-inactive" => d => d.IsInactive,
                "list-deleted" => d => d.Deleted,
                "list-expiring" => d => d.IsExpiring,
                "list-reg-inactive" => d => d.IsRegistered,
                _ => null
            };
            if (status == null)
                return Error(404, "Неизвестный список");
            string? type = at > 0 ? parts[0] : null;
            string? inn = at + 1 < parts.Length ? parts[at + 1] : null;
            var rows = store.Drivers.Where(status)
                .Where(d => type == null || d.DriverType.Equals(type, StringComparison.OrdinalIgnoreCase))
                .Where(d => inn == null || d.Inn == inn)
                .Where(d => Matches(paging.SearchText, d.TerminalId, d.Inn, d.FiscalSn, d.DriverName))
                .Where(d => paging.StartDate == null || d.Instime >= paging.StartDate.Value.Date)
                .Where(d => paging.EndDate == null || d.Instime < paging.EndDate.Value.Date.AddDays(1))
                .OrderBy(d => d.Id);
            return Results.Ok(Page(rows, paging));
        });

        app.MapPost("/drivers/{type}/save", (string type, DriverSave request) =>
        {
            var driver = request.Id is int id ? Find(id) : null;
            if (driver == null)
            {
                driver = new Driver { Id = store.Drivers.Max(d => d.Id) + 1, Instime = DateTime.Now, TerminalId = request.TerminalId, GuidRequest = request.GuidRequest ?? Guid.NewGuid().ToString() };
                store.Drivers.Add(driver);
            }
            var brand = store.Brands.FirstOrDefault(b => b.BrandName == request.BrandName);
            driver.Inn = request.Inn;
            driver.FiscalSn = request.FiscalSn;
            driver.DriverName = request.DriverName;
            driver.Enabled = request.Enabled;
            driver.ReceiptCount = request.ReceiptCount;
            driver.ReceiptMaxCount = request.ReceiptMaxCount;
            driver.ZreportCount = request.ZreportCount;
            driver.ZreportMaxCount = request.ZreportMaxCount;
            driver.DriverType = request.DriverType ?? type.ToUpperInvariant();
            driver.BrandId = brand?.Id;
            driver.BrandName = brand?.BrandName;
            driver.TimeOffline = request.TimeOffline;
            driver.GuidConfirm = request.GuidConfirm ?? driver.GuidConfirm;
            driver.Updtime = DateTime.Now;
            return Results.Ok(Body(driver));
        });

        app.MapPost("/drivers/{type}/register", (RegisterRequest request) =>
        {
            var driver = store.Drivers.FirstOrDefault(d => !d.Deleted && d.TerminalId == request.TerminalId && d.GuidRequest == request.GuidRequest);
            if (driver == null || request.GuidConfirm == null || driver.GuidConfirm != request.GuidConfirm)
                return Error(400, "Драйвер не найден или не подтверждён");
            driver.LastRegTime = driver.Updtime = DateTime.Now;
            driver.InactiveDays = 0;
            return Results.Ok(Body(driver));
        });

        app.MapPut("/drivers/reject/{id:int}/{state:bool}", (int id, bool state) =>
        {
            if (Find(id) is not { } driver)
                return Error(404, "Драйвер не найден");
            driver.Rejected = state;
            return Results.Ok(Body(driver));
        });

        // The new driver takes over the replaced one's settings and registration; the replaced one is deleted.
        app.MapPost("/drivers/copy/{from:int}/{to:int}", (int from, int to) =>
        {
            if (Find(from) is not { } old || Find(to) is not { } driver)
                return Error(404, "Драйвер не найден");
            driver.Inn = old.Inn;
            driver.DriverName = old.DriverName;
            driver.FiscalSn = old.FiscalSn;
            driver.BrandId = old.BrandId;
            driver.BrandName = old.BrandName;
            driver.ZreportCount = old.ZreportCount;
            driver.ZreportMaxCount = old.ZreportMaxCount;
            driver.ReceiptCount = old.ReceiptCount;
            driver.ReceiptMaxCount = old.ReceiptMaxCount;
            driver.TimeOffline = old.TimeOffline;
            driver.Enabled = old.Enabled;
            driver.GuidConfirm ??= Guid.NewGuid().ToString();
            driver.LastRegTime = driver.Updtime = old.Updtime = DateTime.Now;
            old.Deleted = true;
            return Results.Ok(Body(driver));
        });

        app.MapGet("/drivers/rkeeper/fiscalSn/{sn}", (string sn) => Body(store.Drivers.FirstOrDefault(d => !d.Deleted && d.FiscalSn == sn)));

        app.MapDelete("/drivers/rkeeper/{id:int}", (int id) =>
        {
            if (Find(id) is not { } driver)
                return Error(404, "Драйвер не найден");
            driver.Deleted = true;
            driver.Updtime = DateTime.Now;
            return Results.Ok(Body(driver));
        });
    }

    static void MapCompanies(WebApplication app, Store store)
    {
        app.MapPost("/company/save", (CompanySave request) =>
        {
            var company = store.Companies.FirstOrDefault(c => request.Id != null && c.Id == request.Id);
            if (company == null)
            {
                if (store.Companies.Any(c => c.Inn == request.Inn))
                    return Error(409, "Компания с таким ИНН уже существует");
                company = new Company { Id = store.Companies.Select(c => c.Id).DefaultIfEmpty().Max() + 1 };
                store.Companies.Add(company);
            }
            company.Inn = request.Inn;
            company.CompanyName = request.CompanyName;
            company.Address = request.Address;
            company.UserId = request.UserId;
            company.DriverRKeeper = request.DriverRKeeper;
            company.Enabled = request.Enabled;
            company.TimeOffline = request.TimeOffline;
            return Results.Ok(Body(company));
        });
        app.MapPost("/company/list", (Paging paging) =>
            Page(store.Companies.Where(c => Matches(paging.SearchText, c.CompanyName, c.Inn)).OrderBy(c => c.Id), paging));
        app.MapPost("/company/list/inn", (InnList request) =>
            Page(store.Companies.Where(c => request.Inn?.Contains(c.Inn!) == true), new Paging(null, 0, 1000, null, null)));
        app.MapGet("/company/{inn}", (string inn) => Body(store.Companies.FirstOrDefault(c => c.Inn == inn)));
        app.MapDelete("/company/{inn}", (string inn) =>
        {
            if (store.Companies.FirstOrDefault(c => c.Inn == inn) is not { } company)
                return Error(404, "Компания не найдена");
            store.Companies.Remove(company);
            store.Brands.ForEach(b => b.Inns.Remove(inn));
            return Results.Ok(Body(company));
        });
    }

    static void MapBrands(WebApplication app, Store store)
    {
        object View(Brand b) => new
        {
            b.Id, b.BrandName, b.Description, b.DriverTypeId,
            companies = store.Companies.Where(c => b.Inns.Contains(c.Inn!))
        };
        object List(IEnumerable<Brand> brands, Paging? paging) =>
            Page(brands.Where(b => Matches(paging?.SearchText, b.BrandName)).OrderBy(b => b.Id).Select(View), paging);

        app.MapGet("/brand/{id:int}", (int id) =>
            store.Brands.FirstOrDefault(b => b.Id == id) is { } brand ? Results.Ok(View(brand)) : Error(404, "Бренд не найден"));
        app.MapPost("/brand/list", (Paging paging) => List(store.Brands, paging));
        app.MapPost("/brand/list/company/{inn}", (string inn, Paging paging) => List(store.Brands.Where(b => b.Inns.Contains(inn)), paging));
        app.MapPost("/brand/list/company", (InnList request) =>
            List(store.Brands.Where(b => b.Inns.Any(i => request.Inn?.Contains(i) == true)), new Paging(null, 0, 1000, null, null)));
        app.MapPost("/brand/save", (BrandSave request) =>
        {
            var brand = store.Brands.FirstOrDefault(b => request.Id != null && b.Id == request.Id);
            if (brand == null)
            {
                if (store.Brands.Any(b => b.BrandName == request.BrandName))
                    return Error(409, "Бренд с таким именем уже существует");
                brand = new Brand { Id = store.Brands.Select(b => b.Id).DefaultIfEmpty().Max() + 1 };
                store.Brands.Add(brand);
            }
            brand.BrandName = request.BrandName;
            brand.Description = request.Description;
            brand.DriverTypeId = request.DriverTypeId ?? brand.DriverTypeId;
            brand.Inns = request.Inn ?? new List<string>();
            return Results.Ok(Body(View(brand)));
        });
        app.MapDelete("/brand/name/{name}", (string name) =>
            store.Brands.RemoveAll(b => b.BrandName == name) > 0 ? Results.Ok(Body(name)) : Error(404, "Бренд не найден"));
    }
}
