namespace Zentenor.Models.FormModel.History
{
    /// <summary>
    /// A row of the procedures BctcKqkdNam, BctcKqkdQuy, BctcCdktNam, BctcCdktQuy: an item (parent as parent_id, groupid, cid and cgid; depth as childs) and its values
    /// </summary>
    public class BctcStore
    {
        public int id { get; set; }
        /// <summary>
        /// parent_id is a plain int here, while the cate tables allow null.
        /// </summary>
        public int parent_id { get; set; }
        public int groupid { get; set; }
        public int cid { get; set; }
        public int cgid { get; set; }
        public int childs { get; set; }
        public string name { get; set; }
        public int cate_level { get; set; }
        /// <summary>
        /// v1 to v5 are nullable and carry the same five values as V1 to V5 on Bctc.
        /// </summary>
        public double? v1 { get; set; }
        public double? v2 { get; set; }
        public double? v3 { get; set; }
        public double? v4 { get; set; }
        public double? v5 { get; set; }
    }
}
