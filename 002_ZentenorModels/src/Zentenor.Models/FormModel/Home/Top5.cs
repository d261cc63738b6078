using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Home
{
    /// <summary>
    /// The five stocks of the day with the most volume, value and foreign net buying
    /// </summary>
    public class Top5
    {
        public List<TopIndex> Klgd = new List<TopIndex>();
        public List<TopIndex> Gtgd = new List<TopIndex>();
        public List<TopIndex> Rong = new List<TopIndex>();
        /// <summary>
        /// ErrorCode is null until it is set. The three lists start empty.
        /// </summary>
        public string ErrorCode { get; set; }
    }
}
