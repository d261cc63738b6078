/*
 * Holds a company profile: names, industry, exchange, contacts, share counts, capital and
 * ownership split. Most members start as empty strings or zero, so readers can use them without
 * null checks, but a few are left at their type defaults.
 */
using System;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyInfor
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string EnName { get; set; } = string.Empty;
        public int NganhGICSId { get; set; } = 0;
        public string NganhGICS { get; set; } = string.Empty;
        public string NganhNAICS { get; set; } = string.Empty;
        public string SanGD { get; set; } = string.Empty;
        public string ShortDescription { get; set; } = string.Empty;
        //fireant
        public DateTime FirstTradeDate { get; set; }
        public string ShortDescriptionFireant { get; set; } = string.Empty;
        public double FirstClosePrice { get; set; } = 0;
        public long FirstCPNY { get; set; } = 0;
        public long CurrentCPNY { get; set; } = 0;
        public long LoadingCPNY { get; set; } = 0;
        public long CurrentCapital { get; set; } = 0;
        public bool KyQuy { get; set; } = false;
        /// <summary>
        /// This has no initializer, so an unset value is DateTime.MinValue; the same applies to
        /// FirstTradeDate above.
        /// </summary>
        public DateTime LastScanCore { get; set; }
        public long KLNiemYet { get; set; } = 0;
        public string Logo { get; set; } = string.Empty;
        public string Phone { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Website { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        /// <summary>
        /// The three ownership shares are independent values; no sum is computed from them here.
        /// </summary>
        public double ForeignOwnership { get; set; } = 0;
        public double StateOwnership { get; set; } = 0;
        public double OtherOwnership { get; set; } = 0;
        public string MSKinhDoanh { get; set; } = string.Empty;
        public int EmployeeCount { get; set; } = 0;
        /// <summary>
        /// Unlike the other strings here, this one has no initializer and stays null until
        /// assigned.
        /// </summary>
        public string BusinessAreas { get; set; }
        /// <summary>
        /// No default is written, so this is 0 until assigned, as NganhGICSId is.
        /// </summary>
        public int BCTCType { get; set; }
        public string PublishPersonal { get; set; } = string.Empty;
        public string PublishPersonalRule { get; set; } = string.Empty;
        public string DescriptionCafef { get; set; } = string.Empty;
    }
}
