// Stand-in for M.Common.Base.BaseSelectItemModel of the maker's library: an item of a select list with its children.
using System.Collections.Generic;

namespace M.Common.Base
{
    public class BaseSelectItemModel
    {
        public string Value { get; set; }
        public string Text { get; set; }
        public List<BaseSelectItemModel> Childs { get; set; } = new List<BaseSelectItemModel>();
    }
}
