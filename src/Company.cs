/*
 * Collects per-company details and record-count statistics and turns them into the report's
 * Schema.Company entries. CompanyProbe.RunInternal runs two probe scripts whose XML output
 * deserializes into CompanyData and CompanyAnalysis. It can add monthly counts from SQL queries,
 * then groups every list by CompanyID to fill each company's sites, users and chart series.
 * Monthly counts from both sources share CompanyAnalysis.DynamicData, which feeds the twelve-month
 * transaction chart and the sub-ledger chart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Brironix.ERPAnalyser.Core;
using Brironix.ERPAnalyser.Schema;

namespace Brironix.ERPAnalyser.Probe
{
    /// <summary>
    /// One table's total record count for one company; each becomes a single-value bar in that
    /// company's StaticChartData, labelled with TableName.
    /// </summary>
    [XmlRoot(ElementName = "ttStaticData")]
    public class StaticData
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
        [XmlElement(ElementName = "TableName")]
        public string TableName { get; set; }
        [XmlElement(ElementName = "RecordCount")]
        public int RecordCount { get; set; }
    }

    /// <summary>
    /// A record count for one company, table, year and month. Rows come from the analysis script
    /// and from the SQL queries driven by DynamicPeriodParam, and the monthly chart looks them up
    /// by all four keys.
    /// </summary>
    [XmlRoot(ElementName = "ttDynamicDataPeriod")]
    public class DynamicData
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
        [XmlElement(ElementName = "TableName")]
        public string TableName { get; set; }
        [XmlElement(ElementName = "Year")]
        public int Year { get; set; }
        [XmlElement(ElementName = "Month")]
        public int Month { get; set; }
        [XmlElement(ElementName = "RecordCount")]
        public int RecordCount { get; set; }
    }

    /// <summary>
    /// A named total for one table of one company; RunInternal keys it as "TotalName TableLabel" in
    /// OpenClosedChartData, so "Open" and "Orders" give the key "Open Orders".
    /// </summary>
    [XmlRoot(ElementName = "ttDynamicTotals")]
    public class DynamicTotals
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
        [XmlElement(ElementName = "TableName")]
        public string TableName { get; set; }
        [XmlElement(ElementName = "TableLabel")]
        public string TableLabel { get; set; }
        [XmlElement(ElementName = "TotalName")]
        public string TotalName { get; set; }
        [XmlElement(ElementName = "RecordCount")]
        public int RecordCount { get; set; }
    }

    /// <summary>
    /// Names a table and its date column; RunInternal counts that table's rows per month with its
    /// own SQL query, filtered to CompanyID.
    /// </summary>
    [XmlRoot(ElementName = "ttDynamicPeriodParam")]
    public class DynamicPeriodParam
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
        [XmlElement(ElementName = "TableName")]
        public string TableName { get; set; }
        [XmlElement(ElementName = "DateFieldName")]
        public string DateFieldName { get; set; }
    }

    /// <summary>
    /// Root of the analysis script's XML; each list takes its elements directly under the root with
    /// no wrapper element, and RunInternal treats every list as possibly null.
    /// </summary>
    [XmlRoot(ElementName = "CompanyAnalysis")]
    public class CompanyAnalysis
    {
        [XmlElement(ElementName = "ttStaticData")]
        public List<StaticData> StaticData { get; set; }
        [XmlElement(ElementName = "ttDynamicDataPeriod")]
        public List<DynamicData> DynamicData { get; set; }
        [XmlElement(ElementName = "ttDynamicTotals")]
        public List<DynamicTotals> DynamicTotals { get; set; }
        [XmlElement(ElementName = "ttDynamicPeriodParam")]
        public List<DynamicPeriodParam> DynamicPeriodParams { get; set; }
        [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string Xsi { get; set; }
    }

    /// <summary>
    /// Fills reportAnalysis.Companies from the "Company" and "CompanyAnalysis" probe scripts.
    /// </summary>
    public class CompanyProbe : ProbeBase
    {
        public override string ProbeName
        {
            get { return "Company"; }
        }

        /// <summary>
        /// Replaces reportAnalysis.Companies as a whole; it becomes an empty array when the Company
        /// script returns no companies. Exceptions from the scripts, the SQL queries or the lookups
        /// are not caught here.
        /// </summary>
        protected override void RunInternal(ReportAnalysis reportAnalysis)
        {
            // The generic argument picks the XML type that each script's output is deserialized
            // into.
            CompanyData retVal = Utils.RunProbeScript<CompanyData>("Company");
            CompanyAnalysis retValAnalysis = Utils.RunProbeScript<CompanyAnalysis>("CompanyAnalysis");

            // Monthly counts are queried only when the environment's DBType is not the excluded
            // value and the script returned period parameters; otherwise DynamicData holds only
            // the script's own rows.
            if (Settings.Current.CurrentEnvironment.DBType != AppServerDBType.OpenEdge && retValAnalysis.DynamicPeriodParams != null)
            {
                // Created on demand so that AddRange below has a target even when the script sent
                // no monthly rows.
                if (retValAnalysis.DynamicData == null)
                    retValAnalysis.DynamicData = new List<DynamicData>();

                foreach (var periodParam in retValAnalysis.DynamicPeriodParams)
                {
                    // Table and column names go into the text unescaped; only the company value is
                    // quoted, with single quotes doubled. The window starts on the first day of the
                    // month twelve months back, grouped by calendar month.
                    var sql = string.Format(@"select CAST(YEAR({0}) as integer) as 'Year', CAST(MONTH({1}) as integer) as 'Month',CAST(COUNT(*) as integer) As 'Count' from {2}{3} with(nolock) where Company = '{4}' and {5} >= DATEADD(month, DATEDIFF(month, 0, GETDATE()) - 12, 0) and {6} is not null group by YEAR({7}), MONTH({8}) order by YEAR({9}), MONTH({10})",
                                                periodParam.DateFieldName,
                                                periodParam.DateFieldName,
                                                Settings.Current.CurrentEnvironment.IsE10 ? @"Erp." : "",
                                                periodParam.TableName,
                                                (periodParam.CompanyID ?? string.Empty).Replace("'", "''"),
                                                periodParam.DateFieldName,
                                                periodParam.DateFieldName,
                                                periodParam.DateFieldName,
                                                periodParam.DateFieldName,
                                                periodParam.DateFieldName,
                                                periodParam.DateFieldName);
                    // Runs on the environment's default SQL connection and returns at most one row
                    // per calendar month in the window.
                    var data = Utils.ExecuteSQLQueryIntoTable(Settings.Current.CurrentEnvironment.SQLDefaultConnectionString, sql);
                    // The CASTs in the query make Year, Month and Count integer columns, so
                    // Field<int> can read them without a cast error. The not-null filter on the
                    // date column keeps Year and Month from being DBNull. CompanyID and TableName
                    // come from the parameter, not the row.
                    retValAnalysis.DynamicData.AddRange(data.Rows.Cast<System.Data.DataRow>()
                                                               .Select(r => new DynamicData
                                                               {
                                                                   CompanyID = periodParam.CompanyID,
                                                                   TableName = periodParam.TableName,
                                                                   Year = r.Field<int>("Year"),
                                                                   Month = r.Field<int>("Month"),
                                                                   RecordCount = r.Field<int>("Count")
                                                               }));
                }

            }

            var companies = new List<Brironix.ERPAnalyser.Schema.Company>();
            if (retVal.Company != null)
            {
                // Each company is built on its own; sites, users and chart data are matched to it
                // by exact, case-sensitive CompanyID equality.
                foreach (var c in retVal.Company)
                {
                    var company = new Brironix.ERPAnalyser.Schema.Company
                    {
                        CompanyID = c.CompanyID,
                        Name = c.Name,
                        Address1 = c.Address1,
                        Address2 = c.Address2,
                        Address3 = c.Address3,
                        City = c.City,
                        State = c.State,
                        Zip = c.Zip,
                        BaseCurrency = c.BaseCurrency,
                        Country = c.Country,
                        FiscalPeriodStart = c.FiscalPeriodStart,
                        FiscalPeriodEnd = c.FiscalPeriodEnd,
                        FiscalYearStart = c.FiscalYearStart,
                        FiscalYearEnd = c.FiscalYearEnd,
                        FiscalYear = c.FiscalYear,
                        FiscalYearSuffix = !string.IsNullOrEmpty(c.FiscalYearSuffix) ? c.FiscalYearSuffix : string.Empty,
                        GLAPEnabled = c.GLAPEnabled,
                        GLAREnabled = c.GLAREnabled,
                        GLInventoryEnabled = c.GLInventoryEnabled,
                        GLPayrollEnabled = c.GLPayrollEnabled
                    };

                    // A site's Plant code becomes PlantID.
                    var sites = retVal.Site.Where(s => s.CompanyID == company.CompanyID);
                    company.Sites = sites.Select(site => new Brironix.ERPAnalyser.Schema.Site { Name = site.Name, PlantID = site.Plant }).ToArray();

                    var users = retVal.User.Where(u => u.CompanyID == company.CompanyID);
                    // DCDUserID becomes the report user's UserID.
                    company.Users = users.Select(user => new Brironix.ERPAnalyser.Schema.User
                                                             {
                                                                 Name = user.Name,
                                                                 Language = user.Language,
                                                                 LastLoginDate = user.LastLoginDate,
                                                                 UserID = user.DCDUserID,
                                                                 EmailAddress = user.EmailAddress
                                                             }).ToArray();

                    // A null StaticData list gives an empty array, so StaticChartData is never
                    // null.
                    var staticChartData = retValAnalysis.StaticData?.Where(s => s.CompanyID == company.CompanyID).ToArray() ?? new StaticData[0];
                    company.StaticChartData = new StaticDatum[staticChartData.Length];
                    for (int i = 0; i < staticChartData.Length; i++)
                    {
                        company.StaticChartData[i] = new StaticDatum
                        {
                            Label = staticChartData[i].TableName,
                            Data = new int[] { staticChartData[i].RecordCount }
                        };
                    }

                    // The key joins TotalName and TableLabel with one space. If two totals of one
                    // company yield the same key, ToDictionary throws ArgumentException. A null
                    // DynamicTotals list gives an empty dictionary.
                    company.OpenClosedChartData = retValAnalysis.DynamicTotals?.Where(d => d.CompanyID == company.CompanyID).ToDictionary(d => string.Format(@"{0} {1}", d.TotalName, d.TableLabel), d => d.RecordCount) ?? new Dictionary<string, int>();

                    // One series per distinct table name, in the order each name first appears in
                    // DynamicData, covering both script rows and SQL rows.
                    var uniqueTrans = retValAnalysis.DynamicData?.Where(d => d.CompanyID == company.CompanyID).Select(d => d.TableName).Distinct().ToArray() ?? new string[0];
                    company.TransactionChartData = new StaticDatum[uniqueTrans.Count()];

                    // Builds the twelve complete months before the current one, oldest first: with
                    // today in month M, index 0 is M-12 and index 11 is M-1. Current-month counts,
                    // which the SQL window includes, are not charted. Labels use "MMM yy" in the
                    // current culture.
                    var lastTwelveMonths = Enumerable.Range(1, 12).Select(i => new
                                                                                {
                                                                                    Year = DateTime.Today.AddMonths(i * -1).Year,
                                                                                    Month = DateTime.Today.AddMonths(i * -1).Month,
                                                                                    Label = DateTime.Today.AddMonths(i * -1).ToString("MMM yy")
                                                                                }).Reverse().ToArray();
                    // The labels share index positions with each series' Data array.
                    company.TransactionChartLabels = lastTwelveMonths.Select(l => l.Label).ToArray();
                    
                    for (int j = 0; j < uniqueTrans.Length; j++)
                    {
                        company.TransactionChartData[j] = new StaticDatum
                        {
                            Label = uniqueTrans[j],
                            Data = new int[12]
                        };
                        for (int i = 0; i < 12; i++)
                        {
                            var date = lastTwelveMonths[i];
                            // DynamicData cannot be null here, because this loop runs only when
                            // uniqueTrans is non-empty. A month with no matching row counts as 0
                            // through FirstOrDefault; if several rows match, the first one's count
                            // is used.
                            company.TransactionChartData[j].Data[i] = retValAnalysis.DynamicData.Where(r => r.CompanyID == company.CompanyID && r.TableName == uniqueTrans[j] && r.Year == date.Year && r.Month == date.Month).Select(r => r.RecordCount).FirstOrDefault();
                        }
                    }

                    // Only the LaborDtl and PartTran series go to the sub-ledger chart.
                    company.SubLedgerChartData = company.TransactionChartData.Where(r => new[] { "LaborDtl", "PartTran" }.Contains(r.Label)).ToArray();
                    // Must run after the line above, because it overwrites TransactionChartData,
                    // the list SubLedgerChartData was selected from; the Label match is exact and
                    // case-sensitive.
                    company.TransactionChartData = company.TransactionChartData.Where(r => !new[] { "LaborDtl", "PartTran" }.Contains(r.Label)).ToArray();

                    companies.Add(company);
                }

            }

            reportAnalysis.Companies = companies.ToArray();
        }
    }

}
