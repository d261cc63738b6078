/*
 * Builds two stock views from the database: a paged history of foreign investors' daily trading,
 * and a per-company snapshot of the day's prices. GetKLNDTNNHistory reads its filters from
 * SearchParams, joins stock_data to stock_code and business_company, narrows the query, then fills
 * DataList with one page of formatted rows. GetCompanyStockInfo builds its result from three
 * private lookups: 52-week extremes, the current day and the earlier week. It hands that builder
 * to RedisHelper under a key derived from the code. Both public methods turn exceptions into an
 * ErrCode of "01" with the message, rather than throwing.
 */
using M.Common.Extensions;
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.FormModel.Stock;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zentenor.Services.Implements
{
    public partial class StockService : IStockService
    {
        /// <summary>
        /// Fills listModel in place and returns it, setting TotalItems and one page of rows in
        /// DataList.
        /// </summary>
        public BasePagingModel<KLNDTNNHistory> GetKLNDTNNHistory(BasePagingModel<KLNDTNNHistory> listModel)
        {
            try
            {
                DateTime? fDate;
                DateTime? tDate;
                // If either date is blank, both fall back to the last 30 days, ending now; a
                // single supplied date is ignored.
                if 
                (
                    string.IsNullOrEmpty(listModel.SearchParams["fromDate"]?.ToString()) 
                    || string.IsNullOrEmpty(listModel.SearchParams["toDate"]?.ToString())
                )
                {
                    fDate = DateTime.Now.AddDays(-30);
                    tDate = DateTime.Now;
                }
                else
                {
                    // Each date must parse under DateTimeHelper's mask; a failure of either
                    // throws, and the catch below reports it as ErrCode "01".
                    var isFromDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["fromDate"]?.ToString() ?? "", out fDate, false); 
                    var isToDateValid = DateTimeHelper.GetDateTimeCommonByMask(listModel.SearchParams["toDate"]?.ToString() ?? "", out tDate, false);

                    if (!isFromDateValid || !isToDateValid)
                    {
                        throw new BaseException("Date invalid");
                    }
                }
                var code = listModel.SearchParams["code"]?.ToString() ?? "";

                using (var db = new DbEntities())
                {
                    // Stays empty unless idNganh is given; then it holds every company code in
                    // that industry, used further down as an IN filter.
                    var codeByNganh = new List<string>();

                    if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString()))
                    {
                        // A non-numeric idNganh makes int.Parse throw, which ends in the catch
                        // with ErrCode "01".
                        var idNganh = int.Parse(listModel.SearchParams["idNganh"]?.ToString() ?? "");
                         codeByNganh = db.business_company.Where(x => x.profession_gics_id == idNganh).Select(x => x.code).ToList();
                    }

                    // TruncateTime compares whole days, so every row dated on tDate is included,
                    // whatever its time of day.
                    var stockDataInRange = db.stock_data.Where(x => DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fDate) 
                    && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(tDate));

                    // The inner Join drops stock_data rows with no stock_code entry. The GroupJoin
                    // keeps each row and attaches a possibly empty collection of matching
                    // companies, so a row with no company still appears.
                    var queryJoin = stockDataInRange.Join(
                        db.stock_code, //we will join stock_data to stock_code
                        p => p.code, //primary key from stock_data
                        q => q.code, //foreign key from stock_code
                        (p,q) => new { //select all properties we want and combine it into an anonymous class to use in further queries
                            data = p,
                            stockCode = q
                    }).GroupJoin(
                        db.business_company, // combine result with business_company table
                        p => p.data.code,
                        q => q.code,
                        (p, q) => new {
                            data = p.data,
                            stockCode = p.stockCode,
                            company = q,
                        }).AsQueryable();


                    // A specific code overrides the exchange and industry filters, which apply
                    // only when code is blank.
                    if (!string.IsNullOrEmpty(code))
                        queryJoin = from data in queryJoin
                                    where data.data.code == code
                                    select data;
                    else
                    {
                        if (!string.IsNullOrEmpty(listModel.SearchParams["exchangeId"]?.ToString()))
                        {
                            // VN30 and HNX30 are treated as basket names matched against
                            // stock_code.blue_chip, not as exchange codes.
                            if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30" || (listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                            {
                                // The anonymous object starts at 0 and is reassigned with the same
                                // shape, so the query can capture the chosen BlueChipEnum value as
                                // a plain int.
                                var data2 = new
                                {
                                    blueChip = 0
                                };

                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "VN30")
                                {
                                    data2 = new
                                    {
                                        blueChip = (int)BlueChipEnum.VN30
                                    };
                                }
                                if ((listModel.SearchParams["exchangeId"]?.ToString() ?? "") == "HNX30")
                                {
                                    data2 = new
                                    {
                                        blueChip = (int)BlueChipEnum.HNX30
                                    };
                                }
                                
                                queryJoin = from data in queryJoin
                                            where data.stockCode.blue_chip == data2.blueChip
                                            select data;
                            }
                            else
                            {
                                // Any other value is compared directly with vs_exchange_code.
                                var data = new
                                {
                                    exchangeId = listModel.SearchParams["exchangeId"]?.ToString() ?? ""
                                };

                                queryJoin = from data2 in queryJoin
                                            where data2.stockCode.vs_exchange_code == data.exchangeId
                                            select data2;
                            }

                        }
                        else
                        {
                            // With no exchange chosen, only stocks whose vs_exchange_id is
                            // non-zero are kept.
                            queryJoin = from data in queryJoin
                                        where data.stockCode.vs_exchange_id != 0
                                        select data;
                        }

                        if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString()))
                        {

                            // Because codeByNganh is a local list, the Contains is passed to the
                            // database as an IN list of the industry's codes.
                            queryJoin = from data in queryJoin
                                        where codeByNganh.Contains(data.stockCode.code)
                                        select data;
                        }

                    }

                    // Rows are ordered newest date first, then by code, so paging is stable within
                    // a day. Count runs as a second query over the same filters and ignores
                    // Skip/Take.
                    var listData = queryJoin.OrderByDescending(x => x.data.date)
                        .ThenBy(x => x.data.code).Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList();
                    listModel.TotalItems = queryJoin.Count();
                    // RowIndex continues from the page offset; with Offset 20, the first row on
                    // the page gets 21.
                    int rowIndex = listModel.Offset;
                    foreach (var x in listData)
                    {
                        // Only the first attached company is used; with none, the ownership ratio
                        // becomes 0.
                        var company = x.company.FirstOrDefault();
                        var foreignOwner = 0.0;
                        if (company != null)
                        {
                            foreignOwner = company.foreign_ownership ?? 0.0;
                        }
                        rowIndex++;
                        var data = new KLNDTNNHistory
                        {
                            RowIndex = rowIndex,
                            Date = x.data.date.ToString("dd/MM/yyyy"),
                            Code = x.data.code,
                            OwnerRatio = NumberHelper.GetStockPercent(foreignOwner * 100) ?? 0.0,
                            CurrentRoom = NumberHelper.GetStockPercent(x.data.current_foreign_room) ?? 0.0,
                            BuyVol = x.data.buy_foreign_quantity ?? 0.0,
                            SellVol = x.data.sell_foreign_quantity ?? 0.0, 
                            ChenhLechVol = ((x.data.buy_foreign_quantity - x.data.sell_foreign_quantity) ?? 0.0),
                            BuyVal = NumberHelper.GetStockValue((x.data.buy_foreign_value ?? 0.0) * 1000) ?? 0.0,
                            SellVal = NumberHelper.GetStockValue((x.data.sell_foreign_value ?? 0.0) * 1000) ?? 0.0,
                            ChenhLechVal = NumberHelper.GetStockValue(((x.data.buy_foreign_value ?? 0.0) - (x.data.sell_foreign_value ?? 0.0)) * 1000) ?? 0.0,
                        };

                        listModel.DataList.Add(data);
                    }
                }
                return listModel;
            }
            catch (Exception e)
            {
                listModel.ErrCode = "01";
                listModel.Message = e.Message;
                return listModel;
            }
        }

        /// <summary>
        /// Returns a CompanyStockMdl for one code. The cache key comes from the code only, while
        /// sanGD also shapes the result.
        /// </summary>
        public async Task<CompanyStockMdl> GetCompanyStockInfo(string code, string sanGD)
        {
            try
            {
                string key = string.Format(GenerateKeyRedis.KeyCompanyControl.GetCompanyStockInfo, code);
                // This builder runs only when RedisHelper invokes it. The three lookups run one
                // after another, each opening its own DbEntities.
                Func<Task<CompanyStockMdl>> update = async () =>
                {
                    var dataReturn = new CompanyStockMdl();

                    var dataBefor7Day = await this.GetDataStockBefor7Day(code);
                    var dataMaxMin52T = await this.GetDataStockMinMax52T(code);
                    dataReturn = await this.GetDataStockOnDay(code);
                    
                    // Any null lookup result is replaced with an empty model, so the property
                    // copies below cannot throw on null.
                    if(dataReturn == null)
                    {
                        dataReturn = new CompanyStockMdl();
                    }

                    if (dataBefor7Day == null)
                    {
                        dataBefor7Day = new CompanyStockMdl();
                    }

                    if (dataMaxMin52T == null)
                    {
                        dataMaxMin52T = new CompanyStockMdl();
                    }

                    // From the 52-week lookup, only MaxPrice and MinPrice are used; its BasePrice
                    // and Volume are discarded.
                    dataReturn.Max52T = dataMaxMin52T.MaxPrice;
                    dataReturn.Min52T = dataMaxMin52T.MinPrice;
                    dataReturn.ClosePriceBefor7Day = dataBefor7Day.ClosePrice;
                    dataReturn.ChangeBefor7Day = dataBefor7Day.Change;
                    dataReturn.ChangePercentBefor7Day = dataBefor7Day.ChangePercent;
                    dataReturn.ExchangeName = sanGD;

                    // The exchange name is upper-cased, so "hose" and "HOSE" both match. Any other
                    // name, or null, leaves Top and Bottom at their defaults.
                    switch ((sanGD ?? string.Empty).ToUpper())
                    {
                        case "HOSE":
                            // BasePrice is scaled up by 1000 for the helper and the result divided
                            // back. With BasePrice 25, the helper gets 25000 and 0.07, with 1 for
                            // the upper limit and 0 for the lower.
                            dataReturn.Top = NumberHelper.GetFlooringCelling(dataReturn.BasePrice * 1000, 0.07, 1)/1000;
                            dataReturn.Bottom = NumberHelper.GetFlooringCelling(dataReturn.BasePrice * 1000, 0.07, 0) / 1000;
                            break;
                        case "HNX":
                            dataReturn.Top = NumberHelper.GetFlooringCelling(dataReturn.BasePrice * 1000, 0.1, 1) / 1000;
                            dataReturn.Bottom = NumberHelper.GetFlooringCelling(dataReturn.BasePrice * 1000, 0.1, 0) / 1000;
                            break;
                        case "UPCOM":
                            dataReturn.Top = NumberHelper.GetFlooringCelling(dataReturn.BasePrice * 1000, 0.15, 1) / 1000;
                            dataReturn.Bottom = NumberHelper.GetFlooringCelling(dataReturn.BasePrice * 1000, 0.15, 0) / 1000;
                            break;
                        default:
                            break;
                    }
                    return dataReturn;
                };

                // RedisHelper receives the key, the builder and a one-minute span.
                return await RedisHelper.Instance.GetAsync(key, update, TimeSpan.FromMinutes(1));
            }
            catch (Exception ex)
            {
                // Errors are reported inside the model rather than thrown, so callers must check
                // ErrCode.
                return new CompanyStockMdl { ErrCode = "01", Message = ex.Message };
            }
        }

        /// <summary>
        /// Reads every row for the code from one year ago through today, by calendar day, and
        /// derives price extremes. On an exception it logs and returns an empty model.
        /// </summary>
        private async Task<CompanyStockMdl> GetDataStockMinMax52T(string code)
        {
            var dataReturn = new CompanyStockMdl();
            try
            {
                using (var dbContext = new DbEntities())
                {
                    var toDate = DateTime.Now;
                    DateTime fromDate = DateTime.Now.AddYears(-1);


                    var dataStock = await dbContext.stock_data.Where(x => x.code == code
                    && DbFunctions.TruncateTime(x.date) >= DbFunctions.TruncateTime(fromDate) && DbFunctions.TruncateTime(x.date) <= DbFunctions.TruncateTime(toDate)).ToListAsync();
                    if (dataStock.Any())
                    {
                        // With one row, BasePrice is that row's open price; with more, it is the
                        // last row's close. First and Last follow the order the query returns,
                        // since it sets no OrderBy.
                        dataReturn.BasePrice = dataStock.First().open_price ?? 0; // gia mo cua 
                        if (dataStock.Count() > 1)
                        {
                            dataReturn.BasePrice = dataStock.Last().close_price ?? 0; //gia dong cua
                        }

                        dataReturn.Volume = dataStock.Last().total_volume ?? 0;
                        // A null highest or lowest counts as 0 in Max and Min.
                        dataReturn.MaxPrice = dataStock.Select(x => x.highest ?? 0).Max();
                        dataReturn.MinPrice = dataStock.Select(x => x.lowest ?? 0).Min();
                    }
                }
            }
            catch (Exception e)
            {
               LogHelper.WriteLog("exception: "+ e.Message +"|"+e.StackTrace , "GetDataStockMinMax52T");
            }
            return dataReturn;
        }

        /// <summary>
        /// Runs the stored procedure with the code and today's date with the time cleared. It
        /// returns the single mapped row from QueryOneAsync directly, and returns an empty model
        /// only when an exception is caught and logged.
        /// </summary>
        private async Task<CompanyStockMdl> GetDataStockOnDay(string code)
        {
            var dataReturn = new CompanyStockMdl();
            try
            {
                using (var db = new DbEntities())
                {
                    // The parameter names in the dictionary must match @Code and @Date in the
                    // command text.
                    string strQuery = $"sp_GetDataStockOnDay @Code, @Date";
                    var sqlParams = new Dictionary<string, object>
                    {
                        { "Code", code },
                        {"Date", DateTime.Now.Date }
                    };
                    var dbCommandHelper = new DbCommandHelper(strQuery, sqlParams);
                    return await dbCommandHelper.QueryOneAsync<CompanyStockMdl>(db);
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("exception: " + e.Message + "|" + e.StackTrace, "GetDataStockOnDay");
            }
            return dataReturn;
        }

        /// <summary>
        /// Same pattern as GetDataStockOnDay, but the procedure takes only the code, so the date it
        /// compares against is decided inside the procedure.
        /// </summary>
        private async Task<CompanyStockMdl> GetDataStockBefor7Day(string code)
        {
            var dataReturn = new CompanyStockMdl();
            try
            {
                using (var db = new DbEntities())
                {
                    string strQuery = $"sp_GetDataStockBefor7Day @Code";
                    var sqlParams = new Dictionary<string, object>
                    {
                        { "Code", code },
                    };
                    var dbCommandHelper = new DbCommandHelper(strQuery, sqlParams);
                    return await dbCommandHelper.QueryOneAsync<CompanyStockMdl>(db);
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("exception: " + e.Message + "|" + e.StackTrace, "GetDataStockOnDay");
            }
            return dataReturn;
        }
    }
}
