/*
 * Serves company pages with a company profile, its legal representatives, peer companies in
 * related GICS industries, paged news, the industry tree and balance-sheet indicators. Each public
 * method wraps its database work in a loader delegate that opens its own DbEntities context. It
 * passes that delegate to RedisHelper.Instance together with a key formatted from a
 * KeyCompanyControl template and a time span: 10 seconds, or 30 minutes for the industry tree.
 * Errors are caught and returned as a result with ErrCode "01" or IsSuccess false, or as an empty
 * list. Peer lookup runs GetCompanyLikeProfeesion, which climbs the industry hierarchy through
 * GetProfeesionParent, and LoadCompanyStockLikeProfession then fetches stock data for each peer
 * through stockService.
 */
using M.Common.Helpers;
using Zentenor.Models.Entities;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.Company;
using Zentenor.Models.FormModel.Finacial;
using Zentenor.Models.FormModel.Personal;
using Zentenor.Models.FormModel.Profession;
using Zentenor.Models.Helpers;
using Zentenor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;
using KeyCompanyControl = Zentenor.Models.Helpers.GenerateKeyRedis.KeyCompanyControl;

namespace Zentenor.Services.Implements
{
    public partial class CompanyService : ICompanyService
    {
        /// <summary>
        /// Builds a Color with alpha 1 and red, green and blue each drawn from 0 to 255 inclusive,
        /// because Random.Next(256) never returns 256.
        /// </summary>
        Color RandomColor(Random random)
        {
            return Color.FromArgb(1, random.Next(256), random.Next(256), random.Next(256));
        }

