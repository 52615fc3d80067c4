/*
 * A company as posted to the API, and the listed company, which adds a display state derived from
 * enabled.
 */
namespace FiscalDrive.Models.ApiModels.Company
{
    public class CompanyPostRequest
    {
        public int? id { get; set; }
        public string inn { get; set; }
        public string companyName { get; set; }
        public string address { get; set; }
        public int? userId { get; set; }
        public bool driverRKeeper { get; set; }
        public bool enabled { get; set; }
        /// <summary>
        /// ValidateCompanyModel rejects a negative value.
        /// </summary>
        public int timeOffline { get; set; }
    }

    public class CompanyList : CompanyPostRequest
    {
        public string driverState => enabled ? "Активный" : "Неактивный";
    }
}
