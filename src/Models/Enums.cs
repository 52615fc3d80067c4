namespace FiscalDrive.Models.Enums
{
    public enum ChartType { Doughnut, Pie }

    public enum ButtonType { Blue, Red, White }

    public enum HtmlType { Text, Number, Password }

    public enum FromMyModal { RegisterDriver, AddNewDriver, ReplaceDriver, AddNewCompany, AddNewUser, BrandModal }

    // The "Новые" tab is also the tab of all drivers (swap column) and of the driver modal's
    // register and reject buttons; the "Истекающие" tab is the list of the expiring drivers.
    public enum Tabs
    {
        New,
        Active,
        InActive,
        Deleted,
        Expiring,
        Company,
        FiftySessionLeft = Expiring,
        AllDrivers = New,
        Driver = New
    }
}
