/*
 * Checks the rules behind the company probe's selections: which fiscal period and which users are
 * chosen, which tables get period parameters, and how the monthly counts handle a quoted company
 * id and the OpenEdge setting. Each test seeds its fresh database through ProbeTest and inspects
 * either the report or the CompanyAnalysis script result.
 */
using System.Linq;
using Brironix.ERPAnalyser.Core;
using Brironix.ERPAnalyser.Probe;
using Xunit;

namespace Brironix.ERPAnalyser.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests : ProbeTest
    {
        [Fact]
        public void FiscalPeriodNeedsAMainBookAndMatchesTodayByDateOnly()
        {
            InsertCompany("C1");
            InsertCompany("C2");
            Insert("GLBook", "C1", true);
            Insert("GLBook", "C2", false);
            Insert("FiscalPer", "C1", "MAIN", Today.AddDays(-10), Today.AddDays(-1));
            Insert("FiscalPer", "C1", "OTHER", Today.AddDays(-10), Today.AddDays(5));
            // Start and end both fall nine hours into today, so this period matches only if dates
            // are compared without their time. The earlier MAIN period ended yesterday, and OTHER
            // is not the main book.
            Insert("FiscalPer", "C1", "MAIN", Today.AddHours(9), Today.AddHours(9));
            Insert("FiscalPer", "C2", "MAIN", Today.AddDays(-10), Today.AddDays(5));
            Insert("FiscalYr", "C2", "MAIN", Today.AddDays(-100), Today, "", 2026);

            var c1 = RunProbe("C1");
            var c2 = RunProbe("C2");

            Assert.Equal(Today.AddHours(9), c1.FiscalPeriodStart);
            // C2's period covers today, but its GLBook row is not flagged, so no period is found;
            // its fiscal year is still read.
            Assert.Null(c2.FiscalPeriodStart);
            Assert.Equal(2026, c2.FiscalYear);
        }

        [Fact]
        public void UsersAreEnabledSeenInTheLast180DaysAndListedInCompListWithLanguageOnlyForAnId()
        {
            InsertCompany("C1");
            Insert("LangName", "enu", "English (US)");
            Insert("LangName", " ", "Blank");
            Insert("SysUserFile", "both", "Both", "", false, "C2~C1", Today.AddDays(-179), "enu");
            Insert("SysUserFile", "blank", "Blank Id", "", false, "C1", Today, " ");
            Insert("SysUserFile", "disabled", "Disabled", "", true, "C1", Today, "enu");
            Insert("SysUserFile", "old", "Old", "", false, "C1", Today.AddDays(-181), "enu");
            Insert("SysUserFile", "never", "Never", "", false, "C1", null, "enu");
            // The entry C10~c1 is expected to be left out: the id must match a whole ~-separated
            // entry of CompList, in the same case.
            Insert("SysUserFile", "other", "Other", "", false, "C10~c1", Today, "enu");

            var users = RunProbe("C1").Users;

            // The disabled user, the one last seen 181 days back and the one who never logged in
            // are excluded; 179 days back still counts.
            Assert.Equal(new[] { "both", "blank" }, users.Select(u => u.UserID));
            // The user whose language id is blank gets no language, even though LangName has a row
            // for that id.
            Assert.Equal(new[] { "English (US)", null }, users.Select(u => u.Language));
        }

        [Fact]
        public void PeriodParametersNameOnlyTheTablesWithADateField()
        {
            InsertCompany("C1");
            foreach (var table in new[] { "PODetail", "PORel", "OrderDtl", "OrderRel" })
                Insert(table, "C1", true);
            foreach (var table in new[] { "POHeader", "OrderHed", "InvcHead", "APInvHed", "JobHead", "LaborDtl", "PartTran" })
                Insert(table, "C1", true, Today);

            // Runs the script directly, without CompanyProbe, to inspect its period parameters.
            var analysis = Utils.RunProbeScript<CompanyAnalysis>("CompanyAnalysis");

            // Only the seven tables seeded with a date column appear, each paired with its date
            // field, in this order.
            Assert.Equal(new[] { "POHeader OrderDate", "OrderHed OrderDate", "InvcHead InvoiceDate", "APInvHed InvoiceDate", "JobHead CreateDate", "LaborDtl ClockInDate", "PartTran SysDate" },
                         analysis.DynamicPeriodParams.Select(p => p.TableName + " " + p.DateFieldName));
            Assert.All(analysis.DynamicPeriodParams, p => Assert.Equal("C1", p.CompanyID));
        }

        [Fact]
        public void MonthlyCountsQuoteTheCompanyIdAndAreSkippedOnOpenEdge()
        {
            // A company id containing an apostrophe checks that the quoted id still finds last
            // month's order at Data[11].
            InsertCompany("O'Neil");
            Insert("POHeader", "O'Neil", true, MonthStart(1));

            Assert.Equal(1, Assert.Single(RunProbe("O'Neil").TransactionChartData).Data[11]);

            // Switching the shared settings to OpenEdge is expected to empty the monthly series
            // but leave the open and closed totals.
            Settings.Current.CurrentEnvironment.DBType = AppServerDBType.OpenEdge;
            var company = RunProbe("O'Neil");

            Assert.Empty(company.TransactionChartData);
            Assert.Equal(1, company.OpenClosedChartData["Open Purchase Orders"]);
        }
    }
}