        /// <summary>
        /// Formats a color as #RRGGBB with two uppercase hex digits per channel and drops alpha.
        /// For example, R=255, G=8, B=0 gives "#FF0800".
        /// </summary>
        static string HexConverter(Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        #region Thong tin cong ty

        /// <summary>
        /// Returns the active company whose code matches case-insensitively, with its GICS and
        /// NAICS industry names. An unknown code yields a default-constructed model rather than one
        /// with ErrCode "00". Any exception yields ErrCode "01" with the exception message.
        /// </summary>
        public async Task<CompanyInforMdl> LoadInforCompany(string code)
        {
            try
            {
                // This only builds a deferred loader, and no query runs until RedisHelper invokes
                // it. Each run uses a fresh context that is disposed when the lambda finishes.
                Func<Task<CompanyInforMdl>> dlgData = async () =>
                {
                    using (var db = new DbEntities())
                    {
                        // Both sides are lowercased, so "abc" and "ABC" find the same row.
                        // is_active must equal 1, and FirstOrDefault picks one row if several
                        // match.
                        var data = await db.business_company.FirstOrDefaultAsync(x => x.code.ToLower() == code.ToLower()
                        && x.is_active == 1);

                        // Callers get an object rather than null when the code is unknown or
                        // inactive.
                        if (data == null)
                        {
                            return new CompanyInforMdl();
                        }

                        //Thêm nganh GIC/NAIC
                        var dataGics = await db.professions.FirstOrDefaultAsync(x => x.id == data.profession_gics_id
                        && x.is_active == 1);

                        // Either industry lookup returns null when the id has no active
                        // profession. The mapping below then leaves that name null, and
                        // NganhGICSId becomes 0.
                        var dataNaics = await db.professions.FirstOrDefaultAsync(x => x.id == data.profession_naics_id
                        && x.is_active == 1);

                        // Nullable columns get defaults: 0 for numbers, an empty string for text
                        // and 1 January 1900 for dates. KLNiemYet repeats first_cp_ny, and KyQuy
                        // is true only when ky_quy is 1. The three ownership fractions are
                        // multiplied by 100, so a stored 0.25 becomes 25.
                        CompanyInforMdl model = new CompanyInforMdl
                        {
                            ErrCode = "00",
                            Message = string.Empty,
                            DataObject = new CompanyInfor
                            {
                                Code = data.code,
                                CurrentCapital = data.current_capital ?? 0,
                                CurrentCPNY = data.current_cp_ny ?? 0,
                                Email = data.email ?? string.Empty,
                                EnName = data.en_name ?? string.Empty,
                                FirstClosePrice = data.first_close_price ?? 0.0,
                                FirstCPNY = data.first_cp_ny ?? 0,
                                KLNiemYet = data.first_cp_ny ?? 0,
                                FirstTradeDate = data.first_trade_date ?? new DateTime(1900, 1, 1),
                                KyQuy = (data.ky_quy ?? 0) == 1,
                                LastScanCore = data.last_scan_core ?? new DateTime(1900, 1, 1),
                                LoadingCPNY = data.loading_cp_ny ?? 0,
                                Location = data.localtion ?? string.Empty,
                                Logo = data.logo ?? string.Empty,
                                MSKinhDoanh = data.ms_kinhdoanh ?? string.Empty,
                                Name = data.name,
                                Phone = data.phone ?? string.Empty,
                                PublishPersonal = data.nguoi_cong_bo ?? string.Empty,
                                PublishPersonalRule = data.nguoi_dai_dien_phap_luat ?? string.Empty,
                                SanGD = data.exchange_name ?? string.Empty,
                                ShortDescription = data.short_description ?? string.Empty,
                                ShortDescriptionFireant = data.short_description_fireant ?? string.Empty,
                                DescriptionCafef = data.description_cafef ?? string.Empty,
                                Website = data.website ?? string.Empty,
                                NganhGICS = dataGics == null ? null : dataGics.name,
                                NganhGICSId = dataGics == null ? 0 : dataGics.id,
                                NganhNAICS = dataNaics == null ? null :dataNaics.name,
                                ForeignOwnership = (data.foreign_ownership ?? 0) * 100,
                                StateOwnership = (data.state_ownership ?? 0) * 100,
                                OtherOwnership = (data.other_ownership ?? 0) * 100,
                                EmployeeCount = data.employee_count ?? 0,
                                BusinessAreas = data.business_areas ?? string.Empty,
                                BCTCType = data.bctc_type,
                            }
                        };
                        return model;
                    }
                };

                // The key is the LoadInforCompany template formatted with the code exactly as
                // passed in. Codes that differ only in case therefore produce different keys, even
                // though the query matches them alike.
                return await RedisHelper.Instance.GetAsync<CompanyInforMdl>(
                    String.Format(KeyCompanyControl.LoadInforCompany, code), dlgData, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                // Reached when the queries, the mapping or the RedisHelper call throw; only the
                // exception message is kept.
                return new CompanyInforMdl()
                {
                    ErrCode = "01",
                    Message = ex.Message,
                };
            }
        }

        /// <summary>
        /// Returns peer companies as (code, company name, stock info) tuples. It asks
        /// GetCompanyLikeProfeesion for (code, exchange name, name) tuples, then awaits
        /// stockService.GetCompanyStockInfo for each one, passing the code and the exchange name.
        /// </summary>
        public async Task<List<(string, string, CompanyStockMdl)>> LoadCompanyStockLikeProfession(int professionId, string code)
        {
            try
            {
                var ltStockLikeProfess = new List<(string, string, CompanyStockMdl)>();
                var ltCodeLinkProfession = GetCompanyLikeProfeesion(professionId, code);
                // A null peer list is treated as empty, so the loop below does nothing and an
                // empty list is returned.
                if (ltCodeLinkProfession == null) ltCodeLinkProfession = new List<(string, string, string)>();
                // Lookups are awaited one after another, so total time grows with the number of
                // peers, which is at most four.
                foreach (var item in ltCodeLinkProfession)
                {
                    //Thêm sàn
                    var stockModel = await stockService.GetCompanyStockInfo(item.Item1, item.Item2);
                    // The exchange name is used only for the stock lookup and is not kept in the
                    // returned tuple.
                    ltStockLikeProfess.Add((item.Item1, item.Item3, stockModel));
                }
                return ltStockLikeProfess;
            }
            catch
            {
                // A failure in any single peer's lookup discards the whole list and returns an
                // empty one.
                return new List<(string, string, CompanyStockMdl)>();
            }
        }

        /// <summary>
        /// Lấy danh sách công ty cùng nghành nghề và sàn.
        /// Lấy từ gần tới xa phân cấp nghề nghiệp.
        /// </summary>
        /// <param name="professionId"></param>
        /// <param name="code">Mã công ty</param>
        /// <returns></returns>
        public List<(string, string, string)> GetCompanyLikeProfeesion(int professionId, string code)
        {
            try
            {
                Func<List<(string, string, string)>> dlgData = () =>
                {
                    var ltCompany = new List<(string, string, string)>();
                    // Gets the chain from professionId up through its ancestors, each paired with
                    // its distance: the starting id has index 1, its parent 2, and so on.
                    var idProfess = GetProfeesionParent(professionId);
                    var ltProfessParent = idProfess.Select(x => new ProfessIndex
                    {
                        ProfessId = x.Item1,
                        Index = x.Item2
                    }).ToList();
                    using (var db = new DbEntities())
                    {
                        // Only companies whose exchange_id is 1, 2 or 5 are considered. A null
                        // exchange_id is compared as 0 and so excluded.
                        List<int> listEx = new List<int>
						{
							1, 2, 5
						};
                        var ltpro = ltProfessParent.Select(x => x.ProfessId);
                        // The Where runs in the database and keeps active companies other than the
                        // requested code whose GICS id lies anywhere in the chain. AsEnumerable
                        // then moves to memory so the rows can be joined to the ProfessIndex list,
                        // which attaches each company's distance Index. With the chain
                        // [(7,1),(3,2)], a company in industry 3 gets Index 2.
                        var ltAllCompanyCode = db.business_company
                            .Where(x => x.is_active == 1
                            && (x.code ?? string.Empty) != code
                            && listEx.Contains(x.exchange_id ?? 0) && ltpro.Contains(x.profession_gics_id ?? 0))
                            .AsEnumerable()
                            .Join(ltProfessParent, c => c.profession_gics_id ?? 0, l => l.ProfessId, (c, l) => new
                            {
                                c.code,
                                l.Index,
                                c.exchange_name,
                                c.name,
                            });

                        // Any enumerates the lazy join, and no candidates gives an empty list. The
                        // ordering below enumerates it again. Ties within an Index are shuffled by
                        // a fresh Guid string per item. With two companies at Index 1 and five at
                        // Index 2, both Index 1 companies are kept plus two random Index 2 ones.
                        if (ltAllCompanyCode == null || !ltAllCompanyCode.Any()) return ltCompany;
                        // sắp xếp tăng dần index và random lấy 4 bản ghi.
                        ltCompany = ltAllCompanyCode.OrderBy(x => x.Index).ThenBy(c => Guid.NewGuid().ToString()).Take(4).Select(x => (x.code, x.exchange_name, x.name)).ToList();
                    }

                    return ltCompany;
                };

                // The key combines the code and professionId, and the value is a list of (code,
                // exchange_name, name) tuples.
                return RedisHelper.Instance.Get<List<(string, string, string)>>(
                    String.Format(KeyCompanyControl.GetCompanyLikeProfeesion, code, professionId), dlgData, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                // An error gives an empty list, which looks the same to callers as a company with
                // no peers.
                return new List<(string, string, string)>();
            }
        }

        /// <summary>
        /// Returns the people linked to the company through company_management rows with
        /// person_type 3. Both the link row and the company must be active. Codes are lowercased
        /// and trimmed on both sides, so " abc " matches "ABC".
        /// </summary>
        public BaseModels<List<PersonCompanyMdl>> LoadInforPersonal(string code)
        {
            // Created outside the loader so the catch block can fill in and return the same object
            // the loader would have populated.
            var ltBaseData = new BaseModels<List<PersonCompanyMdl>>();
            try
            {
                Func<BaseModels<List<PersonCompanyMdl>>> dlgData = () =>
                {
                    using (var db = new DbEntities())
                    {
                        //2: nguoi phat ngon
                        //3: nguoi dai dien phap luat
                        var data = (from p in db.company_management
                                    join c in db.business_company on p.company_id equals c.id
                                    where p.person_type == 3
                                    && p.is_active == Convert.ToByte(Models.Constant.ActiveStatus.Actived)
                                    && c.is_active == Convert.ToByte(Models.Constant.ActiveStatus.Actived)
                                    && c.code.ToLower().Trim() == code.ToLower().Trim()
                                    select new
                                    {
                                        // Nulls become empty strings in the SQL projection, so
                                        // every field of the result is non-null.
                                        FullImg = p.full_img ?? string.Empty,
                                        Name = p.full_name ?? string.Empty,
                                        Position = p.position ?? string.Empty,
                                        Introduct = p.introduction ?? string.Empty
                                    }).ToList();

                        // Copies the materialised rows into PersonCompanyMdl in memory. No match
                        // gives an empty list with IsSuccess true.
                        var personCompany = data.Select(x => new PersonCompanyMdl
                        {
                            FullImg = x.FullImg,
                            Name = x.Name,
                            Position = x.Position,
                            Introduct = x.Introduct
                        }).ToList();
                        ltBaseData.IsSuccess = true;
                        ltBaseData.DataObject = personCompany;
                        ltBaseData.Message = string.Empty;
                        return ltBaseData;
                    }
                };

                // The key is the CompanyProfileTab template formatted with the code as passed in.
                return RedisHelper.Instance.Get<BaseModels<List<PersonCompanyMdl>>>(
                    String.Format(KeyCompanyControl.CompanyProfileTab, code), dlgData, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                // On failure the shared object comes back with IsSuccess false, ErrCode "01" and
                // the exception message.
                ltBaseData.IsSuccess = false;
                ltBaseData.Message = ex.Message;
                ltBaseData.ErrCode = "01";
                return ltBaseData;
            }
        }

        #endregion

        #region Co dong, tin tuc

        /// <summary>
        /// Lấy thông tin tin tức
        /// </summary>
        /// <param name="listModel"></param>
        /// <returns></returns>
        public BasePagingModel<CompanyNewsMdl> GetCompanyNews(BasePagingModel<CompanyNewsMdl> listModel)
        {
            // Reads Code from listModel.SearchParams and fills the caller's listModel with one
            // page of that code's news, newest first, plus the total count. The same instance is
            // passed into the loader and returned.
            try
            {
                // static_domain from app settings is prefixed to each attachment path below.
                var staticDomain = ConfigurationManager.AppSettings["static_domain"];
                var code = listModel.SearchParams["Code"].ToString();

                Func<BasePagingModel<CompanyNewsMdl>> dlgData = () =>
                {
                    using (var db = new DbEntities())
                    {
                        // The filter stays an IQueryable, so the page query and the Count below
                        // are each translated to SQL and run separately.
                        var data = db.news.Where(x => x.code == code).AsQueryable();
                        // Sorts by date descending, then skips Offset and takes ItemPerPage. With
                        // Offset 20 and ItemPerPage 10, this yields the 21st to 30th newest items.
                        var newItems = data.OrderByDescending(x => x.date).Skip(listModel.Offset).Take(listModel.ItemPerPage).ToList();
                        // The total ignores paging, so callers can work out the page count from
                        // it.
                        listModel.TotalItems = data.Count();
                        foreach (var item in newItems)
                        {
                            // Rows are appended to the DataList already on listModel. A null date
                            // makes .Value throw. The attachment is joined with a backslash, so
                            // static_domain "S" and files "a.pdf" give "S\a.pdf"; null or empty
                            // files give "".
                            listModel.DataList.Add(new CompanyNewsMdl
                            {
                                Title = item.title,
                                Content = item.content,
                                Date = item.date.Value,
                                File = string.IsNullOrEmpty(item.files) ? "" : staticDomain + "\\" + item.files
                            });
                        }
                    }
                    return listModel;
                };

                // The key is formatted from CurrentPage and the code.
                return RedisHelper.Instance.Get<BasePagingModel<CompanyNewsMdl>>(
                    String.Format(KeyCompanyControl.CompanyNewsInfo, listModel.CurrentPage, code), dlgData, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                // The caller's own listModel is returned, marked with ErrCode "01" and the
                // exception message.
                listModel.ErrCode = "01";
                listModel.Message = ex.Message;
                return listModel;
            }
        }

		#endregion

		#region Nghanh nghe
		/// <summary>
		/// Lấy danh sách mã nghề nghiệp để sumite.
		/// </summary>
		/// <returns></returns>
		public BaseModels<List<ProfessionTreeMdl>> GetProfeesionLists()
        {
            // Builds the type-2 profession hierarchy as a one-element list holding a single root
            // tree. It fetches this through RedisHelper with a 30-minute span under a fixed key
            // that takes no arguments.
            var baseModels = new BaseModels<List<ProfessionTreeMdl>>();
            try
            {
                Func<List<ProfessionTreeMdl>> dlgData = () =>
                {
                    using (var db = new DbEntities())
                    {
                        // AsEnumerable loads all type-2 rows first so that Split runs in memory.
                        // The title keeps only the text after the last '/', so "A/B/C" becomes
                        // "C", and a name without '/' is kept whole. A null parent_id becomes 0,
                        // which marks a root.
                        var professlists = from p in db.professions.Where(x => x.type == 2).AsEnumerable()
                                           select new ProfessionTreeMdl
                                           {
                                               id = p.id,
                                               parentId = p.parent_id ?? 0,
                                               title = p.name.Split('/').Last()
                                           };
                        // BuildTree works on its own copy of this list and removes nodes from it
                        // as they are attached.
                        var profess = BuildTree(professlists.ToList());
                        return new List<ProfessionTreeMdl> { profess };
                    }
                };
                // IsSuccess is set before the RedisHelper call; if that call throws, the catch
                // block sets it back to false.
                baseModels.IsSuccess = true;
                baseModels.DataObject = RedisHelper.Instance.Get<List<ProfessionTreeMdl>>(
                    KeyCompanyControl.GetProfeesionLists, dlgData, TimeSpan.FromMinutes(30));
                return baseModels;
            }
            catch (Exception ex)
            {
                baseModels.IsSuccess = false;
                baseModels.Message = ex.Message;
                baseModels.ErrCode = "01";
                return baseModels;
            }
        }

        /// <summary>
        /// Copies the nodes into a new list, takes the root out and attaches the remaining nodes
        /// beneath it recursively. Nodes that cannot be reached from the root are left out of the
        /// tree. A null input gives an empty node.
        /// </summary>
        static ProfessionTreeMdl BuildTree(IEnumerable<ProfessionTreeMdl> nodes)
        {
            if (nodes == null) return new ProfessionTreeMdl() { };
            var list = nodes.ToList();
            var tree = FindTreeRoot(list);
            BuildTree(tree, list);
            return tree;
        }

        /// <summary>
        /// Finds the direct children of tree by parentId, attaches a Map copy of each and removes
        /// each from descendants, then recurses into every child. For nodes 2 (parent 1) and 3
        /// (parent 2) under root 1: node 2 is attached to 1 and removed, then the recursive call
        /// attaches 3 under 2.
        /// </summary>
        static void BuildTree(ProfessionTreeMdl tree, IList<ProfessionTreeMdl> descendants)
        {
            // ToArray takes a snapshot of the children, so removing them from descendants inside
            // the loop does not disturb this enumeration.
            var childNodes = descendants.Where(node => node.parentId == tree.id).ToArray();
            foreach (var childNode in childNodes)
            {
                // Map copies only id and title, so each attached node has parentId 0 and no subs
                // of its own. The subs list is created when the first child arrives.
                var child = Map(childNode);
                if (child != null && tree.subs == null)
                    tree.subs = new List<ProfessionTreeMdl>();
                tree.subs.Add(child);
                descendants.Remove(childNode);
            }
            // Leaves keep subs null rather than an empty list, and this check is what ends the
            // recursion.
            if (tree.subs == null) return;
            foreach (var subTree in tree.subs)
                BuildTree(subTree, descendants);
        }

        /// <summary>
        /// Uses the node with parentId 0 as the root only when exactly one exists, and removes it
        /// from the list. With none or several, it returns a made-up root with id 0 and title "Tất
        /// cả". BuildTree then hangs every parentId-0 node under it, because their parentId equals
        /// that id 0.
        /// </summary>
        static ProfessionTreeMdl FindTreeRoot(IList<ProfessionTreeMdl> nodes)
        {
            var roots = nodes.Where(node => node.parentId == 0);
            if (roots.Count() != 1) return new ProfessionTreeMdl() { id = 0, title = "Tất cả" };
            var root = roots.Single();
            nodes.Remove(root);
            return Map(root);
        }

        /// <summary>
        /// Returns a new node with only id and title copied; parentId keeps its default and subs
        /// stays unset.
        /// </summary>
        static ProfessionTreeMdl Map(ProfessionTreeMdl node)
        {
            return new ProfessionTreeMdl { id = node.id, title = node.title, };
        }

        /// <summary>
        /// Lấy danh sách nghề nghiệp parent.
        /// </summary>
        /// <param name="id">Mã nhiệp</param>
        /// <returns></returns>
        List<(int, int)> GetProfeesionParent(int id)
        {
            // Returns the ancestor chain of id with distances, starting with (id, 1); each step up
            // appends (parentId, index), with index counting from 2. For 7→3→1, where 1 has parent
            // 0, the result is [(7,1),(3,2),(1,3)]. All type-2 professions are loaded once and
            // walked in memory.
            var ltPro = new List<(int, int)> { (id, 1) };
            try
            {
                int index = 2;
                var ltPros = new List<ProfessionTreeMdl> { };
                using (var db = new DbEntities())
                {
                    ltPros = db.professions.Where(x => x.type == 2).Select(x => new ProfessionTreeMdl
                    {
                        id = x.id,
                        parentId = x.parent_id ?? 0,
                        title = x.name
                    }).ToList();

                    if (ltPros == null || !ltPros.Any()) return ltPro;
                    // The walk stops at an id not found among the loaded professions or at a node
                    // whose parent is 0. The starting pair is in the result either way.
                    while (true)
                    {
                        var pro = ltPros.FirstOrDefault(x => x.id == id);
                        if (pro == null || pro.parentId == 0) break;
                        ltPro.Add((pro.parentId, index));
                        id = pro.parentId;
                        index++;
                    }

                    return ltPro;
                }
            }
            catch
            {
                // On error, the chain built so far is returned; it always contains at least (id,
                // 1).
                return ltPro;
            }
        }
		#endregion

		#region Tai chinh

		/// <summary>
		/// Lấy số liệu thông tin tài chính của cổ phiếu
		/// </summary>
		/// <param name="code">Mã cổ phiếu</param>
		/// <param name="year">Năm lấy số liệu</param>
		/// <returns></returns>
		public async Task<BaseListModel<FinanceTargetMdl>> LoadFinanceTargetByCode(string code, int year)
        {
            // Picks the balance-sheet table for the company, reads its ten newest report rows and
            // turns them into FinanceTargetMdl entries. These are quarter and year summaries for
            // the requested year plus entries labelled with other years, with margins and growth
            // figures added. baseModels is filled by the loader and also by the catch block.
            var baseModels = new BaseListModel<FinanceTargetMdl>();
            try
            {               
                Func<Task<BaseListModel<FinanceTargetMdl>>> dlgData = async() =>
                {
                    using (var db = new DbEntities())
                    {
                        // SingleOrDefaultAsync throws if more than one active row has this code.
                        // Unlike LoadInforCompany, the comparison is written without ToLower.
                        var dataFloor = await db.business_company.SingleOrDefaultAsync(x => x.code == code && x.is_active == (byte)Models.Constant.ActiveStatus.Actived);
                        if (dataFloor == null)
                        {
                            baseModels.IsSuccess = false;
                            baseModels.Message = "Không có dữ liệu";
                            return baseModels;
                        }
                        string tableName = "";
                        // A company not in the ChuaDongBo state reads balance_sheet when on HOSE
                        // and balancesheet_jsc otherwise. In the ChuaDongBo state, the exchange
                        // recorded in crawler_company decides instead, using the same HOSE rule.
                        // Either way, the table name is one of these two literals.
                        switch (dataFloor.exchange_name)
                        {
                            case "HOSE":
                                if(dataFloor.bctc_type == (byte)Models.Constant.BCTCTypeConstant.ChuaDongBo)
                                {
                                    // An active crawler_company row is required, and without one
                                    // the result is IsSuccess false with "Không có dữ liệu".
                                    var dataFloorTmp = await db.crawler_company.SingleOrDefaultAsync(x => x.code == code && x.is_active == (byte)Models.Constant.ActiveStatus.Actived);
                                    if (dataFloorTmp == null)
                                    {
                                        baseModels.IsSuccess = false;
                                        baseModels.Message = "Không có dữ liệu";
                                        return baseModels;
                                    }
                                    tableName = dataFloorTmp.exchange_name == "HOSE" ? "balance_sheet" : "balancesheet_jsc";
                                }
                                else
                                {
                                    tableName = "balance_sheet";
                                }
                                break;
                            default:
                                if (dataFloor.bctc_type == (byte)Models.Constant.BCTCTypeConstant.ChuaDongBo)
                                {
                                    var dataFloorTmp = await db.crawler_company.SingleOrDefaultAsync(x => x.code == code && x.is_active == (byte)Models.Constant.ActiveStatus.Actived);
                                    if (dataFloorTmp == null)
                                    {
                                        baseModels.IsSuccess = false;
                                        baseModels.Message = "Không có dữ liệu";
                                        return baseModels;
                                    }
                                    tableName = dataFloorTmp.exchange_name == "HOSE" ? "balance_sheet" : "balancesheet_jsc";
                                }
                                else
                                {
                                    tableName = "balancesheet_jsc";
                                }
                                break;
                        }

                        // The table name is interpolated into the SQL text, while the code is
                        // bound through the @code parameter and compared under utf8mb4_unicode_ci.
                        // Only rows of type 0, 2 or 3 with view 0 are read, newest first by year,
                        // month and day, and at most ten.
                        String query = "SELECT id, type, code, year, total_asset, total_isum, total_current_benefit," +
                            "total_debt, interest_debt, revenue_sale, revenue_sale_net, " +
                            "gross_profit, business_plan, profit_margin_pretax, profit_margin_aftertax, lgcb_aftertax, lgcb_aftertax_parent," +
                            "first_scan" +
                            $" FROM `{tableName}` WHERE code COLLATE utf8mb4_unicode_ci = @code and `type` IN(0, 2,3) and `view` = 0 " +
                            "ORDER BY `year` DESC, `month` DESC, `day`  DESC LIMIT 10";
                        var para = new MySql.Data.MySqlClient.MySqlParameter("@code", code);
                        // SqlQuery maps result columns by name onto BalanceSheetResults, and
                        // ToList runs the query.
                        var data = db.BalanceSheetResults.SqlQuery(query, para).ToList();
                        if (data == null || !data.Any())
                        {
                            baseModels.IsSuccess = false;
                            baseModels.Message = "Không có dữ liệu!";
                            return baseModels;
                        }
                        var listFinaceTarget = new List<FinanceTargetMdl>();
                        var financeQuater = new FinanceTargetMdl();
                        var financeYear = new FinanceTargetMdl();
                        // Because data is sorted newest first, the quarter summary takes the
                        // newest type 0 row of the requested year. Without such a row,
                        // financeQuater stays an empty model with no Type or Year.
                        if (data.Any(x => x.type == 0 && x.year == year))
                        {
                            var tmp = data.FirstOrDefault(x => x.type == 0 && x.year == year);
                            financeQuater = new FinanceTargetMdl
                            {
                                Year = year,
                                Type = "QUATER",
                                TypeName = "Quý",
                                TotalAssets = tmp.total_asset ?? 0,
                                TotalDebt = tmp.total_debt ?? 0,
                                TotalEquity = tmp.total_isum ?? 0,
                                TotalCurrentLongTerm = tmp.total_current_benefit ?? 0,
                                InterestBearingDebit = tmp.interest_debt ?? 0,
                                NetTurnover = tmp.revenue_sale_net ?? 0,
                                GrossProfit = tmp.gross_profit ?? 0,
                                BusinessPlan = tmp.business_plan ?? 0,
                                GrossMargin = tmp.profit_margin_pretax ?? 0,
                                NetInterestsParent = tmp.lgcb_aftertax_parent ?? 0,
                                NetYield = tmp.profit_margin_aftertax ?? 0,
                            };
                        }
                        // The year summary does the same for the newest type 2 row of the
                        // requested year and is tagged YEAR.
                        if (data.Any(x => x.type == 2 && x.year == year))
                        {
                            var tmp = data.FirstOrDefault(x => x.type == 2 && x.year == year);
                            financeYear = new FinanceTargetMdl
                            {
                                Year = year,
                                Type = "YEAR",
                                TypeName = "Năm",
                                TotalAssets = tmp.total_asset ?? 0,
                                TotalDebt = tmp.total_debt ?? 0,
                                TotalEquity = tmp.total_isum ?? 0,
                                TotalCurrentLongTerm = tmp.total_current_benefit ?? 0,
                                InterestBearingDebit = tmp.interest_debt ?? 0,
                                NetTurnover = tmp.revenue_sale_net ?? 0,
                                GrossProfit = tmp.gross_profit ?? 0,
                                BusinessPlan = tmp.business_plan ?? 0,
                                GrossMargin = tmp.profit_margin_pretax ?? 0,
                                NetInterestsParent = tmp.lgcb_aftertax_parent ?? 0,
                                NetYield = tmp.profit_margin_aftertax ?? 0,
                            };
                        }
                        // firstYear starts as the requested year and takes the first_scan year of
                        // that quarter row when one is set. It sets the lower bound for the extra
                        // years derived for 2016 and earlier below.
                        var firstYear = year.ToString();
                        var tmp3 = data.FirstOrDefault(x => x.type == 0 && x.year == year);
                        if (tmp3 != null) firstYear = tmp3.first_scan.HasValue ? tmp3.first_scan.Value.Year.ToString() : firstYear;
                        // The two summaries go to the front of the list. The later filter and
                        // sorts decide where they end up.
                        if (financeQuater != null) listFinaceTarget.Add(financeQuater);
                        if (financeYear != null) listFinaceTarget.Add(financeYear);
                        var hasData = false;
                        var lastYear = 0;
                        var yearsToAdd = new List<int?>();
                        // Local helper that is true when any loaded row has the given year and
                        // type.
                        bool HasReport(int? itemYear, int itemType) => data.Any(x => x.year == itemYear && x.type == itemType);
                        // Walks the rows newest first. Each row with a code may add YEAR copies of
                        // itself labelled with earlier years. The first such row is also added
                        // once under its first_scan year. lastYear holds the year of the previous
                        // row that had a code.
                        foreach (var item in data)
                        {
                            // itemYear is the year of first_scan, or 1900 when first_scan is null.
                            int itemYear = 1900;
                            if (item.first_scan != null)
                            {
                                if (item.first_scan.HasValue)
                                    itemYear = item.first_scan.Value.Year;
                            }

                            yearsToAdd.Clear();
                            // The previous year is queued in two cases. One is the first row: it
                            // is of the requested year and has no report of its type, with a null
                            // type read as 2. The other is any row whose year differs from
                            // lastYear. With requested year 2023 and rows 2023 (type 0), 2023
                            // (type 2) and 2022, only the 2022 row queues a year, namely 2021.
                            if ((lastYear == 0 && item.year == year && !HasReport(year, item.type ?? 2)) || (lastYear > 0 && lastYear != item.year)) yearsToAdd.Add(item.year - 1);

                            // For yearly rows of 2016 or earlier whose previous year is not before
                            // firstYear, the previous year is queued again when a yearly report
                            // exists for it. It is also queued when a quarterly report exists and
                            // the year before that is not before firstYear, so entries can repeat.
                            if (item.type == 2 && item.year <= 2016 && item.year - 1 >= int.Parse(firstYear))
                            {
                                if (HasReport(item.year - 1, 2)) yearsToAdd.Add(item.year - 1);
                                if (HasReport(item.year - 1, 0) && item.year - 2 >= int.Parse(firstYear)) yearsToAdd.Add(item.year - 1);
                            }
                            if (!string.IsNullOrEmpty(item.code))
                            {
                                // Each queued year yields a YEAR entry carrying this row's
                                // figures.
                                foreach(var x in yearsToAdd)
                                {
                                    listFinaceTarget.Add(new FinanceTargetMdl
                                    {
                                        Year = x ?? 0,
                                        Type = "YEAR",
                                        TypeName = "Năm",
                                        TotalAssets = item.total_asset ?? 0,
                                        TotalDebt = item.total_debt ?? 0,
                                        TotalEquity = item.total_isum ?? 0,
                                        TotalCurrentLongTerm = item.total_current_benefit ?? 0,
                                        InterestBearingDebit = item.interest_debt ?? 0,
                                        NetTurnover = item.revenue_sale_net ?? 0,
                                        GrossProfit = item.gross_profit ?? 0,
                                        BusinessPlan = item.business_plan ?? 0,
                                        GrossMargin = item.profit_margin_pretax ?? 0,
                                        NetInterestsParent = item.lgcb_aftertax_parent ?? 0,
                                        NetYield = item.profit_margin_aftertax ?? 0,
                                    });
                                }

                                // Only the first row with a code gets this entry. It is labelled
                                // with its first_scan year (1900 when unset) and marked QUATER or
                                // YEAR by its type.
                                if (!hasData)
                                {
                                    listFinaceTarget.Add(new FinanceTargetMdl
                                    {
                                        Year = itemYear,
                                        Type = item.type == 0 ? "QUATER" : "YEAR",
                                        TypeName = item.type == 0 ? "Quý" : "Năm",
                                        TotalAssets = item.total_asset ?? 0,
                                        TotalDebt = item.total_debt ?? 0,
                                        TotalEquity = item.total_isum ?? 0,
                                        TotalCurrentLongTerm = item.total_current_benefit ?? 0,
                                        InterestBearingDebit = item.interest_debt ?? 0,
                                        NetTurnover = item.revenue_sale_net ?? 0,
                                        GrossProfit = item.gross_profit ?? 0,
                                        BusinessPlan = item.business_plan ?? 0,
                                        GrossMargin = item.profit_margin_pretax ?? 0,
                                        NetInterestsParent = item.lgcb_aftertax_parent ?? 0,
                                        NetYield = item.profit_margin_aftertax ?? 0,
                                    });

                                    hasData = true;
                                }

                                lastYear = item.year ?? 0;
                            }
                        }

                        // finacecHistories becomes the first YEAR entry in list order, which is
                        // financeYear whenever that summary was filled. Its figures feed the
                        // ratios below, and the whole block is skipped when no YEAR entry exists.
                        var finacecHistories = new FinanceTargetMdl();
                        if (listFinaceTarget.Any()) finacecHistories = listFinaceTarget.FirstOrDefault(x => x.Type == "YEAR");
                        if (finacecHistories != null)
                        {
                            // A zero NetTurnover is replaced by twice the quarter's NetTurnover
                            // minus its LastNetTurnover; a quarter of 50 with last 20 gives 60.
                            finacecHistories.NetTurnover = finacecHistories.NetTurnover != 0 ? finacecHistories.NetTurnover : ((financeQuater.NetTurnover - financeQuater.LastNetTurnover) + (financeQuater.NetTurnover - financeQuater.LastNetTurnover));
                            // InterestBearingDebit becomes the sum of interest_debt over all type
                            // 0 rows of the requested year, with nulls skipped; if there are none
                            // it is 0.
                            finacecHistories.InterestBearingDebit = data.Where(x => x.type == 0 && x.year == year).Sum(x => x.interest_debt).GetValueOrDefault(0);
                            // Margins are percentages of the yearly NetTurnover: gross profit 30
                            // on turnover 120 gives 25. Each ratio is skipped when its divisor is
                            // 0, so the earlier value stays.
                            if (finacecHistories.NetTurnover != 0) financeQuater.GrossMargin = financeQuater.GrossProfit *100.0 / finacecHistories.NetTurnover;
                            if (finacecHistories.NetTurnover != 0) financeQuater.NetYield = financeQuater.NetInterestsParent * 100.0 / finacecHistories.NetTurnover;
                            // Growth is in percent: turnover 110 against last 100 gives 10, and
                            // turnover 120 against a plan of 100 gives PhanTramKHTang 20.
                            if (finacecHistories.LastNetTurnover != 0) financeYear.GrowthNetRevenueRate = (finacecHistories.NetTurnover - finacecHistories.LastNetTurnover) * 100.0 / finacecHistories.LastNetTurnover;
                            if (finacecHistories.BusinessPlan != 0) financeYear.PhanTramKHTang = ((finacecHistories.NetTurnover - finacecHistories.BusinessPlan) * 100.0) / finacecHistories.BusinessPlan;
                            if (finacecHistories.NetTurnover != 0) finacecHistories.GrossMargin = finacecHistories.GrossProfit * 100.0 / finacecHistories.NetTurnover;
                            if (finacecHistories.NetTurnover != 0) finacecHistories.NetYield = finacecHistories.NetInterestsParent * 100.0 / finacecHistories.NetTurnover;
                            if (finacecHistories.NetTurnover != 0) financeQuater.NetYield = financeQuater.NetInterestsParent * 100.0 / finacecHistories.NetTurnover;

                            // Keeps entries dated from two years before the requested year up to
                            // it, so 2023 keeps 2021 through 2023. The final sort is stable, so
                            // this TypeNumeric order still breaks ties within the same year and
                            // Type.
                            listFinaceTarget = listFinaceTarget.Where(x => x.Year >= year - 2 && x.Year <= year).OrderByDescending(x => x.TypeNumeric).ThenBy(x => x.Type).ToList();

                            // The quarter's NetYield is recomputed against its own NetTurnover,
                            // replacing the values set from the yearly turnover above whenever
                            // that turnover is not 0.
                            if (financeQuater.NetTurnover != 0) financeQuater.NetYield = financeQuater.NetInterestsParent * 100.0 / financeQuater.NetTurnover;
                            // The label comes from the current month, not from the data: in month
                            // 5, (5+2)/3 = 2, which gives "Q2.2023" for year 2023. It is set after
                            // the filter, so it affects only the final sort by Type.
                            financeQuater.Type = $"Q{(DateTime.Now.Month + 2) / 3}.{year}";
                        }
                        
                        baseModels.IsSuccess = true;
                        baseModels.DataList = listFinaceTarget;
                        baseModels.Message = string.Empty;
                        // The final order is year descending, then Type alphabetically, with ties
                        // left in their previous order.
                        baseModels.DataList = baseModels.DataList.OrderByDescending(x=>x.Year).ThenBy(x=>x.Type).ToList();
                        return baseModels;
                    }
                };

                // The key is formatted from the code and the requested year.
                return await RedisHelper.Instance.GetAsync<BaseListModel<FinanceTargetMdl>>(
                    String.Format(KeyCompanyControl.CompanyFinancialTarget, code, year), dlgData, TimeSpan.FromSeconds(10));
            }
            catch (Exception ex)
            {
                // Only IsSuccess and the message are set here; ErrCode is left unchanged.
                baseModels.IsSuccess = false;
                baseModels.Message = ex.Message;
                return baseModels;
            }
        }

        #endregion
    }
}
