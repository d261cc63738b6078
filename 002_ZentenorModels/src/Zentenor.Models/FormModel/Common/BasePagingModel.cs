/*
 * Adds paging arithmetic to the list model. From TotalItems, ItemPerPage and CurrentPage it
 * derives the page count and the item offset. It also gives the first and last page numbers of a
 * link window around the current page. A null CurrentPage counts as page 1, and reading TotalPage
 * or Offset can reset a bad ItemPerPage to 15.
 */
namespace Zentenor.Models.FormModel.Common
{
    public class BasePagingModel<T> : BaseListModel<T>
    {
        public int TotalItems { get; set; }
        public int TotalPage
        {
            get
            {
                if (ItemPerPage <= 0)
                {
                    ItemPerPage = 15;
                }

                if (TotalItems < ItemPerPage)
                {
                    return 1;
                }

                // Ceiling division: 31 items at 15 per page gives 2 full pages plus a remainder,
                // so 3; with zero items the branch above still returns 1.
                return ((TotalItems % ItemPerPage) > 0)
                        ? ((TotalItems / ItemPerPage) + 1)
                        : (TotalItems / ItemPerPage);
            }
        }

        public int? CurrentPage { get; set; }
        public int ItemPerPage = 15;
        public int LinkPerPage = 5;
        public string Url = "javascript:void(0)";

        public int FromPage
        {
            get
            {
                if (LinkPerPage >= TotalPage || LinkPerPage < 4 || TotalPage <= 4)
                {
                    return 1;
                }

                int step = LinkPerPage / 2;

                if ((CurrentPage ?? 1) - step < 1) return 1;

                return (CurrentPage ?? 1) - step;
            }
        }

        public int ToPage
        {
            get
            {
                if (LinkPerPage >= TotalPage || LinkPerPage < 4 || TotalPage <= 4)
                {
                    return TotalPage;
                }

                int step = LinkPerPage / 2;

                if ((CurrentPage ?? 1) + step > TotalPage) return TotalPage;

                // Near the start, the window is widened to LinkPerPage pages. On page 1 with 5
                // links and 10 pages, step is 2 and 1+2=3, so ToPage is 5.
                if ((CurrentPage ?? 1) + step < LinkPerPage) return LinkPerPage;

                return (CurrentPage ?? 1) + step;
            }
        }

        public int Offset
        {
            get
            {
                if (ItemPerPage == 0)
                {
                    ItemPerPage = 15;
                }

                return (CurrentPage ?? 1) != 1 ? ItemPerPage * (CurrentPage ?? 1) - ItemPerPage : 0;
            }

            set { }
        }
    }
}
