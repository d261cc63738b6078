/*
 * Wraps one CompanyInfor in DataObject alongside the BaseModel status fields.
 */
using Newtonsoft.Json;
using Zentenor.Models.FormModel.Common;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyInforMdl: BaseModels<CompanyInfor>
    {       
        
    }
}
