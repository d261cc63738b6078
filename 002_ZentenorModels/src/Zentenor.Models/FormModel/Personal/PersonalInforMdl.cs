/*
 * PersonalInforMdl ties the four row classes that follow it to one person, one list of each,
 * beside text fields for the profile. PersonalGroupInforMdl stands apart, pairing a company's
 * price figures with a list of PersonCompanyMdl. No list has an initializer, so each stays null
 * until assigned and must be checked before iterating.
 */
using System;
using System.Collections.Generic;

namespace Zentenor.Models.FormModel.Personal
{
    /// <summary>
    /// A person: profile, positions, holdings, relatives' holdings and history
    /// </summary>
    public class PersonalInforMdl
    {
        public string PersonalCode { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so it can be left null rather than set to DateTime.MinValue.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public string ImagePath { get; set; }
        public string CMTND { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string NguyenQuan { get; set; }
        public string NoiSinh { get; set; }
        public string NoiCuTru { get; set; }
        public string TrinhDo { get; set; }
        public List<PositionPersonalMdl> PositionPersonals { get; set; }
        public List<PersonalStockMdl> PersonalStocks { get; set; }
        public List<PersonalStockRelationshipMdl> PersonalStockRelationships { get; set; }
        public List<PersonalHistory> PersonalHistorys { get; set; }
    }

    public class PositionPersonalMdl
    {
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string PositonName { get; set; }
    }

    public class PersonalStockMdl
    {
        public string StockCode { get; set; }
        /// <summary>
        /// A long, so share counts above int's limit of 2,147,483,647 still fit.
        /// </summary>
        public long CountStock { get; set; }
        public double CountValue { get; set; }
        public double Percent { get; set; }
        /// <summary>
        /// Text, not DateTime, unlike LastUpdateDate in PersonalStockRelationshipMdl; no format is
        /// enforced here.
        /// </summary>
        public string LastUpdate { get; set; }
        public byte Type { get; set; }
    }

    public class PersonalStockRelationshipMdl
    {
        public string PersonalCode { get; set; }
        public string PersonalName { get; set; }
        public string PersonalImage { get; set; }
        public string Relationship { get; set; }
        public string StockCode { get; set; }
        public long CountStock { get; set; }
        public double CountValue { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastUpdateDate { get; set; }
    }

    public class PersonalHistory
    {
        public string History { get; set; }
        public int IndexHistory { get; set; }
        public byte Type { get; set; }
    }

    /// <summary>
    /// A company of a person's, with the people of its groups
    /// </summary>
    public class PersonalGroupInforMdl
    {
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string CompanyImage { get; set; }
        public double Change { get; set; }
        public double PercentChange { get; set; }
        public double Price { get; set; }
        public List<PersonCompanyMdl> PersonalGroup { get; set; }
    }
}
