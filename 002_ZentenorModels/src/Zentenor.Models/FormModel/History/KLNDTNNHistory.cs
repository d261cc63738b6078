/*
 * Carries one day's row as display-ready values. Date is already a string, and the buy, sell and
 * ChenhLech figures each come in both volume and value forms.
 */
namespace Zentenor.Models.FormModel.History
{
    /// <summary>
    /// A day of a stock's foreign investors' trading
    /// </summary>
    public class KLNDTNNHistory
    {
        public int RowIndex { get; set; }
        public string Date { get; set; }
        public string Code { get; set; }
        public double OwnerRatio { get; set; }
        public double CurrentRoom { get; set; }
        public double BuyVol { get; set; }
        public double SellVol { get; set; }
        /// <summary>
        /// Stored as given, not computed here from BuyVol and SellVol; ChenhLechVal works the same
        /// way for the values.
        /// </summary>
        public double ChenhLechVol { get; set; }
        public double BuyVal { get; set; }
        public double SellVal { get; set; }
        public double ChenhLechVal { get; set; }
    }
}
