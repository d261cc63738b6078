/*
 * Reads company-scoped data from the database and shapes it into view models: staff members with
 * their position and group, a page of news items, a tree of shown professions, and finance target
 * figures followed by abbreviation rows. Each method opens and disposes its own DbEntities
 * context, so no state is shared between calls. Company-scoped queries are filtered by the given
 * code. The profession tree is built by recursion, with one query per node whose children are
 * looked up. The finance method converts raw amounts into display strings and numbers the appended
 * rows so they sort after the targets.
 */
using M.Common.Extensions;
using Newtonsoft.Json;
using Zentenor.Models.Entities;
using Zentenor.Models.Enums;
using Zentenor.Models.FormModel.Advertise;
using Zentenor.Models.FormModel.AdvertiseModel;
using Zentenor.Models.FormModel.AdvertisesMdl;
using Zentenor.Models.FormModel.Attribute;
using Zentenor.Models.FormModel.CertificationModel;
using Zentenor.Models.FormModel.CommentModel;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.CommonModel;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Educate;
using Zentenor.Models.FormModel.Finacial;
using Zentenor.Models.FormModel.HomePageModel;
using Zentenor.Models.FormModel.New;
using Zentenor.Models.FormModel.Operation;
using Zentenor.Models.FormModel.Packages;
using Zentenor.Models.FormModel.Personal;
using Zentenor.Models.FormModel.Profession;
using Zentenor.Models.FormModel.ReportMdl;
using Zentenor.Models.FormModel.SystemMdl;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Zentenor.Models.FormModel.CarrierNetWork;
using Zentenor.Models.FormModel.Escolaire;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        /// <summary>
        /// Returns the active staff of the company identified by code, with each person's position
        /// name and order and their group name. IsSuccess is set to true even when the list is
        /// empty.
        /// </summary>
        public BaseModels<List<PersonCompanyMdl>> GetPersonInCompany(string code)
        {
            using (var db = new DbEntities())
            {
                var ltBaseData = new BaseModels<List<PersonCompanyMdl>>();
                IQueryable<personal> personals = db.personals.Where(x => x.is_active == 1);
                // The code match ignores case, so "ABC" and "abc" select the same group
                // memberships.
                IQueryable<personal_group > personalGroups = db.personal_group
                    .Where(x => x.code.ToLower() == code.ToLower()
                        && x.is_active == 1);
                // These are inner joins. A membership with no matching position, or whose group_id
                // matches no company_group_personal row, is dropped from the result instead of
                // appearing with empty fields.
                List<PersonCompanyMdl> tmps = personals.Join(personalGroups, p => p.id, pg => pg.personal_id
                    , (p, pg) => new {
                        p.name,
                        p.personal_code,
                        p.id,
                        p.birthday,
                        p.anh,
                        pg.position_id,
                        pg.group_id
                    })
                    .Join(db.positions, p => p.position_id, pp => pp.id, (p, pp) => new
                    {
                        p.name,
                        p.personal_code,
                        p.id,
                        p.birthday,
                        p.anh,
                        p.group_id,
                        p.position_id,
                        pn=pp.name
                        ,pp.index_view
                    })
                    .Join(db.company_group_personal, p => p.group_id, pp => pp.id,(p,pp)=>new PersonCompanyMdl {
                        Code = code,
                        Name = p.name,
                        PersonalCode = p.personal_code,
                        PersonalId = p.id,
                        Birthday = p.birthday,
                        ImagePath = p.anh,
                        PositionId = p.position_id,
                        PositionName = p.pn,
                        PositionIndex = p.index_view,
                        GroupId = p.group_id.Value,
                        GroupName = pp.group_name
                    })
                    .ToList();
                ltBaseData.IsSuccess = true;
                ltBaseData.DataObject = tmps;
                return ltBaseData;
            }
        }

        /// <summary>
        /// Fills listModel with one page of the company's news, newest first, and sets TotalItems
        /// to the unpaged count. The synchronous query runs on a thread-pool thread through
        /// Task.Run.
        /// </summary>
        public async Task<BasePagingModel<CompanyNewsMdl>> GetPaging(string code, BasePagingModel<CompanyNewsMdl> listModel,string staticDomain)
        {
            return await Task.Run(() =>
            {
                using (var db = new DbEntities())
                {
                    var tmps = db.news.Where(x=>x.code==code).AsQueryable();
                    // With Offset 20 and ItemPerPage 10, this returns items 21 to 30 in descending
                    // date order.
                    List<news> tmp = tmps.OrderByDescending(x => x.date).Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList();
                    listModel.TotalItems = tmps.Count();
                    foreach (var item in tmp)
                    {
                        // Items are appended to the existing DataList, so the caller is expected
                        // to pass a model whose list is empty. A stored file name becomes
                        // staticDomain, a backslash and the name; an empty name gives an empty
                        // string.
                        listModel.DataList.Add(new CompanyNewsMdl
                        {
                            Title = item.title,
                            Content = item.content,
                            Date = item.date.Value,
                            File = string.IsNullOrEmpty(item.files)?"": staticDomain+"\\"+item.files
                        });
                    }
                }
                return listModel;
            });
        }
        /// <summary>
        /// Attaches to the given node the shown, active professions whose parent is tree.id. Only
        /// the first matching child is kept. That child's own subtree is filled in full by
        /// GetChildProfessionTree. The same tree object is returned after being changed.
        /// </summary>
        public async Task<ProfessionTreeMdl> GetProfessionTree(ProfessionTreeMdl tree)
        {
            List<ProfessionTreeMdl> lstTree = new List<ProfessionTreeMdl>();
            using (DbEntities db = new DbEntities())
            {
                    var parents = db
                    .professions
                    .Where(x => x.is_show == 1
                    && x.is_active == (int)ActiveStatus.Active && x.parent_id == tree.id)
                    .Select(x => new
                    {
                        x.id,
                        x.code,
                        x.ff_code,
                        x.name,
                        x.description,
                        x.is_parent
                    });
                // ToList materialises the rows before the projection, so the recursive call runs
                // its own query after this reader has finished. FirstOrDefault keeps at most one
                // child, and its order is whatever the database returns.
                ProfessionTreeMdl tmp = parents.ToList()
                    .Select(x => new ProfessionTreeMdl
                    {
                        id = x.id,
                        parentId = tree.id,
                        code = x.code,
                        ff_code = x.ff_code,
                        name = x.name,
                        description = x.description,
                        isParent = x.is_parent,
                        ltChildShow = GetChildProfessionTree(x.id) // đệ quy gọi hàm
                    })
                    .Where(node => node.parentId == tree.id)
                    .FirstOrDefault();// if exist then get first item else return null           
            if (tmp != null)
            {
                lstTree.Add(tmp);
            }
        }
            // With no matching child this sets an empty list, not null.
            tree.ltChildShow = lstTree;
            return tree;
    }
    /// <summary>
    /// Returns every shown, active profession whose parent is id, each carrying its own children
    /// found by recursion. Recursion ends at a node with no children, so the parent_id chains must
    /// not loop.
    /// </summary>
    private List<ProfessionTreeMdl> GetChildProfessionTree(int id) {
            // Every level of recursion opens a new context, so a tree with n nodes issues about n
            // queries.
            using (DbEntities db = new DbEntities())
            {
                var parents = db
                    .professions
                    .Where(x => x.is_show == 1
                    && x.is_active == (int)ActiveStatus.Active && x.parent_id == id)
                    .Select(x => new
                    {
                        x.id,
                        x.code,
                        x.ff_code,
                        x.name,
                        x.description,
                        x.is_parent
                    });
                    List<ProfessionTreeMdl> lsTmp = parents.ToList().Select(x => new ProfessionTreeMdl
                {
                    id = x.id,
                    parentId = id,
                    code = x.code,
                    ff_code = x.ff_code,
                    name = x.name,
                    description = x.description,
                    isParent = x.is_parent,
                    ltChildShow = GetChildProfessionTree(x.id)
                }).Where(x => x.parentId == id//parent
                ).ToList();
                return lsTmp;// trả về kết quả đệ quy
            }
        
    }

        /// <summary>
        /// Builds the finance rows for a company and year. Targets come first, then the company's
        /// abbreviation rows, which are numbered to follow the targets.
        /// </summary>
        public async Task<BaseListModel<FinanceTargetMdl>> GetFinaceComapnyData(string code,int year)
        {
            // Created outside Task.Run and captured by the lambda, which fills it and returns it.
            var baseModels = new BaseListModel<FinanceTargetMdl>();
            return await Task.Run(async () =>
            {
                using (var db = new DbEntities())
                {
                    var tmps = await db.GetCompanyFinanceInformation(code, year).ToListAsync();
                    foreach (var item in tmps)
                    {
                        // Targets that are null or not positive are skipped entirely.
                        if(item.company_targets!=null && item.company_targets > 0)
                        {
                            var actual = 0D;
                            // Types 1 and 2 are amounts shown in millions, for example 3,000,000
                            // gives 3 and "3.00" after N2 formatting. Type 3 is a growth ratio
                            // shown as a percentage, for example 0.125 gives 12.5. Any other type
                            // leaves actual at 0.
                            if(item.TargetType==1||item.TargetType==2)
                            {
                                actual = (item.company_actual??0)/1000000;
                            }
                            else if(item.TargetType==3)
                            {
                                actual = item.growth??0;
                                actual = actual * 100;
                            }
                            // N2 formatting follows the current culture's separators. Types 1 and
                            // 2 link to the income analysis view, and every other type links to
                            // the targets analysis view. IsTable 1 marks these rows as target
                            // rows.
                            baseModels.DataList.Add(new FinanceTargetMdl
                            {
                                Id = item.id,
                                Name = item.target_name,
                                Plan=((item.company_targets??0)/1000000).ToString("N2"),
                                Actual= actual.ToString("N2"),
                                Order = item.company_index_view??0,
                                DetailLink=item.TargetType==1||item.TargetType==2?"IncomeSurplusAnalysis":"FinanceTargetsAnalysis",
                                Year=year,
                                IsTable=1
                            });
                        }
                    }
                    // Abbreviation rows for the company, sorted by name, which sets the order in
                    // which they are numbered below.
                    var abb = await db.company_abb
                        .Where(x => x.code == code)
                    .Select(x => new
                    {
                        x.index_view,
                        x.company_abb1,
                        x.is_show,
                        x.name,
                        x.nhom
                    })
                        .OrderBy(x => x.name)
                        .ToListAsync();
                    // Finds the highest Order among the added targets, for example 4 from orders
                    // 1, 4 and 2, so the abbreviation rows get 5, 6 and so on. When no targets
                    // were added, numbering starts at 1.
                    var lastTarget = baseModels.DataList.OrderBy(x=>x.Order).LastOrDefault();
                    int orderCt = lastTarget != null ? lastTarget.Order : 0;
                    foreach (var item in abb)
                    {
                        orderCt = orderCt + 1;
                        // Abbreviation rows have a fixed Plan of "0", show the stored abbreviation
                        // text as Actual, and are marked with IsTable 0.
                        baseModels.DataList.Add(new FinanceTargetMdl
                        {
                            Name = item.name,
                            Plan = "0",
                            Actual=item.company_abb1,
                            Order=orderCt,
                            IsTable =0
                        });
                    }
                }
                return baseModels;
            });
        }
    }
}
