using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Statistic;
using Zentenor.Models.FormModel.Common;
using Zentenor.Services.Interfaces;
using Zentenor.Models.Helpers;
using System.Data.Entity;
using M.Common.Helpers;
using M.Common;
using Zentenor.Models.FormModel.Home;
using Newtonsoft.Json;
using Zentenor.Models.FormModel.History;
using Newtonsoft.Json.Linq;

namespace Zentenor.Services.Implements
{
    public partial class StatisticService : IStatisticService
    {
#if STATISTIC_TOP_INDEX // no job reaches this ranking: the build leaves it out
        public async Task<BaseListModel<TopIndex>> GetTopIndex(string exCode, string type)
        {
            var dataReturn = new BaseListModel<TopIndex>();
            try
            {
                var listExCode = new List<string>() { "VN-Index", "HNX-Index", "VN30-Index", "HNX30-Index", "UPCOM-Index" };
                var date = CommonService.GetValidDayStock();
                using(var dbContext = new DbEntities())
                {
                    var query = dbContext.stock_data.Where(x=> x.date == date && !listExCode.Contains(x.code))
                        .Join(dbContext.stock_code, p => p.code, q=> q.code, (p,q)=> new { p, q }).Where(x=> x.q.vs_exchange_code == exCode);
                    if (type == "1")
                    {
                        query = query.OrderByDescending(x => x.p.buy_foreign_value).Take(10);
                    }
                    if (type == "2")
                    {
                        query = query.OrderByDescending(x => x.p.sell_foreign_value).Take(10);
                    }
                    var data = await query.ToListAsync();
                    int index = 0;
                    foreach (var item in data)
                    {
                        dataReturn.DataList.Add(new TopIndex()
                        {
                            RowIndex = index + 1,
                            Code = item.p.code,
                            Value = Math.Round(type == "1" ? item.p.buy_foreign_value.GetValueOrDefault() / 1000000000 : item.p.sell_foreign_value.GetValueOrDefault() / 1000000000, 2),
                            Price = item.p.close_price.GetValueOrDefault(),
                            Change = Math.Round(item.p.change.GetValueOrDefault(), 2),
                            PerChange = Math.Round(item.p.per_change.GetValueOrDefault(), 2)
                        });
                        index++;
                    }
                }
                return dataReturn;
            }
            catch (Exception ex)
            {
                return dataReturn;
            }
        }
#endif

