/*
 * Declares lookups for a person, their group details, and news found by keyword, either directly
 * or through a Google Custom Search result model.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Personal;
using Zentenor.Models.FormModel.Profession;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface IPersonalServices
    {
        Task<BaseModels<  PersonalInforMdl>> GetPersionalInforByCode(string ZentenorCode);
        Task<BaseModels<  List<PersonalGroupInforMdl>>> GetPersionalGroupInforByCode(string personalCode);
        /// <summary>
        /// By default this returns five items from page 1.
        /// </summary>
        Task<List<CompanyGetNewsMdl>> GetNewsPersonal(string keyword, int limit = 5, int page = 1);
        Task<GoogleCustomSearchMdl> GetNewsByGoogleSearch(string keyword);
    }
}
