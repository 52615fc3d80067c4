/*
 * A key and value pair for select inputs, and the placeholder text of the driver search.
 */
namespace FiscalDrive.Helpers
{
    public class SelectOptions
    {
        public object Key { get; set; }
        public object Value { get; set; }
    }

    public static class MyStrings
    {
        public const string DriverSearchPlaceHolder = "Поиск по ID терминала, ИНН, серийному номеру или имени";
    }

    public class Pagination { }
}
