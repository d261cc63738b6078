using System;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyownerAndShearHolder
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string UserOrCompanyOwner { get; set; }
        public string UserOrCompanyOwnerName { get; set; }
        /// <summary>
        /// Loại dữ liệu sở hữu: 1: cổ đông sở hữu, 2:cá nhân, DN sở hữu vốn điều lệ
        /// </summary>
        public byte TypeData { get; set; }
        /// <summary>
        /// Loại sở hữu: 1: Sở hữu chi phối; 2: Sở hữu không chi phối
        /// </summary>
        public byte Type { get; set; }
        public long? CountStock { get; set; }
        public double? Percent { get; set; }
        public string LastReview { get; set; }
        public string Color { get; set; }
    }
}
