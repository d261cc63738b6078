using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyPersonalGroupSpecialMdl
    {
        public string PersonalName { get; set; }
        public string PersonalCode { get; set; }
        public string PersonalImage { get; set; }
        public List<CompanyPersonalPositionGroupSpecialMdl> Position { get; set; }
    }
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
