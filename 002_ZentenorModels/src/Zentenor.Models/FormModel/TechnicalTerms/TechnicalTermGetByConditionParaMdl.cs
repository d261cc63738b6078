/*
 * Models for querying and showing terms: a parameter object for searches, a list row with a view
 * count, an autocomplete row that adds a Url, and a detail shape that carries one term with its
 * categories and linked terms.
 */
using System;
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.TechnicalTerms
{
    public class TechnicalTermGetByConditionParaMdl
    {
        /// <summary>
        /// A new parameter object already holds StrValue "B" and SearchType 1, so a caller that
        /// sets neither still sends those values; Type and PageIndex start at 0.
        /// </summary>
        public string StrValue { get; set; } = "B";
        public int SearchType { get; set; } = 1;
        public int Type { get; set; }
        public int PageIndex { get; set; }
    }

    public class TechnicalTermsAutoCompleteMdl : TechnicalTermsMdl
    {
        public string Url { get; set; }
    }

    public class TechnicalTermsGetByIdMdl
    {
        /// <summary>
        /// TermsId is spelled differently from TermId on the other types, so under name mapping a
        /// TermId column does not fill it.
        /// </summary>
        public int TermsId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Both lists stay null until set, so a term with no categories or links must be checked
        /// for null.
        /// </summary>
        public List<TechnicalTermsCategoryMdl> TermsCategory { get; set; }
        public List<TechnicalTermsMdl> TermsLinked { get; set; }
    }

    public class TechnicalTermsMdl
    {
        public int TermId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public long View { get; set; }
    }

    public class TechnicalTermsCategoryMdl
    {
        public int TermId { get; set; }
        public int Category { get; set; }
        /// <summary>
        /// CategoryName is computed from Category on each read. 1, 2 and 3 each give a fixed label,
        /// and every other value, 0 and negatives included, falls to the default label, so an
        /// unknown category never shows as empty.
        /// </summary>
        public string CategoryName
        {
            get
            {
                switch (this.Category)
                {
                    case 1: return "Bất động sản";
                    case 2: return "Ngân hàng";
                    case 3: return "Tài chính";
                    default: return "Chứng khoán";
                }
            }
        }
    }

    public class TechnicalTermsLinkedMdl
    {
        public int TermId { get; set; }
        public int LinkedId { get; set; }
    }
}
