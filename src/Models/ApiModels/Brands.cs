/*
 * A brand as listed, with its companies, and the shape sent to save one, which names its companies
 * by INN.
 */
using FiscalDrive.Models.ApiModels.Company;

namespace FiscalDrive.Models.ApiModels.Brands
{
    public class Brand
    {
        public int? id { get; set; }
        public string brandName { get; set; }
        public string description { get; set; }
        public string driverTypeId { get; set; }
        public List<CompanyList> companies { get; set; }
    }

    public class BrandSave
    {
        public int? id { get; set; }
        public string brandName { get; set; }
        public string description { get; set; }
        public string driverTypeId { get; set; }
        /// <summary>
        /// ValidateBrand requires at least one non-empty INN.
        /// </summary>
        public List<string> inn { get; set; }
    }
}
