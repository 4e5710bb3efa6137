/*
 * Holds the records that the Company probe script's XML deserializes into: flat lists of
 * companies, sites and users under one CompanyData root. Every site and user carries the CompanyID
 * that CompanyProbe uses to attach it to its company, and CompanyProbe copies the properties field
 * by field into the report's Schema types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Brironix.ERPAnalyser.Probe
{
    /// <summary>
    /// Nullable dates stay null when their element is absent, while the int and bool properties
    /// keep their defaults of 0 and false. CompanyProbe turns a null or empty FiscalYearSuffix into
    /// an empty string.
    /// </summary>
    [XmlRoot(ElementName = "ttCompany")]
    public class Company
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Address1")]
        public string Address1 { get; set; }
        [XmlElement(ElementName = "Address2")]
        public string Address2 { get; set; }
        [XmlElement(ElementName = "Address3")]
        public string Address3 { get; set; }
        [XmlElement(ElementName = "City")]
        public string City { get; set; }
        [XmlElement(ElementName = "State")]
        public string State { get; set; }
        [XmlElement(ElementName = "Zip")]
        public string Zip { get; set; }
        [XmlElement(ElementName = "FiscalPeriodStart")]
        public DateTime? FiscalPeriodStart { get; set; }
        [XmlElement(ElementName = "FiscalPeriodEnd")]
        public DateTime? FiscalPeriodEnd { get; set; }
        [XmlElement(ElementName = "FiscalYearStart")]
        public DateTime? FiscalYearStart { get; set; }
        [XmlElement(ElementName = "FiscalYearEnd")]
        public DateTime? FiscalYearEnd { get; set; }
        [XmlElement(ElementName = "FiscalYear")]
        public int FiscalYear { get; set; }
        [XmlElement(ElementName = "FiscalYearSuffix")]
        public string FiscalYearSuffix { get; set; }
        [XmlElement(ElementName = "GLAPEnabled")]
        public bool GLAPEnabled { get; set; }
        [XmlElement(ElementName = "GLPayrollEnabled")]
        public bool GLPayrollEnabled { get; set; }
        [XmlElement(ElementName = "GLAREnabled")]
        public bool GLAREnabled { get; set; }
        [XmlElement(ElementName = "GLInventoryEnabled")]
        public bool GLInventoryEnabled { get; set; }
        [XmlElement(ElementName = "BaseCurrency")]
        public string BaseCurrency { get; set; }
        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

    /// <summary>
    /// CompanyProbe copies Plant to the report site's PlantID and attaches the site to the company
    /// whose CompanyID equals this one.
    /// </summary>
    [XmlRoot(ElementName = "ttSite")]
    public class Site
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
        [XmlElement(ElementName = "Plant")]
        public string Plant { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// DCDUserID is copied to the report user's UserID; LastLoginDate stays null when its element
    /// is missing and is passed on unchanged.
    /// </summary>
    [XmlRoot(ElementName = "ttUser")]
    public class User
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
        [XmlElement(ElementName = "DCDUserID")]
        public string DCDUserID { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "EmailAddress")]
        public string EmailAddress { get; set; }
        [XmlElement(ElementName = "LastLoginDate")]
        public DateTime? LastLoginDate { get; set; }
        [XmlElement(ElementName = "Language")]
        public string Language { get; set; }
    }

    /// <summary>
    /// Each list binds elements repeated directly under the root, with no wrapper element.
    /// CompanyProbe walks Company only when it is non-null, but it filters Site and User once for
    /// every company.
    /// </summary>
    [XmlRoot(ElementName = "CompanyData")]
    public class CompanyData
    {
        [XmlElement(ElementName = "ttCompany")]
        public List<Company> Company { get; set; }
        [XmlElement(ElementName = "ttSite")]
        public List<Site> Site { get; set; }
        [XmlElement(ElementName = "ttUser")]
        public List<User> User { get; set; }
    }

}
