/*
 * Checks the technical-terms service: letter and word search with category and paging, one term
 * with its category, links and view counter, similar terms, the top list by views, the full list
 * and a keyword news search. The seeds put terms 1 and 2 in category 3 with one link from 1 to 2.
 * They also add a term 3 with stateId 2 and a term 4 with twelve linked terms.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zentenor.Models.FormModel.Common;
using Zentenor.Models.FormModel.TechnicalTerms;
using Zentenor.Services.Implements;

namespace Zentenor.Tests
{
    public class TechnicalTermsServiceTests
    {
        private readonly TechnicalTermsService service = new TechnicalTermsService();

        public TechnicalTermsServiceTests()
        {
            TestDatabase.Ensure();
            NewsStandIn.Ensure();
        }

        private static BasePagingModel<TechnicalTermsMdl> Search(string value, int searchType, string category = "", int page = 1, int perPage = 15)
        {
            var model = new BasePagingModel<TechnicalTermsMdl> { CurrentPage = page, ItemPerPage = perPage };
            // SearchType 1 and 2 pick a first-letter and a word match, as the letter and word
            // assertions below show. Type is the category value.
            model.SearchParams = new Dictionary<string, object> { ["StrValue"] = value, ["SearchType"] = searchType, ["Type"] = category };
            return model;
        }

        [Fact]
        public void GetTechnicalTermsByCondition_FiltersByFirstLetterOrWordAndPages()
        {
            var byLetter = service.GetTechnicalTermsByCondition(Search("c", 1));
            // Term 3 also starts with C but has stateId 2, so it is left out.
            Assert.Equal(new[] { "Cổ phiếu", "Cổ tức" }, byLetter.DataList.Select(x => x.Title));

            // Only the first letter is matched, so a t inside a title does not make a hit.
            Assert.Empty(service.GetTechnicalTermsByCondition(Search("t", 1)).DataList);
            Assert.Equal("Cổ tức", service.GetTechnicalTermsByCondition(Search("tức", 2)).DataList.Single().Title);
            // No term is in category 1, because both categorised terms are in category 3.
            Assert.Empty(service.GetTechnicalTermsByCondition(Search("", 2, "1")).DataList);

            var second = service.GetTechnicalTermsByCondition(Search("", 2, page: 2, perPage: 1));
            // An empty word with SearchType 2 counts two terms. Page 2 of size 1 is the second of
            // them.
            Assert.Equal(2, second.TotalItems);
            Assert.Equal("Cổ tức", second.DataList.Single().Title);
        }

        [Fact]
        public async Task GetTechnicalTermsById_GivesTheTermWithItsLinksAndCountsAView()
        {
            var data = (await service.GetTechnicalTermsById(1)).DataObject;

            Assert.Equal("Cổ phiếu", data.Title);
            Assert.Equal("Tài chính", data.TermsCategory.Single().CategoryName);
            Assert.Equal("Cổ tức", data.TermsLinked.Single().Title);
            using (var db = new Zentenor.Models.Entities.DbEntities())
            {
                // Term 1 is seeded with 10 views, so any count above that shows the lookup wrote a
                // view back.
                Assert.True(db.technical_terms.Single(x => x.id == 1).view > 10);
            }
            Assert.Equal("Data not found!", (await service.GetTechnicalTermsById(99)).Message);
        }

        [Fact]
        public void GetTechnicalTermsLikeById_TakesLinkedThenSameCategoryTerms()
        {
            // Term 1 has a link row to term 2. Term 2 has no link rows, so term 1 comes back
            // through their shared category 3.
            Assert.Equal(new[] { 2 }, service.GetTechnicalTermsLikeById(1).DataObject.Select(x => x.TermId).Distinct());
            Assert.Equal(new[] { 1 }, service.GetTechnicalTermsLikeById(2).DataObject.Select(x => x.TermId));
            // ten of the twelve links, the same ten through the call
            for (var i = 0; i < 5; i++)
            {
                // The result is capped at ten of term 4's twelve links, and repeated calls give
                // ten each time.
                Assert.Equal(10, service.GetTechnicalTermsLikeById(4).DataObject.Count);
            }
        }

        [Fact]
        public void GetTechnicalTermsTop_OrdersByViews()
        {
            var top = service.GetTechnicalTermsTop().DataObject;
            Assert.Equal(10, top.Count);
            // Term 2 is seeded with 30 views and term 1 with 10 or more, which sets the first two
            // places.
            Assert.Equal(new[] { "Cổ tức", "Cổ phiếu" }, top.Take(2).Select(x => x.Title));
        }

        [Fact]
        public void GetAllTechnicalTerms_ListsTheShownTerms()
        {
            var data = service.GetAllTechnicalTerms();

            Assert.True(data.IsSuccess);
            Assert.Equal(new[] { 1, 2, 4 }, data.DataObject.Select(x => x.TermId).OrderBy(x => x).Take(3));
            // Sixteen terms are seeded. Term 3, with stateId 2, is the one left out, which leaves
            // 15.
            Assert.Equal(15, data.DataObject.Count);
        }

        [Fact]
        public async Task GetNewsByKeyword_SearchesTheNewsPortal()
        {
            var data = await service.GetNewsByKeyword("cổ tức");

            Assert.Equal(new[] { "Vinamilk chốt quyền trả cổ tức", "Cổ phiếu là gì và cổ tức được chia thế nào" }, data.Select(x => x.Title));
            Assert.Equal("Cổ phiếu là gì và cổ tức được chia thế nào", (await service.GetNewsByKeyword("cổ tức", 1, 2)).Single().Title);
            Assert.Equal("M&A là gì", (await service.GetNewsByKeyword("M&A")).Single().Title);
        }
    }
}