        public async Task<Top5> GetTop5()
        {
            var dataReturn = new Top5();
            try
            {
                var key = RedisKeys.HOME_TOP5;
                var cached = await RedisHelper.Instance.Get<Top5>(key);
                if (cached == null)
                {
                    return await Top5Get();
                }
                else
                {
                    dataReturn = cached;
                }
                return dataReturn;
            }
            catch (Exception)
            {
                return dataReturn;
            }
        }
        public async Task<DongTienChartModel> GetDongTienChartData(string code)
        {
            var dataReturn = new DongTienChartModel();
            try
            {
                var key = string.Format(RedisKeys.HOME_DONGTIEN_CHART_DATA, code);
                var data = await RedisHelper.Instance.Get<DongTienChartModel>(key);
                if (data == null)
                {
                    using (var dbContext = new DbEntities())
                    {
                        var date = CommonService.GetValidDayStock();

                        // 4 previous trading days
                        var dates = await dbContext.stock_index_minute_x_day.Where(x => x.date < date && x.code == code).Select(x=> DbFunctions.TruncateTime(x.date)).Distinct().OrderByDescending(x=> x).Take(4).OrderBy(x=> x).ToListAsync();

                        // Data
                        var byXDay = await dbContext.stock_index_minute_x_day.Where(x => dates.Contains(x.date) && x.code == code).Select(x => new DongTienModel() { Code = x.code, Date = x.date, Time = x.time, TotalVal = x.total_val.Value }).ToListAsync();
                        var byLive = await dbContext.stock_index_minute.Where(x => DbFunctions.TruncateTime(x.date) == DbFunctions.TruncateTime(date) && x.code == code).Select(x => new DongTienModel() { Code = x.code, Date = x.date.Value, Time = x.time, TotalVal = x.total_val.Value }).ToListAsync();

                        var dataDongTien = byLive.Union(byXDay).ToList();
                        var day0 = dates.ElementAt(0).Value;
                        var day1 = dates.ElementAt(1).Value;
                        var day2 = dates.ElementAt(2).Value;
                        var day3 = dates.ElementAt(3).Value;
                        dataReturn.Date.Add(day0.ToString("dd/MM"));
                        dataReturn.Date.Add(day1.ToString("dd/MM"));
                        dataReturn.Date.Add(day2.ToString("dd/MM"));
                        dataReturn.Date.Add(day3.ToString("dd/MM"));
                        dataReturn.Date.Add(date.ToString("dd/MM"));

                        if(dataDongTien.Count > 0)
                        {
                            foreach(var item in dataDongTien)
                            {
                                var hhmm = item.Time.ToString(@"hh\:mm");
                                var val = item.TotalVal / 1000000000;
                                if (day0 == item.Date.Date)
                                {
                                    dataReturn.Day1.Add(val);
                                }
                                if (day1 == item.Date.Date)
                                {
                                    dataReturn.Day2.Add(val);
                                }
                                if (day2 == item.Date.Date)
                                {
                                    dataReturn.Day3.Add(val);
                                }
                                if (day3 == item.Date.Date)
                                {
                                    dataReturn.Time.Add(hhmm);
                                    dataReturn.Day4.Add(val);
                                }
                                if (date == item.Date.Date)
                                {
                                    dataReturn.Day5.Add(val);
                                }
                            }
                        }

                        // Nganh
                        var exCode = "";
                        switch(code)
                        {
                            case "VN-Index":
                                exCode = "HOSE";
                                break;
                            case "HNX-Index":
                                exCode = "HNX";
                                break;
                            default:
                                exCode = "UPCoM";
                                break;
                        }
                        var sql = "GetTop5Nganh @date, @exCode";
                        var paramsDapper = new Dictionary<string, object>
                        {
                            { "date", date },
                            { "exCode", exCode }
                        };
                        var dataNganh = await new DbCommandHelper(sql, paramsDapper).QueryAllAsync<Top5NganhStore>(dbContext);
                        if(dataNganh.Count > 0)
                        {
                            foreach(var item in dataNganh)
                            {
                                var items = item.name.Split('/');
                                var lastName = items.Length > 1 ? items[1] : "";
                                dataReturn.Nganh.Add(lastName);
                                dataReturn.NganhValue.Add(item.totalVal / 1000000000);
                            }
                        }
                    }
                    await RedisHelper.Instance.Set(key, JsonConvert.SerializeObject(dataReturn), 30);
                }
                else
                {
                    dataReturn = data;
                }
                return dataReturn;
            }
            catch (Exception)
            {
                return dataReturn;
            }
        }
        /// <summary>
        /// Lưu request giá
        /// </summary>
        /// <param name="code">mã chứng khoán</param>
        /// <returns></returns>
        public BaseModel SaveStatsRequestCode(string code)
        {
            var dataReturn = new BaseModel();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    string on = "@code as code,  @date as date from stock_code where code=@code";
                    string updateOn = "(t1.code = t2.code and t1.date=t2.date)";
                    string insert = "INSERT (code, date, total_count) VALUES (@code, @date, 1)";
                    string update = "UPDATE SET t1.total_count = t1.total_count + 1";
                    var sql = DbCommandHelper.GetMergeCommand("dbo.[stats_request_code]", on, updateOn, insert, update);
                    var paramsDapper = new Dictionary<string, object>
                    {
                        { "code", code },
                        { "date", DateTime.Today}
                    };
                    new DbCommandHelper(sql, paramsDapper).ExecuteQuery(dbContext);
                }

            }
            catch (Exception ex)
            {
                dataReturn.ErrCode = "01";
                return dataReturn;
            }
            return dataReturn;
        }
    }
}
