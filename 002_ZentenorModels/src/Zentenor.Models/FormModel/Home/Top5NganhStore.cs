namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// A row of the procedure GetTop5Nganh: an industry and its traded value
    /// </summary>
    public class Top5NganhStore
    {
        /// <summary>
        /// The lower-case names match the procedure's columns. Renaming one leaves it unread.
        /// </summary>
        public string name { get; set; }
        public double totalVal { get; set; }
    }
}
