/*
 * Holds the procedure's five int counts and three double money figures as plain settable
 * properties with lowercase names; nothing here checks that they agree.
 */
namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// The row of the procedure StatisticSLCP
    /// </summary>
    public class StatisticSLCP
    {
        public int giamSan { get; set; }
        public int slGiam { get; set; }
        public int khongDoi { get; set; }
        public int slTang { get; set; }
        public int tangTran { get; set; }
        public double moneyGiam { get; set; }
        public double moneyKhongDoi { get; set; }
        public double moneyTang { get; set; }
    }
}
