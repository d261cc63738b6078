/*
 * Screens stocks for the statistics service. It loads a precomputed list of per-stock rows from
 * Redis for the requested session count, narrows that list with whichever optional range and type
 * filters appear in SearchParams, and maps each remaining row into a formatted display model. The
 * filters run one after another on the same list, and each one produces a new list, so together
 * they act as a logical AND. Along the way the filters set Show* flags on listModel.Data, and only
 * the dividend filter queries the database and joins event data onto the rows. Any exception is
 * logged, and the partly filled listModel is still returned.
 */
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Statistic;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;

namespace Zentenor.Services.Implements
{
    public partial class StatisticService : IStatisticService
    {
        /// <summary>
        /// Fills listModel.DataList in place and returns the same instance; callers read both
        /// DataList and the Show* flags on Data.
        /// </summary>
        public async Task<BaseListModel<BoLocCoPhieu>> BoLocCoPhieu(BaseListModel<BoLocCoPhieu> listModel)
        {
            // Data is reset first so that Show* flags from an earlier use of the same listModel
            // never carry over into this result. Each filter below turns on only the flags for its
            // own group.
            listModel.Data = new BoLocCoPhieu();
            try
            {
                // soPhien is required. A missing value becomes "", which Convert.ToInt32 rejects
                // with a FormatException; the catch logs it and an empty result is returned. The
                // same value is the denominator of the up/down session share further down.
                int soPhien = Convert.ToInt32(listModel.SearchParams["soPhien"]?.ToString() ?? "");
                var validDay = CommonService.GetValidDayStock();
                var data = new List<BoLocCoPhieuStore>();
                // The cache key includes soPhien, so each session count reads its own precomputed
                // dataset; for example, a soPhien of 5 and a soPhien of 20 read two different
                // entries.
                var key = string.Format(RedisKeys.DATA_FOR_FILTER, soPhien);
                var resData = await RedisHelper.Instance.Get<List<BoLocCoPhieuStore>>(key);
                // A cache miss is not treated as an error: the method returns the empty listModel
                // with DataList untouched and writes no log entry.
                if (resData == null)
                {
                    return listModel;
                }
                data = resData;
                // With an empty list every filter is skipped and the mapping loop adds nothing.
                if (data.Count > 0)
                {
                    #region filter

                    // Each filter below runs only when its parameter is non-empty, so an omitted
                    // bound leaves that side of the range open.
                    if (!string.IsNullOrEmpty(listModel.SearchParams["exCode"]?.ToString() ?? ""))
                    {
                        // The exchange code must match exactly, because C# string equality is
                        // ordinal and case-sensitive.
                        data = data.Where(x => x.exCode == (listModel.SearchParams["exCode"]?.ToString() ?? "")).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["idNganh"]?.ToString() ?? ""))
                    {
                        var idNganh = Convert.ToInt32(listModel.SearchParams["idNganh"]?.ToString() ?? "");
                        data = data.Where(x => x.profession_gics_id == idNganh).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["thayDoiGiaTu"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowThayDoiGia = true;
                        var thayDoiGiaTu = Convert.ToDouble(listModel.SearchParams["thayDoiGiaTu"]?.ToString() ?? "");
                        // The percent change over the window is (current price - price X sessions
                        // ago) / current price * 100. For example, 25,000 now and 20,000 before
                        // gives 20, which passes a lower bound of 15. If either price is null, the
                        // lifted arithmetic yields null, the comparison is false, and the row is
                        // dropped.
                        data = data.Where(x => (((x.giaHienTai - x.giaXDay) / x.giaHienTai) * 100) >= (thayDoiGiaTu)).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["thayDoiGiaDen"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowThayDoiGia = true;
                        var thayDoiGiaDen = Convert.ToDouble(listModel.SearchParams["thayDoiGiaDen"]?.ToString() ?? "");
                        // Uses the same formula as the lower bound; supplying both bounds gives an
                        // inclusive range.
                        data = data.Where(x => (((x.giaHienTai - x.giaXDay) / x.giaHienTai) * 100) <= (thayDoiGiaDen)).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["loaiTangGiam"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowThayDoiGia = true;
                        var type = Convert.ToInt32(listModel.SearchParams["loaiTangGiam"]?.ToString() ?? "");
                        // The share threshold is fixed at 80 percent whatever the request says;
                        // only the direction comes from loaiTangGiam.
                        int percent = 80;
                        if (type == 0)
                        {
                            // Type 0 keeps stocks that rose in at least 80 percent of the
                            // sessions; with soPhien 10, a stock needs a slPhienTang of 8 or more.
                            // Any other type value applies the same test to falling sessions.
                            data = data.Where(x => (((double)x.slPhienTang.Value / (double)soPhien) * 100) >= (percent)).ToList();
                        }
                        else
                        {
                            data = data.Where(x => (((double)x.slPhienGiam.Value / (double)soPhien) * 100) >= (percent)).ToList();
                        }
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["kltbTu"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowKlGd = true;
                        var kltbTu = Convert.ToDouble(listModel.SearchParams["kltbTu"]?.ToString() ?? "");
                        // The average traded volume over the window is compared directly, with no
                        // scaling.
                        data = data.Where(x => (x.kltbxPhien) >= (kltbTu)).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["kltbDen"]?.ToString() ?? ""))
                    {
                        var kltbDen = Convert.ToDouble(listModel.SearchParams["kltbDen"]?.ToString() ?? "");
                        data = data.Where(x => (x.kltbxPhien) <= (kltbDen)).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["klgdVuotKltb"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowKlGd = true;
                        var klgdVuotKltb = Convert.ToDouble(listModel.SearchParams["klgdVuotKltb"]?.ToString() ?? "");
                        // The excess of current volume over the average is taken as a share of the
                        // current volume. For example, tongKl 150,000 against an average of
                        // 100,000 gives (50,000 / 150,000) * 100 = 33.33.
                        data = data.Where(x => ((((x.tongKl - x.kltbxPhien) / x.tongKl) * 100)) >= (klgdVuotKltb)).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["rongTu"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowNNMuaBanRong = true;
                        // rongType sets the sign convention shared by rongTu and rongDen: 0 reads
                        // the bounds as net buying, and any other value reads them as net selling.
                        var type = Convert.ToInt32(listModel.SearchParams["rongType"]?.ToString() ?? "");
                        var rongTu = Convert.ToDouble(listModel.SearchParams["rongTu"]?.ToString() ?? "");
                        if (type == 0)
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.rong).GetValueOrDefault() >= (rongTu)).ToList();
                        }
                        else
                        {
                            // In selling mode the bounds are mirrored to negative values. So
                            // rongTu 5 keeps rows whose converted net value is at most -5, and
                            // adding rongDen 20 makes the combined range -20 to -5. A null result
                            // from NumberHelper.GetStockValue counts as 0.
                            data = data.Where(x => NumberHelper.GetStockValue(x.rong).GetValueOrDefault() <= (-rongTu)).ToList();
                        }
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["rongDen"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowNNMuaBanRong = true;
                        var type = Convert.ToInt32(listModel.SearchParams["rongType"]?.ToString() ?? "");
                        var rongDen = Convert.ToDouble(listModel.SearchParams["rongDen"]?.ToString() ?? "");
                        if (type == 0)
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.rong).GetValueOrDefault() <= (rongDen)).ToList();
                        }
                        else
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.rong).GetValueOrDefault() >= (-rongDen)).ToList();
                        }
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["fromPrice"]?.ToString() ?? ""))
                    {
                        var fromPrice = Convert.ToDouble(listModel.SearchParams["fromPrice"]?.ToString() ?? "");
                        // Price bounds are entered in thousands while giaHienTai is compared in
                        // full units, so a bound of 15 is compared against 15,000.
                        data = data.Where(x => (x.giaHienTai) >= (fromPrice * 1000)).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["toPrice"]?.ToString() ?? ""))
                    {
                        var toPrice = Convert.ToDouble(listModel.SearchParams["toPrice"]?.ToString() ?? "");
                        data = data.Where(x => (x.giaHienTai) <= (toPrice * 1000)).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["epsTu"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var epsTu = Convert.ToDouble(listModel.SearchParams["epsTu"]?.ToString() ?? "");
                        // EPS is value_for_eps divided by klLuuHanh, forced to 0 when the share
                        // count is 0 or missing. For example, 1,000,000,000 over 1,000,000 shares
                        // gives 1,000.
                        data = data.Where(x => ((x.klLuuHanh.GetValueOrDefault()) == 0 ? 0 : ((x.value_for_eps) / (x.klLuuHanh.GetValueOrDefault()))) >= epsTu).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["epsDen"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var epsDen = Convert.ToDouble(listModel.SearchParams["epsDen"]?.ToString() ?? "");
                        data = data.Where(x => ((x.klLuuHanh.GetValueOrDefault()) == 0 ? 0 : ((x.value_for_eps) / (x.klLuuHanh.GetValueOrDefault()))) <= epsDen).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["peTu"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var peTu = Convert.ToDouble(listModel.SearchParams["peTu"]?.ToString() ?? "");
                        // P/E first requires a non-zero value_for_eps and a non-zero share count,
                        // so stocks with no EPS basis are excluded instead of being treated as 0.
                        // The ratio is price / EPS; for example, 20,000 / 1,000 = 20, which passes
                        // a peTu of 15.
                        data = data.Where(x => (x.value_for_eps ?? 0) != 0 && x.klLuuHanh.GetValueOrDefault() != 0 && (((x.giaHienTai) / ((x.klLuuHanh.GetValueOrDefault()) == 0 ? 0 : ((x.value_for_eps) / (x.klLuuHanh.GetValueOrDefault()))))) >= peTu).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["peDen"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var peDen = Convert.ToDouble(listModel.SearchParams["peDen"]?.ToString() ?? "");
                        data = data.Where(x => (x.value_for_eps ?? 0) != 0 && x.klLuuHanh.GetValueOrDefault() != 0 && (((x.giaHienTai) / ((x.klLuuHanh.GetValueOrDefault()) == 0 ? 0 : ((x.value_for_eps) / (x.klLuuHanh.GetValueOrDefault()))))) <= peDen).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["vonHoaTu"]?.ToString() ?? ""))
                    {
                        var vonHoaTu = Convert.ToDouble(listModel.SearchParams["vonHoaTu"]?.ToString() ?? "");
                        // Market cap is multiplied by 1000 before NumberHelper.GetStockValue,
                        // which is the same conversion the output column uses, so the bounds
                        // compare against the value that is displayed.
                        data = data.Where(x => (NumberHelper.GetStockValue(x.vonHoa * 1000).GetValueOrDefault()) >= vonHoaTu).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["vonHoaDen"]?.ToString() ?? ""))
                    {
                        var vonHoaDen = Convert.ToDouble(listModel.SearchParams["vonHoaDen"]?.ToString() ?? "");
                        data = data.Where(x => (NumberHelper.GetStockValue(x.vonHoa * 1000).GetValueOrDefault()) <= vonHoaDen).ToList();
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["doanhThu4QuyTu"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var doanhThu4QuyTu = Convert.ToDouble(listModel.SearchParams["doanhThu4QuyTu"]?.ToString() ?? "");
                        // A doanhThuType of "0" filters on doanhthuquygannhat, and any other
                        // value, including a missing one, filters on value_for_ps. The mapping
                        // loop reads the same parameter, so the column shown matches the column
                        // filtered.
                        if ((listModel.SearchParams["doanhThuType"]?.ToString() ?? "") == "0")
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.doanhthuquygannhat).GetValueOrDefault() >= doanhThu4QuyTu).ToList();
                        }
                        else
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.value_for_ps).GetValueOrDefault() >= doanhThu4QuyTu).ToList();

                        }
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["doanhThu4QuyDen"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var doanhThu4QuyDen = Convert.ToDouble(listModel.SearchParams["doanhThu4QuyDen"]?.ToString() ?? "");
                        if ((listModel.SearchParams["doanhThuType"]?.ToString() ?? "") == "0")
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.doanhthuquygannhat).GetValueOrDefault() <= doanhThu4QuyDen).ToList();
                        }
                        else
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.value_for_ps).GetValueOrDefault() <= doanhThu4QuyDen).ToList();

                        }
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["loiNhuan4QuyTu"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var loiNhuan4QuyTu = Convert.ToDouble(listModel.SearchParams["loiNhuan4QuyTu"]?.ToString() ?? "");
                        // loiNhuanType chooses between loinhuanquygannhat and value_for_eps in the
                        // same way and is read again when LoiNhuan4Quy is formatted.
                        if ((listModel.SearchParams["loiNhuanType"]?.ToString() ?? "") == "0")
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.loinhuanquygannhat).GetValueOrDefault() >= loiNhuan4QuyTu).ToList();
                        }
                        else
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.value_for_eps).GetValueOrDefault() >= loiNhuan4QuyTu).ToList();

                        }
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["loiNhuan4QuyDen"]?.ToString() ?? ""))
                    {
                        listModel.Data.ShowCstc = true;
                        var loiNhuan4QuyDen = Convert.ToDouble(listModel.SearchParams["loiNhuan4QuyDen"]?.ToString() ?? "");
                        if ((listModel.SearchParams["loiNhuanType"]?.ToString() ?? "") == "0")
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.loinhuanquygannhat).GetValueOrDefault() <= loiNhuan4QuyDen).ToList();
                        }
                        else
                        {
                            data = data.Where(x => NumberHelper.GetStockValue(x.value_for_eps).GetValueOrDefault() <= loiNhuan4QuyDen).ToList();

                        }
                    }
                    if (!string.IsNullOrEmpty(listModel.SearchParams["hasChiaCoTuc"]?.ToString() ?? ""))//mệnh giá
                    {
                        listModel.Data.ShowEvent = true;
                        var hasChiaCoTuc = Convert.ToInt32(listModel.SearchParams["hasChiaCoTuc"]?.ToString() ?? "");
                        var fromDate = DateTime.Now.AddYears(-1);
                        // The context is created only for this filter and disposed by the using
                        // block after the query; every other filter works only on the cached list.
                        using (var dbContext = new DbEntities())
                        {
                            // Events_GetHasChiaCoTuc is called with the requested value bound to
                            // @priceVnd, and its rows supply code, price_vnd and date_gd_khq for
                            // the join.
                            var query = @"Events_GetHasChiaCoTuc @priceVnd";
                            Dictionary<string, object> dict = new Dictionary<string, object>();
                            dict["priceVnd"] = hasChiaCoTuc;
                            var listEvent = await new DbCommandHelper(query, dict).QueryAllAsync<EventHasChiaCoTucStore>(dbContext);

                            // This is an inner join on code: stocks without a matching event row
                            // are dropped, and a code with several event rows appears once per
                            // row. Rows are rebuilt field by field, so any new field added to
                            // BoLocCoPhieuStore must also be copied here. Otherwise it holds its
                            // default value for any filter placed after this one and for the
                            // mapping loop.
                            data = data.Join(listEvent, p => p.code, q => q.code,
                                      (p, q) => new BoLocCoPhieuStore
                                      {
                                          code = p.code,
                                          exCode = p.exCode,
                                          companyName = p.companyName,
                                          profession_gics_id = p.profession_gics_id,
                                          giaHienTai = p.giaHienTai,
                                          tongKl = p.tongKl,
                                          vonHoa = p.vonHoa,
                                          klLuuHanh = p.klLuuHanh,
                                          giaXDay = p.giaXDay,
                                          value_for_eps = p.value_for_eps,
                                          value_for_ps = p.value_for_ps,
                                          slPhienTang = p.slPhienTang,
                                          slPhienGiam = p.slPhienGiam,
                                          rong = p.rong,
                                          kltbxPhien = p.kltbxPhien,
                                          loinhuanquygannhat = p.loinhuanquygannhat,
                                          doanhthuquygannhat = p.doanhthuquygannhat,
                                          price_vnd = q.price_vnd,
                                          date_gd_khq = q.date_gd_khq.ToString("dd/MM/yyyy"),
                                      }).ToList();


                        }
                    }
                    #endregion
                }

                // RowIndex numbers the rows after filtering, starting at 1, so it reflects the
                // position in the result rather than in the cached list.
                var index = 1;


                foreach (var row in data)
                {
                    var model = new BoLocCoPhieu();
                    model.RowIndex = index++;
                    model.Code = row.code;
                    model.ExCode = row.exCode;
                    model.CompanyName = row.companyName;
                    // Uses the same vonHoa * 1000 conversion as the market cap filter, formatted
                    // with two decimals under the current culture.
                    model.VonHoa = NumberHelper.GetStockValue((row.vonHoa.GetValueOrDefault() * 1000)).GetValueOrDefault().ToString("N2");
                    // Price is shown in full units with no decimals, unlike the thousands used for
                    // the price bounds.
                    model.Price = row.giaHienTai.GetValueOrDefault().ToString("N0");
                    // This guard prevents a division by zero; when the price is 0 or missing,
                    // PerChangexDay is left unset on the model.
                    if (row.giaHienTai.GetValueOrDefault() != 0)
                    {
                        var valConvert = (((row.giaHienTai.GetValueOrDefault() - row.giaXDay.GetValueOrDefault()) / row.giaHienTai.Value) * 100);
                        model.PerChangexDay = valConvert.ToString("N2");
                    }
                    model.KLGD = row.tongKl.GetValueOrDefault().ToString("N0");
                    model.KLTB5 = row.kltbxPhien.GetValueOrDefault().ToString("N0");
                    if (row.tongKl.GetValueOrDefault() != 0)
                    {
                        // Uses the same excess-volume percentage as the filter and is skipped when
                        // tongKl is 0 or missing.
                        model.PercentKlgdVuotKlTb = (((row.tongKl.Value - row.kltbxPhien.GetValueOrDefault()) / row.tongKl.Value) * 100).ToString("N2");
                    }
                    model.SlCpTang = row.slPhienTang.GetValueOrDefault().ToString("N0");
                    model.SlCpGiam = row.slPhienGiam.GetValueOrDefault().ToString("N0");
                    model.Rong = NumberHelper.GetStockValue(row.rong).GetValueOrDefault().ToString("N2");
                    // EPS and P/E are recomputed here with the same formulas the filters use; PE
                    // stays unset when EPS is 0.
                    double eps = 0;
                    if (row.klLuuHanh.GetValueOrDefault() != 0)
                    {
                        eps = row.value_for_eps.GetValueOrDefault() / row.klLuuHanh.GetValueOrDefault();
                    }
                    model.EPS = eps.ToString("N2");
                    if (eps != 0)
                    {
                        model.PE = (row.giaHienTai.GetValueOrDefault() / eps).ToString("N2");
                    }
                    if ((listModel.SearchParams["doanhThuType"]?.ToString() ?? "") == "0")
                    {
                        model.DoanhThu4Quy = NumberHelper.GetStockValue(row.doanhthuquygannhat).GetValueOrDefault().ToString("N2");
                    }
                    else
                    {
                        model.DoanhThu4Quy = NumberHelper.GetStockValue(row.value_for_ps).GetValueOrDefault().ToString("N2");

                    }
                    if ((listModel.SearchParams["loiNhuanType"]?.ToString() ?? "") == "0")
                    {
                        model.LoiNhuan4Quy = NumberHelper.GetStockValue(row.loinhuanquygannhat).GetValueOrDefault().ToString("N2");
                    }
                    else
                    {
                        model.LoiNhuan4Quy = NumberHelper.GetStockValue(row.value_for_eps).GetValueOrDefault().ToString("N2");
                    }

                    // price_vnd and date_gd_khq are filled only by the dividend join, so they are
                    // copied only when that filter ran.
                    if (listModel.Data.ShowEvent)
                    {
                        model.PriceVnd = row.price_vnd.ToString("N0");//mệnh giá
                        model.DateHdKhq = row.date_gd_khq;//ngày giao dịch không hưởng quyền
                    }
                    listModel.DataList.Add(model);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with their message and stack trace. DataList keeps whatever
                // rows were added before the failure.
                LogHelper.WriteLog("Lỗi BoLocCoPhieu: " + ex.Message + "|" + ex.StackTrace, "StatisticService/BoLocCoPhieu", 2);
            }
            // Returned on every path, including a cache miss and a failure, so callers never
            // receive null.
            return listModel;
        }
    }
}
