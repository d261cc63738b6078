/*
 * Holds a CompanyChildMdl list inside the BaseModels status-and-payload wrapper.
 */
using Zentenor.Models.FormModel.Common;
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Company
{
    public class CompanyStructureInfo
    {
        public BaseModels<List<CompanyChildMdl>> CompanyChild { get; set; }
    }
}
