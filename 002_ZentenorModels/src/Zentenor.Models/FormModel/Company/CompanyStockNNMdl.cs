using Zentenor.Models.FormModel.Common;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyStockNNMdl : BaseModel
    {
        public double SellVol { get; set; }
        public double BuyVol { get; set; }
        public double SellVal { get; set; }
        public double BuyVal { get; set; }
        ///<summary>
        ///Room tối đa
        /// </summary>
        public double TotalRoom { get; set; }
        /// <summary>
        /// Room còn lại sử dụng
        /// </summary>
        public double OverRatios { get; set; }
        /// <summary>
        /// Tỷ lệ room sử dụng
        /// </summary>
        public double CurrentRoom { get; set; }
        /// <summary>
        /// Tỷ lệ room còn lại
        /// </summary>
        public double RemainRoom { get; set; }
        /// <summary>
        /// Tỷ trọng giá trị mua nn trong tổng mua
        /// </summary>
        public double PerBuyVal { get; set; }
        /// <summary>
        /// Tỷ trọng giá trị bán nn thuộc tổng bán
        /// </summary>
        public double PerSellVal { get; set; }
        /// <summary>
        /// Tỷ trọng khối lượng mua nn trong tổng mua
        /// </summary>
        public double PerBuyVol { get; set; }
        /// <summary>
        /// Tỷ trọng khối lượng bán nn thuộc tổng bán
        /// </summary>
        public double PerSellVol { get; set; }
    }
}
