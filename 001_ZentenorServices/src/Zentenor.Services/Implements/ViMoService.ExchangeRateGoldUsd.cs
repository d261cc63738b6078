/*
 * Builds chart data for Hanoi SJC gold and USD rates over a date range: one query loads matching
 * exchange_rate rows, which are split into day labels and four price series, with any failure
 * reported through ErrCode and Message.
 */
using M.Common.Extensions;
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.ViMo;
using Zentenor.Services.Interfaces;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class ViMoService : IViMoService
    {
        public async Task<GdpAllChartModel> GetExchangeRate(string fromDate, string toDate)
        {
            var rsData = new GdpAllChartModel();
            try
            {
                DateTime? fDate;
                DateTime? tDate;
                // If either bound is missing, both are replaced, so the range becomes the last 30
                // days up to now.
                if(string.IsNullOrEmpty(fromDate) || string.IsNullOrEmpty(toDate))
                {
                    fDate = DateTime.Now.AddDays(-30);
                    tDate = DateTime.Now;
                }
                else
                {
                    bool validFrom = DateTimeHelper.GetDateTimeCommonByMask(fromDate, out fDate, false);
                    bool validTo = DateTimeHelper.GetDateTimeCommonByMask(toDate, out tDate, false);
                    // This throw lands in the catch below, giving ErrCode "01".
                    if (!validFrom || !validTo) throw new BaseException("Date invalid");
                }

                using (DbEntities ent = new DbEntities())
                {
                    var result = await ent.exchange_rate.Where(x => ((x.type == 0 && x.code == "SJC_HANOI") || (x.type == 1 && x.code == "USD")) && x.date >= fDate && x.date <= tDate)
                                                        .Select(x => new { x.date, x.code, x.name, x.buy_price, x.sell_price }).ToListAsync();
                    // Labels are distinct days in query order, while each series gets one entry
                    // per row of its code, so lengths can differ from Time.
                    rsData.Time = result.Select(x => x.date.ToString("dd/MM/yy")).Distinct().ToList();
                    foreach (var item in result)
                    {
                        if (item.code == "SJC_HANOI")
                        {
                            // Gold prices keep nulls; the USD series substitute 0.
                            rsData.Value.Value1.Add(item.buy_price);
                            rsData.Value.Value2.Add(item.sell_price);
                        }
                        if (item.code == "USD")
                        {
                            rsData.Value.Value3.Add(item.buy_price ?? 0);
                            rsData.Value.Value4.Add(item.sell_price ?? 0);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Callers must check ErrCode, since no exception escapes.
                rsData.ErrCode = "01";
                rsData.Message = ex.Message;
            }
            return rsData;
        }
    }
}
