/*
 * Driver data as the API lists it and as it is saved or registered. A listed driver also records
 * the tab it came from and derives the background of its Z-report cell from its counts.
 */
using FiscalDrive.Models.Enums;

namespace FiscalDrive.Models.ApiModels.Drivers
{
    public class DriverList
    {
        public int Id { get; set; }
        public string Inn { get; set; }
        public DateTime? Instime { get; set; }
        public DateTime? Updtime { get; set; }
        public DateTime? LastRegTime { get; set; }
        public string TerminalId { get; set; }
        public string FiscalSn { get; set; }
        public int? ZreportCount { get; set; }
        public int? ZreportMaxCount { get; set; }
        public int? ReceiptCount { get; set; }
        public int? ReceiptMaxCount { get; set; }
        public string DriverName { get; set; }
        public string brandName { get; set; }
        public int? brandId { get; set; }
        public string TimeOffline { get; set; }
        public bool Enabled { get; set; }
        public bool Rejected { get; set; }
        public string DriverType { get; set; }
        public int? InactiveDays { get; set; }
        public string GuidRequest { get; set; }
        public string GuidConfirm { get; set; }
        public int? UserId { get; set; }
        /// <summary>
        /// Tabs values alias one another, so New, AllDrivers and Driver are the same value here and
        /// can't be told apart.
        /// </summary>
        public Tabs FromTab { get; set; }

        // The dashboard's buckets of the used share of the Z-reports: under 50%, 50-85%, over 85%.
        public string ZreportBackgroundColor
        {
            get
            {
                // No colour when the maximum is null, zero or negative, which also keeps the
                // division below from dividing by zero.
                if (ZreportMaxCount is not > 0) return "";
                // A missing current count counts as zero: null out of 200 gives 0, the green
                // bucket.
                double used = (double)(ZreportCount ?? 0) / ZreportMaxCount.Value;
                // The 85% edge falls in the middle bucket: 170 of 200 is 0.85, brown; 171 is red;
                // 99 of 200 is green.
                return used < 0.5 ? "var(--light-green)" : used <= 0.85 ? "var(--light-brown)" : "var(--light-red)";
            }
        }
    }

    public class DriverPostSaveRequest
    {
        public int? id { get; set; }
        public string terminalId { get; set; }
        public string guidRequest { get; set; }
        public string guidConfirm { get; set; }
        public string inn { get; set; }
        /// <summary>
        /// Required unless driverType is TERMINAL, per ValidateDriverModel.
        /// </summary>
        public string fiscalSn { get; set; }
        public string driverName { get; set; }
        public bool enabled { get; set; }
        public int? receiptCount { get; set; }
        public int? receiptMaxCount { get; set; }
        public int? zreportCount { get; set; }
        public int? zreportMaxCount { get; set; }
        public string driverType { get; set; }
        public int? brandId { get; set; }
        public string brandName { get; set; }
        /// <summary>
        /// A plain int, so an unset value is sent as 0.
        /// </summary>
        public int timeOffline { get; set; }
    }

    public class RegisterDriverRequest
    {
        public string terminalId { get; set; }
        public string guidRequest { get; set; }
        public string guidConfirm { get; set; }
    }

    public class DriverTypes
    {
        public string Id { get; set; }
    }
}
