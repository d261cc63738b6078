/*
 * Describes a person with a list of positions and, for each role, a name and a nullable percent. A
 * second class holds each position's id, name and index.
 */
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyPersonalGroupSpecialMdl
    {
        public string PersonalName { get; set; }
        public string PersonalCode { get; set; }
        public string PersonalImage { get; set; }
        /// <summary>
        /// This is not initialized, so it is null until a caller assigns a list.
        /// </summary>
        public List<CompanyPersonalPositionGroupSpecialMdl> Position { get; set; }
        public string Code { get; set; }
        public string CeoName { get; set; }
        /// <summary>
        /// Each role pairs a name with a nullable percent, so null marks a missing figure, distinct
        /// from a real 0.
        /// </summary>
        public double? CeoPercent { get; set; }
        public string ManagerName { get; set; }
        public double? ManagerPercent { get; set; }
        public string ChairmanName { get; set; }
        public double? ChairmanPercent { get; set; }
        public string BoardCounselorName { get; set; }
        public double? BoardCounselorPercent { get; set; }
        public string BoardName { get; set; }
        public double? BoardPercent { get; set; }
        public string ChiefSupervisorName { get; set; }
        public double? ChiefSupervisorPercent { get; set; }
        public string AccountantName { get; set; }
        public double? AccountantPercent { get; set; }
        public string OwnerName { get; set; }
        public double? OwnerPercent { get; set; }
        public string OthersName { get; set; }
        public double? OthersPercent { get; set; }
        public string SupportName { get; set; }
        public double? SupportPercent { get; set; }
        public string ViceChairmanName { get; set; }
        public double? ViceChairmanPercent { get; set; }
        /// <summary>
        /// This is stored, not summed from the role percents above; the class computes nothing
        /// itself.
        /// </summary>
        public double? TotalPercent { get; set; }
        /// <summary>
        /// This is not nullable, so it reads 0 when never set.
        /// </summary>
        public double PercentAddBlock { get; set; }
    }
    /// <summary>
    /// One entry of the Position list above.
    /// </summary>
    public class CompanyPersonalPositionGroupSpecialMdl
    {
        public int PositionId { get; set; }
        /// <summary>
        /// 1: Tổng giám đốc
        /// </summary>
        public string PositionName { get; set; }
        public int PositionIndex { get; set; }
    }
}
