/*
 * Holds the report as plain settable properties: one ReportAnalysis with its companies, and each
 * company with its sites, users and chart series. Program serializes it with Newtonsoft.Json, so
 * the property names become the JSON keys that the tests read back.
 */
using System;
using System.Collections.Generic;

namespace Brironix.ERPAnalyser.Schema
{
    /// <summary>
    /// The report the probes fill.
    /// </summary>
    public class ReportAnalysis
    {
        public Company[] Companies { get; set; }
    }

    public class Company
    {
        public string CompanyID { get; set; }
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string BaseCurrency { get; set; }
        /// <summary>
        /// Null when no fiscal period was matched; RuleTests expects this for a company whose GL
        /// book is not flagged as main.
        /// </summary>
        public DateTime? FiscalPeriodStart { get; set; }
        public DateTime? FiscalPeriodEnd { get; set; }
        public DateTime? FiscalYearStart { get; set; }
        public DateTime? FiscalYearEnd { get; set; }
        public int FiscalYear { get; set; }
        public string FiscalYearSuffix { get; set; }
        public bool GLAPEnabled { get; set; }
        public bool GLAREnabled { get; set; }
        public bool GLInventoryEnabled { get; set; }
        public bool GLPayrollEnabled { get; set; }
        public Site[] Sites { get; set; }
        public User[] Users { get; set; }
        public StaticDatum[] StaticChartData { get; set; }
        /// <summary>
        /// Keyed by label; the tests expect only totals above zero to be present.
        /// </summary>
        public Dictionary<string, int> OpenClosedChartData { get; set; }
        /// <summary>
        /// Twelve month labels, oldest first; position i in each Data array of TransactionChartData
        /// and SubLedgerChartData counts month i.
        /// </summary>
        public string[] TransactionChartLabels { get; set; }
        public StaticDatum[] TransactionChartData { get; set; }
        public StaticDatum[] SubLedgerChartData { get; set; }
    }

    public class Site
    {
        public string Name { get; set; }
        public string PlantID { get; set; }
    }

    public class User
    {
        public string Name { get; set; }
        /// <summary>
        /// Display name looked up in LangName, or null when the user's language id is blank.
        /// </summary>
        public string Language { get; set; }
        public DateTime? LastLoginDate { get; set; }
        public string UserID { get; set; }
        public string EmailAddress { get; set; }
    }

    /// <summary>
    /// One chart series: its label and its values.
    /// </summary>
    public class StaticDatum
    {
        public string Label { get; set; }
        public int[] Data { get; set; }
    }
}
