/*
 * The query sent with list requests holds search text, a 0-based page offset, a page size and an
 * optional date range; CompanyByInn is a list of INNs built from one INN or many.
 */
namespace FiscalDrive.DTO.CommonModels
{
    public class RequestPagination
    {
        public string searchText { get; set; } = "";
        public int pageOffset { get; set; }
        public int pageSize { get; set; } = 10;
        public DateTime? startDate { get; set; }
        public DateTime? endDate { get; set; }

        public RequestPagination() { }

        public RequestPagination(int pageSize)
        {
            this.pageSize = pageSize;
        }
    }

    public class CompanyByInn
    {
        public List<string> inn { get; set; }

        public CompanyByInn(List<string> inn)
        {
            this.inn = inn;
        }

        public CompanyByInn(string inn) : this(new List<string> { inn }) { }
    }
}
