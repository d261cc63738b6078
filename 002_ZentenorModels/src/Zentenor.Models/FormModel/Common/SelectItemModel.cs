/*
 * Reuses BaseSelectItemModel unchanged under this namespace's own type name.
 */
using M.Common.Base;

namespace Zentenor.Models.FormModel.Common
{
    public class SelectItemModel : BaseSelectItemModel
    {
    }
}
