/*
 * Declares one operation that loads a profession report list for a given date and exchange id,
 * wrapped in BaseModels.
 */
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Profession;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zentenor.Services.Interfaces
{
    public interface IProfessionService
    {
        Task<BaseModels<List<ProfessionReportMdl>>> LoadProfessionReport(DateTime date, int exchangId);
    }
}
