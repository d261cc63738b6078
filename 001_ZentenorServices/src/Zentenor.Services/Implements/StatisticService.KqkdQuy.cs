/*
 * Builds a five-quarter table of values for one code. It works out five consecutive quarters that
 * end at the requested quarter, oldest first, and writes their labels into SearchParams. It then
 * runs the BctcKqkdQuy stored procedure with those year and quarter pairs. The returned rows are
 * flattened into DataList in parent-before-child order, up to five levels deep, with every value
 * scaled down. Errors are not thrown; they are reported through ErrCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.History;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;

namespace Zentenor.Services.Implements
{
    public partial class StatisticService : IStatisticService
    {
        /// <summary>
        /// Returns an empty DataList when code is empty, when year is missing or when year is later
        /// than the current year. Any exception leaves ErrCode set to "01". The result is always a
        /// list, never null.
        /// </summary>
        public async Task<BaseListModel<Bctc>> GetBctcKqkdQuy(string code, int? year, int? quy)
        {
            var dataReturn = new BaseListModel<Bctc>();
            // The five label keys are set to empty before any check, so callers can read y1 to y5
            // even after an early return or a failure.
            dataReturn.SearchParams["y1"] = "";
            dataReturn.SearchParams["y2"] = "";
            dataReturn.SearchParams["y3"] = "";
            dataReturn.SearchParams["y4"] = "";
            dataReturn.SearchParams["y5"] = "";
            try
            {
                // Only future years are rejected. The current year passes with any quarter, even
                // one that has not ended yet.
                if (string.IsNullOrEmpty(code) || !year.HasValue || year > DateTime.Now.Year)
                {
                    return dataReturn;
                }

                // A missing quarter defaults to 4, which gives a window of Q4 of the previous year
                // through Q4 of the requested year. A value outside 1 to 4 matches none of the
                // branches below, so every year and quarter stays 0 and the labels read "Q 0 0".
                quy = quy ?? 4;

                var yearCurrent = year.Value;
                var yearPrev = yearCurrent - 1;
                var quyPrev = 0;

                var quyActive = 0;

                var year1 = 0;
                var year2 = 0;
                var year3 = 0;
                var year4 = 0;
                var year5 = 0;

                var q1 = 0;
                var q2 = 0;
                var q3 = 0;
                var q4 = 0;
                var q5 = 0;

                // Each branch lists the five quarters ending at the requested one, oldest first,
                // so slot 1 and slot 5 are the same quarter one year apart. For example, with quy
                // 2 and year Y, the slots are Q2 Y-1, Q3 Y-1, Q4 Y-1, Q1 Y and Q2 Y.
                if (quy == 4)
                {
                    year1 = yearPrev;
                    year2 = year3 = year4 = year5 = yearCurrent;
                    q1 = 4;
                    q2 = 1;
                    q3 = 2;
                    q4 = 3;
                    q5 = 4;
                }

                if (quy == 3)
                {
                    year1 = year2 = yearPrev;
                    year3 = year4 = year5 = yearCurrent;
                    q1 = 3;
                    q2 = 4;
                    q3 = 1;
                    q4 = 2;
                    q5 = 3;
                }

                if (quy == 2)
                {
                    year1 = year2 = year3 = yearPrev;
                    year4 = year5 = yearCurrent;
                    q1 = 2;
                    q2 = 3;
                    q3 = 4;
                    q4 = 1;
                    q5 = 2;
                }

                if (quy == 1)
                {
                    year1 = year2 = year3 = year4 = yearPrev;
                    year5 = yearCurrent;
                    q1 = 1;
                    q2 = 2;
                    q3 = 3;
                    q4 = 4;
                    q5 = 1;
                }


                // year1 is yearPrev in every branch, so (yx, qx) repeats slot 1 and (yy, qy)
                // repeats slot 5. Together they pass the procedure the same quarter in two
                // consecutive years.
                quyPrev = q1;
                quyActive = q5;

                // Label N belongs to column VN of each row. For quy 4 and year Y, y1 is "Q 4 Y-1"
                // and y5 is "Q 4 Y".
                dataReturn.SearchParams["y1"] = "Q " + q1 + " " + year1;
                dataReturn.SearchParams["y2"] = "Q " + q2 + " " + year2;
                dataReturn.SearchParams["y3"] = "Q " + q3 + " " + year3;
                dataReturn.SearchParams["y4"] = "Q " + q4 + " " + year4;
                dataReturn.SearchParams["y5"] = "Q " + q5 + " " + year5;

                // The context is disposed when this block exits, so the query has to be fully
                // awaited inside it.
                using (var dbContext = new DbEntities())
                {

                    // Every @name in the command text is given a value under the same key in the
                    // dictionary, without the @. A renamed parameter must change in both places.
                    var cmd = new DbCommandHelper("BctcKqkdQuy @code, @yx, @yy, @qx, @qy, @y1, @q1, @y2, @q2, @y3, @q3, @y4, @q4, @y5, @q5",
                        new Dictionary<string, object>
                        {
                            {"code", code},
                            {"yx", yearPrev},
                            {"yy", yearCurrent},
                            {"qx", quyPrev},
                            {"qy", quyActive},
                            {"y1", year1},
                            {"q1", q1},
                            {"y2", year2},
                            {"q2", q2},
                            {"y3", year3},
                            {"q3", q3},
                            {"y4", year4},
                            {"q4", q4},
                            {"y5", year5},
                            {"q5", q5}
                        });

                    var listStore = await cmd.QueryAllAsync<BctcStore>(dbContext);

                    // An empty result leaves DataList empty with ErrCode unset, while the labels
                    // stay filled.
                    if (listStore.Count > 0)
                    {
                        // Rows with cid 0 are the roots. The other rows are split by their childs
                        // value, from 1 to 4. A row with cid not 0 and childs outside 1 to 4 is
                        // never output. The same happens to a row whose cgid matches no row one
                        // level up.
                        var itemMarkets = listStore.Where(x => x.cid == 0).ToList();
                        var itemChilds1 = listStore.Where(x => x.cid != 0 && x.childs == 1).ToList();
                        var itemChilds2 = listStore.Where(x => x.cid != 0 && x.childs == 2).ToList();
                        var itemChilds3 = listStore.Where(x => x.cid != 0 && x.childs == 3).ToList();
                        var itemChilds4 = listStore.Where(x => x.cid != 0 && x.childs == 4).ToList();
                        // Every value is divided by 1,000,000, so 2,500,000,000 comes out as
                        // 2,500.
                        var divider = 1000000; //value QUAN TRONG - Nhan hay chia

                        // Each root is added and then immediately followed by all of its
                        // descendants. DataList is therefore a depth-first listing in the order
                        // the procedure returned the rows.
                        foreach (var item in itemMarkets)
                        {
                            dataReturn.DataList.Add(new Bctc
                            {
                                Id = item.id,
                                ParentId = 0,
                                Name = item.name,
                                Level = item.cate_level,
                                V1 = item.v1 / divider,
                                V2 = item.v2 / divider,
                                V3 = item.v3 / divider,
                                V4 = item.v4 / divider,
                                V5 = item.v5 / divider,
                            });

                            // A level-1 row is attached to a root when its cgid equals that root's
                            // id. ParentId is then taken from the enclosing row, and it always
                            // equals that cgid.
                            foreach (var itemChild1 in itemChilds1.Where(x => x.cgid == item.id))
                            {
                                dataReturn.DataList.Add(new Bctc
                                {
                                    Id = itemChild1.id,
                                    ParentId = item.id,
                                    Name = itemChild1.name,
                                    Level = itemChild1.cate_level,
                                    V1 = itemChild1.v1 / divider,
                                    V2 = itemChild1.v2 / divider,
                                    V3 = itemChild1.v3 / divider,
                                    V4 = itemChild1.v4 / divider,
                                    V5 = itemChild1.v5 / divider,
                                });

                                // The same cgid-to-id rule applies here, with level-2 rows matched
                                // against the current level-1 row.
                                foreach (var itemChild2 in itemChilds2.Where(x => x.cgid == itemChild1.id))
                                {
                                    dataReturn.DataList.Add(new Bctc
                                    {
                                        Id = itemChild2.id,
                                        ParentId = itemChild1.id,
                                        Name = itemChild2.name,
                                        Level = itemChild2.cate_level,
                                        V1 = itemChild2.v1 / divider,
                                        V2 = itemChild2.v2 / divider,
                                        V3 = itemChild2.v3 / divider,
                                        V4 = itemChild2.v4 / divider,
                                        V5 = itemChild2.v5 / divider,
                                    });

                                    // Level-3 rows are matched against the current level-2 row.
                                    foreach (var itemChild3 in itemChilds3.Where(x => x.cgid == itemChild2.id))
                                    {
                                        dataReturn.DataList.Add(new Bctc
                                        {
                                            Id = itemChild3.id,
                                            ParentId = itemChild2.id,
                                            Name = itemChild3.name,
                                            Level = itemChild3.cate_level,
                                            V1 = itemChild3.v1 / divider,
                                            V2 = itemChild3.v2 / divider,
                                            V3 = itemChild3.v3 / divider,
                                            V4 = itemChild3.v4 / divider,
                                            V5 = itemChild3.v5 / divider,
                                        });

                                        // Level 4 is the deepest one read, so these rows are added
                                        // without looking for any children.
                                        foreach (var itemChild4 in itemChilds4.Where(x => x.cgid == itemChild3.id))
                                        {
                                            dataReturn.DataList.Add(new Bctc
                                            {
                                                Id = itemChild4.id,
                                                ParentId = itemChild3.id,
                                                Name = itemChild4.name,
                                                Level = itemChild4.cate_level,
                                                V1 = itemChild4.v1 / divider,
                                                V2 = itemChild4.v2 / divider,
                                                V3 = itemChild4.v3 / divider,
                                                V4 = itemChild4.v4 / divider,
                                                V5 = itemChild4.v5 / divider,
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The error code is set no matter where the failure happened. Labels and any rows
                // added before the exception stay in the returned result.
                dataReturn.ErrCode = "01";
            }

            // The same object is returned on success, on empty input and on error, and callers
            // tell these apart by ErrCode and DataList.
            return dataReturn;
        }
    }
}
