using M.Common.Base;
using M.Common.Collection;

namespace Zentenor.Models.FormModel.Common
{
    public class SelectItemModel : BaseSelectItemModel
    {
    }
}
