/*
 * Defines cache key templates as static strings, grouped by area into nested classes. Every key is
 * built once, when its class is initialized, from the outer prefix, a dot, the nested class name,
 * a dot, then a fixed path. Keys with {0}, {1} slots are composite-format templates for callers to
 * fill, while keys with no slot name one fixed entry.
 */
namespace Zentenor.Models.Helpers
{
    public class GenerateKeyRedis
    {
        /// <summary>
        /// Shared prefix for all nested classes; a nested class reading it first triggers the outer
        /// type's initialization, so it is set before any key is built.
        /// </summary>
        private static string GennerateKeyRedis = "GenerateKeyRedis";

        public class KeyCompanyControl
        {
            /// <summary>
            /// Must stay above the keys, because static fields initialize in text order; moved
            /// below, it would still be null while the keys are built, leaving an empty segment
            /// such as "GenerateKeyRedis..Company".
            /// </summary>
            private static string ClassName = "KeyCompanyControl";
            public static string GetProfeesionLists = GennerateKeyRedis + "." + ClassName + ".Company.ProfeesionLists";
            public static string LoadInforCompany = GennerateKeyRedis + "." + ClassName + ".Company.InforCompany.code-{0}";
            public static string GetCompanyStockInfo = GennerateKeyRedis + "." + ClassName + ".Company.StockInfo.code-{0}";
            public static string CompanyPartialList = GennerateKeyRedis + "." + ClassName + ".Company.CompanyPartialList.page-{0}";
            public static string CompanyNewsInfo = GennerateKeyRedis + "." + ClassName + ".Company.CompanyNewsInfo.page-{0}.code-{1}";
            /// <summary>
            /// Slots fill in order page, code, type, category; for example page 1, code X, type 2
            /// and category 3 give
            /// GenerateKeyRedis.KeyCompanyControl.Company.CompanyEvents.page-1.code-X.type-2.category-3.
            /// </summary>
            public static string CompanyEvents = GennerateKeyRedis + "." + ClassName + ".Company.CompanyEvents.page-{0}.code-{1}.type-{2}.category-{3}";
            public static string CompanyProfileTab = GennerateKeyRedis + "." + ClassName + ".Company.CompanyProfileTab.code-{0}";
            public static string CompanyChild = GennerateKeyRedis + "." + ClassName + ".Company.CompanyChild.code-{0}";
            public static string CompanyOwner = GennerateKeyRedis + "." + ClassName + ".Company.CompanyOwner.code-{0}";
            public static string CompanyShearHolder = GennerateKeyRedis + "." + ClassName + ".Company.CompanyShearHolder.code-{0}";
            public static string GetCompanyLikeProfeesion = GennerateKeyRedis + "." + ClassName + ".Company.GetCompanyLikeProfeesion.code-{0}.profess-{1}";
            public static string CompanyFinaFinacial = GennerateKeyRedis + "." + ClassName + ".Company.CompanyFinaFinacial.code-{0}.pageIndex-{1}.type-{2}";
            public static string CompanyFinancialTarget = GennerateKeyRedis + "." + ClassName + ".Company.CompanyFinancialTarget.code-{0}.year-{1}";
            public static string LoadFinanceEPS = GennerateKeyRedis + "." + ClassName + ".Company.LoadFinanceEPS.code-{0}";
            public static string LoadFinanceTopEPS = GennerateKeyRedis + "." + ClassName + ".Company.LoadFinanceTopEPS.code-{0}";
            public static string GetNewsByApi = GennerateKeyRedis + "." + ClassName + ".Company.GetNewsByApi.code-{0}.page-{1}";
            public static string GetCompanyPersonalGroupSpecial = GennerateKeyRedis + "." + ClassName + ".Company.GetCompanyPersonalGroupSpecial.code-{0}";
            public static string GetCompanyCountPercentStockCeo = GennerateKeyRedis + "." + ClassName + ".Company.GetCompanyCountPercentStockCeo.code-{0}";
            /// <summary>
            /// No slot, so every caller reads and writes the same single entry.
            /// </summary>
            public static string GetCountCompanyAndMarketCap = GennerateKeyRedis + "." + ClassName + ".Company.GetCountCompanyAndMarketCap";
            /// <summary>
            /// Unlike the other templates in this class, the slot follows the name after a dash
            /// rather than in a labelled dotted segment, so value 5 gives
            /// ...Company.FinancialDebtBank-5.
            /// </summary>
            public static string FinancialDebtBank = GennerateKeyRedis + "." + ClassName + ".Company.FinancialDebtBank-{0}";
        }

        public class ProfessionControl
        {
            private static string ClassName = "ProfessionControl";

            public static string GetProfeesionListsService = GennerateKeyRedis + "." + ClassName + ".Profession.ProfeesionLists";
            /// <summary>
            /// Whatever text the date argument formats to becomes part of the key, so the same date
            /// must be passed in the same form to reach the same entry.
            /// </summary>
            public static string ProfeesionReportListsByExchangeId = GennerateKeyRedis + "." + ClassName + ".Profession.ProfeesionReportLists.ExchangeId-{0}.Date-{1}";
        }
        public class PersonalControl
        {
            private static string ClassName = "PersonalControl";
            public static string GetPersionalInforByCode = GennerateKeyRedis + "." + ClassName + ".Personal.GetPersionalInforByCode.personalcode-{0}";
            public static string GetPersionalGroupInforByCode = GennerateKeyRedis + "." + ClassName + ".Personal.GetPersionalGroupInforByCode.companycode-{0}";
            /// <summary>
            /// Slot {0} takes the keyword text as given, so keywords differing only in case or
            /// spacing produce separate entries.
            /// </summary>
            public static string GetNewsPersonal = GennerateKeyRedis + "." + ClassName + ".Personal.GetNewsPersonal.keywork-{0}.page-{1}";
            public static string GetNewsPersonalGoogle = GennerateKeyRedis + "." + ClassName + ".Personal.GetNewsPersonalGoogle.keywork-{0}";

        }

        public class TechnicalTerms
        {
            private static string ClassName = "TechnicalTerms";
            public static string GetAllTerms = GennerateKeyRedis + "." + ClassName + ".TechnicalTerms.GetAllTerms";
            public static string GetAllTermsCategory = GennerateKeyRedis + "." + ClassName + ".TechnicalTerms.GetAllTermsCategory";
            public static string GetAllTermsLinked = GennerateKeyRedis + "." + ClassName + ".TechnicalTerms.GetAllTermsLinked";
            public static string GetNewsByKeyword = GennerateKeyRedis + "." + ClassName + ".TechnicalTerms.GetNewsByKeyword.keyword-{0}.limit-{1}.page-{2}";
        }
    }
}
