/*
 * Adds to BaseModel's status fields one item, a list and search parameters; both collections start
 * empty.
 */
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Common
{
    public class BaseListModel<T> : BaseModel
    {
        public T Data { get; set; }
        public List<T> DataList = new List<T>();
        public Dictionary<string, object> SearchParams = new Dictionary<string, object>();
    }

}
