namespace Zentenor.Models.FormModel.History
{
    /// <summary>
    /// An item of a financial report over five periods (millions of VND)
    /// </summary>
    public class Bctc
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// V1 to V5 hold the five periods; null means no figure for that period, not zero.
        /// </summary>
        public double? V1 { get; set; }
        public double? V2 { get; set; }
        public double? V3 { get; set; }
        public double? V4 { get; set; }
        public double? V5 { get; set; }
    }
}
