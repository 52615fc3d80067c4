/*
 * Data shapes for API answers: a page of items with nullable paging counts, a wrapper whose Body
 * holds an answer's payload, and driver counts by state plus a count per driver type.
 */
namespace FiscalManager.DTO.CommonModals
{
    public class BaseListModel<T>
    {
        public List<T> List { get; set; }
        public PageOption PageOption { get; set; }
    }

    public class PageOption
    {
        public int? pageOffset { get; set; }
        public int? pageSize { get; set; }
        /// <summary>
        /// Nullable, so a count that the JSON leaves out stays null instead of reading as zero.
        /// </summary>
        public int? rowCount { get; set; }
        public int? pageCount { get; set; }
    }

    public class BaseResponse<T>
    {
        public T Body { get; set; }
    }
}

namespace FiscalManager.DTO.Drivers
{
    public class DriverNumbers
    {
        public int New { get; set; }
        public int Active { get; set; }
        public int InActive { get; set; }
        public int Deleted { get; set; }
        public int ExpiringYellow { get; set; }
        public int FiftySessionLeft { get; set; }
        public int ExpiringRed { get; set; }
        public Dictionary<string, int> DriverTypes { get; set; }
    }
}
