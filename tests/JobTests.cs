/*
 * Drives the program through CompanyProbe against a seeded SQLite database and checks each section
 * of the report: Main's JSON output, the company profile, the record counts, the open and closed
 * totals and the monthly trend. Each test inherits a fresh database and settings from ProbeTest,
 * seeds rows with Insert and reads one company back with RunProbe.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Brironix.ERPAnalyser.Core;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brironix.ERPAnalyser.Tests
{
    /// <summary>
    /// One test for each job of the company probe.
    /// </summary>
    public class JobTests : ProbeTest
    {
        [Fact]
        public void StartLoadsTheSettingsRunsTheProbeAndPrintsTheReport()
        {
            InsertCompany("C1");
            var settingsPath = Path.GetTempFileName();
            using (var writer = File.CreateText(settingsPath))
                new XmlSerializer(typeof(Settings)).Serialize(writer, Settings.Current);
            // Clearing Settings.Current makes Main load the settings from the file just written
            // rather than reuse the ones set by the constructor.
            Settings.Current = null;
            var output = new StringWriter();
            var console = Console.Out;
            // Main prints to Console.Out, so output is captured here and restored in finally even
            // if Main throws.
            Console.SetOut(output);
            try
            {
                Program.Main(new[] { settingsPath });
            }
            finally
            {
                Console.SetOut(console);
            }

            var company = JObject.Parse(output.ToString())["Companies"].Single();
            Assert.Equal("C1", (string)company["CompanyID"]);
            Assert.Equal("C1 Ltd", (string)company["Name"]);
        }

        [Fact]
        public void CompanyProfileHasHeaderCurrencyFiscalDatesGLFlagsSitesAndUsers()
        {
            InsertCompany("C1");
            Insert("Currency", "C1", "EUR", false);
            // Of the two currencies, only the row flagged true is expected as BaseCurrency.
            Insert("Currency", "C1", "GBP", true);
            Insert("GLBook", "C1", true);
            // MonthStart(-1) is the first day of next month. This MAIN period therefore runs from
            // the first to the last day of the current month and covers Today.
            Insert("FiscalPer", "C1", "MAIN", MonthStart(0), MonthStart(-1).AddDays(-1));
            Insert("FiscalYr", "C1", "MAIN", Today.AddMonths(-3), Today.AddMonths(9), "A", 2027);
            Insert("GLSyst", "C1", true, false, false, true);
            Insert("Plant", "C1", "MfgSys", "Main Plant");
            Insert("LangName", "enu", "English (US)");
            Insert("SysUserFile", "mary", "Mary", "mary@example.com", false, "C1", Today.AddDays(-2), "enu");

            var company = RunProbe("C1");

            Assert.Equal(new[] { "C1 Ltd", "1 High Street", "Leeds", "LS1", "UK" }, new[] { company.Name, company.Address1, company.City, company.Zip, company.Country });
            Assert.Equal("GBP", company.BaseCurrency);
            Assert.Equal(MonthStart(0), company.FiscalPeriodStart);
            Assert.Equal(MonthStart(-1).AddDays(-1), company.FiscalPeriodEnd);
            Assert.Equal(Today.AddMonths(-3), company.FiscalYearStart);
            Assert.Equal(2027, company.FiscalYear);
            Assert.Equal("A", company.FiscalYearSuffix);
            // The expected order shows that GLSyst's flag columns map to AP, Payroll, AR and
            // Inventory.
            Assert.Equal(new[] { true, false, false, true }, new[] { company.GLAPEnabled, company.GLPayrollEnabled, company.GLAREnabled, company.GLInventoryEnabled });
            var site = Assert.Single(company.Sites);
            Assert.Equal(new[] { "MfgSys", "Main Plant" }, new[] { site.PlantID, site.Name });
            var user = Assert.Single(company.Users);
            Assert.Equal(new[] { "mary", "Mary", "mary@example.com", "English (US)" }, new[] { user.UserID, user.Name, user.EmailAddress, user.Language });
            Assert.Equal(Today.AddDays(-2), user.LastLoginDate);
        }

        [Fact]
        public void RecordCountsLeaveOutInactivePartsAndSuppliersAndSplitCustomersBySuspects()
        {
            InsertCompany("C1");
            Insert("Part", "C1", false);
            Insert("Part", "C1", false);
            Insert("Part", "C1", true);
            Insert("PartBin", "C1", "P1");
            Insert("PartBin", "C1", "P1");
            Insert("PartBin", "C1", "P2");
            Insert("PartBin", "C1", "P3");
            Insert("PartRev", "C1", true, true);
            Insert("PartRev", "C1", true, false);
            Insert("Customer", "C1", "CUS");
            Insert("Customer", "C1", "SUS");
            Insert("Customer", "C1", "PRO");
            Insert("CustCnt", "C1");
            Insert("Vendor", "C1", false);
            Insert("Vendor", "C1", true);

            // Each static series carries a single value, so Single turns the series into a plain
            // label-to-count map.
            var counts = RunProbe("C1").StaticChartData.ToDictionary(d => d.Label, d => Assert.Single(d.Data));

            Assert.Equal(new[] { "Parts", "Parts OnHand", "Part Methods", "Customers", "Suspects / Prospects", "Customer Contacts", "Suppliers" }, counts.Keys);
            // Parts: the row flagged true is left out (2). Parts OnHand: distinct part numbers
            // among four bins (3). Part Methods: only the revision with both flags true (1).
            // Customers: CUS (1). Suspects / Prospects: SUS and PRO (2). Suppliers: the row
            // flagged true is left out (1).
            Assert.Equal(new[] { 2, 3, 1, 1, 2, 1, 1 }, counts.Values);
        }

        [Fact]
        public void OpenAndClosedTotalsFollowEachTablesStatusFlag()
        {
            InsertCompany("C1");
            Insert("POHeader", "C1", true, Today);
            Insert("POHeader", "C1", true, Today);
            Insert("POHeader", "C1", false, Today);
            Insert("OrderRel", "C1", false);
            Insert("APInvHed", "C1", true, Today);
            Insert("JobHead", "C1", true, Today);
            Insert("JobHead", "C1", false, Today);
            Insert("JobHead", "C1", false, Today);
            Insert("LaborDtl", "C1", true, Today);
            Insert("PartTran", "C1", false, Today);

            var totals = RunProbe("C1").OpenClosedChartData;

            Assert.Equal(new[] { "Open Purchase Orders", "Closed Purchase Orders", "Closed Sales Order Releases", "Open AP Invoices", "Open Jobs", "Closed Jobs", "Closed Labor Transactions", "Open Part Transactions" }, totals.Keys);
            // A true flag counts as open for POHeader and APInvHed but as closed for JobHead and
            // LaborDtl, and OrderRel's false row counts as closed. Labels whose total is zero are
            // absent from the expected keys.
            Assert.Equal(new[] { 2, 1, 1, 1, 2, 1, 1, 1 }, totals.Values);
        }

        [Fact]
        public void TrendCountsTheTwelveWholeMonthsOldestFirstWithSubLedgersApart()
        {
            InsertCompany("C1");
            Insert("POHeader", "C1", true, MonthStart(1));
            Insert("POHeader", "C1", false, MonthStart(1).AddDays(3));
            Insert("POHeader", "C1", true, MonthStart(11));
            Insert("POHeader", "C1", true, MonthStart(12));
            Insert("POHeader", "C1", true, Today);
            Insert("POHeader", "C1", true, Today.AddDays(-400));
            Insert("LaborDtl", "C1", true, MonthStart(2));
            Insert("PartTran", "C1", true, MonthStart(3));

            var company = RunProbe("C1");

            // Labels run from twelve months back to last month, so the current, unfinished month
            // has no slot.
            Assert.Equal(Enumerable.Range(1, 12).Reverse().Select(i => Today.AddMonths(-i).ToString("MMM yy")), company.TransactionChartLabels);
            var orders = Assert.Single(company.TransactionChartData);
            Assert.Equal("POHeader", orders.Label);
            // Index 11 is last month and holds both POHeader rows dated in it, open and closed
            // alike. MonthStart(11) lands at index 1 and MonthStart(12) at index 0. Today and the
            // row 400 days back fall outside the window.
            Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2 }, orders.Data);
            Assert.Equal(new[] { "LaborDtl", "PartTran" }, company.SubLedgerChartData.Select(d => d.Label));
            // LaborDtl dated two months back lands at index 10 and PartTran three months back at
            // index 9, each in its own series rather than in TransactionChartData.
            Assert.Equal(1, company.SubLedgerChartData[0].Data[10]);
            Assert.Equal(1, company.SubLedgerChartData[1].Data[9]);
        }
    }
}
