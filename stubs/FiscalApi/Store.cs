// Stand-in for the real API's data: in memory, loaded from seed.json at start.
namespace FiscalApi;

public class Driver
{
    public int Id { get; set; }
    public string? Inn { get; set; }
    public DateTime? Instime { get; set; }
    public DateTime? Updtime { get; set; }
    public DateTime? LastRegTime { get; set; }
    public string? TerminalId { get; set; }
    public string? FiscalSn { get; set; }
    public int? ZreportCount { get; set; }
    public int? ZreportMaxCount { get; set; }
    public int? ReceiptCount { get; set; }
    public int? ReceiptMaxCount { get; set; }
    public string? DriverName { get; set; }
    public string? BrandName { get; set; }
    public int? BrandId { get; set; }
    public int TimeOffline { get; set; } = 30;
    public bool Enabled { get; set; }
    public bool Rejected { get; set; }
    public bool Deleted { get; set; }
    public string DriverType { get; set; } = "RKEEPER";
    public int InactiveDays { get; set; }
    public string? GuidRequest { get; set; }
    public string? GuidConfirm { get; set; }
    public int? UserId { get; set; }

    // New: not yet registered. Registered drivers are active until their days offline pass TimeOffline.
    public bool IsNew => !Deleted && LastRegTime == null;
    public bool IsRegistered => !Deleted && LastRegTime != null;
    public bool IsActive => IsRegistered && InactiveDays <= TimeOffline;
    public bool IsInactive => IsRegistered && InactiveDays > TimeOffline;
    public double ZreportShare => ZreportMaxCount > 0 ? (double)(ZreportCount ?? 0) / ZreportMaxCount.Value : 0;
    public bool IsExpiring => IsRegistered && ZreportMaxCount - (ZreportCount ?? 0) <= 50;
}

public class Company
{
    public int Id { get; set; }
    public string? Inn { get; set; }
    public string? CompanyName { get; set; }
    public string? Address { get; set; }
    public int? UserId { get; set; }
    public bool DriverRKeeper { get; set; }
    public bool Enabled { get; set; }
    public int TimeOffline { get; set; }
}

public class Brand
{
    public int Id { get; set; }
    public string? BrandName { get; set; }
    public string? Description { get; set; }
    public string? DriverTypeId { get; set; }
    public List<string> Inns { get; set; } = new();
}

public class User
{
    public int Id { get; set; }
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public List<string> Roles { get; set; } = new();
}

public class Store
{
    public List<string> DriverTypes { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<Company> Companies { get; set; } = new();
    public List<Brand> Brands { get; set; } = new();
    public List<Driver> Drivers { get; set; } = new();
    public Dictionary<string, User> Tokens { get; } = new();
}

// What the API's calls take in.
public record Paging(string? SearchText, int PageOffset, int PageSize, DateTime? StartDate, DateTime? EndDate);
public record InnList(List<string>? Inn);
public record LoginRequest(string? Username, string? Password);
public record RegisterRequest(string? TerminalId, string? GuidRequest, string? GuidConfirm);
public record DriverSave(int? Id, string? TerminalId, string? GuidRequest, string? GuidConfirm, string? Inn, string? FiscalSn,
    string? DriverName, bool Enabled, int? ReceiptCount, int? ReceiptMaxCount, int? ZreportCount, int? ZreportMaxCount,
    string? DriverType, int? BrandId, string? BrandName, int TimeOffline);
public record CompanySave(int? Id, string? Inn, string? CompanyName, string? Address, int? UserId, bool DriverRKeeper, bool Enabled, int TimeOffline);
public record BrandSave(int? Id, string? BrandName, string? Description, string? DriverTypeId, List<string>? Inn);
