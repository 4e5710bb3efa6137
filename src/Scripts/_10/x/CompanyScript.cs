/*
 * Collects company, site and recent-user information from the ERP database into one CompanyData
 * result. Run walks every company row and fills a Company from that row, then looks up related
 * currency, general-ledger, fiscal and GL settings rows by company ID. For each company it also
 * calls AddSites and AddDCDUsers, which append to lists shared across the whole loop. The three
 * lists are only wrapped into CompanyData after every company is processed.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Brironix.ERPAnalyser.Core;
using Brironix.ERPAnalyser.Probe.Scripts;
using Brironix.ERPAnalyser.Probe.Scripts._10.x;

namespace Brironix.ERPAnalyser.Probe.Scripts._10.x
{
    [ProbeScript("Company")]
    public class CompanyScript : ProbeScript<CompanyData>
    {
        /// <summary>
        /// Any lookup that finds no row leaves the matching Company properties at their defaults
        /// rather than failing.
        /// </summary>
        public override CompanyData Run()
        {
            var tCompany = Db.GetTable<TblCompany>();
            var lCompany = new List<Company>();
            var tUser = Db.GetTable<TblSysUserFile>();
            var lUser = new List<User>();
            var tCurrency = Db.GetTable<TblCurrency>();
            var tGLBook = Db.GetTable<TblGLBook>();
            var tFiscalPer = Db.GetTable<TblFiscalPer >();
            var tFiscalYear = Db.GetTable<TblFiscalYr>();
            var tGLSystModule = Db.GetTable<TblGLSyst>();
            var tLanguage = Db.GetTable<TblLangName>();
            var tSite = Db.GetTable<TblPlant>();
            var lSite = new List<Site>();

            foreach (var company in tCompany)
            {
                var adjCompany = new Company
                {
                    CompanyID = company.Company,
                    Name = company.Name,
                    Address1 = company.Address1,
                    Address2 = company.Address2,
                    Address3 = company.Address3,
                    City = company.City,
                    State = company.State,
                    Zip = company.Zip,
                    Country = company.Country,
                };

                // Takes the first currency marked as base for this company, so with several
                // flagged rows only one is reported.
                var currency = tCurrency.Where(curr => curr.Company == company.Company && curr.BaseCurr == true).FirstOrDefault();
                if (currency != null)
                {
                    adjCompany.BaseCurrency = currency.CurrencyID;
                }

                // The current fiscal period is only looked up when the company has a main GL book.
                var book = tGLBook.Where(b => b.Company == adjCompany.CompanyID && b.Mainbook == true).FirstOrDefault();
                if (book != null)
                {
                    // Matches a period on the company's own fiscal calendar whose range contains
                    // today, inclusive at both ends. A period ending today still matches, and a
                    // period starting tomorrow does not.
                    var fiscalPeriod = tFiscalPer.Where(fiscal => fiscal.Company == company.Company && fiscal.FiscalCalendarID == company.FiscalCalendarID && fiscal.StartDate.Value.Date <= System.DateTime.Today.Date && fiscal.EndDate.Value.Date >= System.DateTime.Today.Date).FirstOrDefault();
                    if (fiscalPeriod != null)
                    {
                        adjCompany.FiscalPeriodStart = fiscalPeriod.StartDate;
                        adjCompany.FiscalPeriodEnd = fiscalPeriod.EndDate;
                    }
                }
                // Unlike the period, the fiscal year is looked up whether or not a main book
                // exists, using the same calendar and today-in-range rule.
                var fiscalYear = tFiscalYear.Where(fiscal => fiscal.Company == company.Company && fiscal.FiscalCalendarID == company.FiscalCalendarID && fiscal.StartDate.Value.Date <= System.DateTime.Today.Date && fiscal.EndDate.Value.Date >= System.DateTime.Today.Date).FirstOrDefault();
                if (fiscalYear != null)
                {
                    adjCompany.FiscalYearStart = fiscalYear.StartDate;
                    adjCompany.FiscalYearEnd = fiscalYear.EndDate;
                    adjCompany.FiscalYear = fiscalYear.FiscalYear;
                    adjCompany.FiscalYearSuffix = fiscalYear.FiscalYearSuffix;
                }
                // Inventory posting is read from the WIP/COS posting flag, while the AP, payroll
                // and AR flags come from their interface columns.
                var glSysSettings = tGLSystModule.Where(glSys => glSys.Company == company.Company).FirstOrDefault();
                if (glSysSettings != null)
                {
                    adjCompany.GLAPEnabled = glSysSettings.APInterfaced;
                    adjCompany.GLPayrollEnabled = glSysSettings.PRInterfaced;
                    adjCompany.GLAREnabled = glSysSettings.ARInterfaced;
                    adjCompany.GLInventoryEnabled = glSysSettings.PostInvtyWipCos;
                }
                lCompany.Add(adjCompany);

                // Sites and users go into lists shared by all companies, so each entry carries its
                // CompanyID to tell them apart.
                AddSites(company, tSite, lSite);

                AddDCDUsers(company, tUser, lUser, tLanguage);
            }

            var companyData = new CompanyData 
            {
                Company = lCompany,
                Site = lSite,
                User = lUser
            };
            return companyData;
        }

        private static void AddDCDUsers(TblCompany company, Table<TblSysUserFile> tUser, List<User> lUser, Table<TblLangName> tLanguage)
        {
            // This query runs again for every company. It keeps enabled users whose last logon
            // attempt is strictly later than midnight 180 days before today.
            List<TblSysUserFile> userList = tUser.Where(user => user.UserDisabled == false)
                                      .Where(user => user.LastLogOnAttempt != null)
                                      .Where(user => user.LastLogOnAttempt > System.DateTime.Today.AddDays(-180))
                                      .ToList();

            foreach (var userfile in userList)
            {
                // CompList holds company IDs separated by '~'. Contains then needs an exact
                // whole-entry match, so "AB" does not match an entry "ABC". A user listed for two
                // companies produces one User per company.
                string[] companyList = userfile.CompList.Split('~');

                var theCompany = companyList.Contains(company.Company);
                if (theCompany)
                {
                    var adjUser = new User
                    {
                        CompanyID = company.Company,
                        DCDUserID = userfile.UserID,
                        Name = userfile.Name,
                        EmailAddress = userfile.EmailAddress,
                        LastLoginDate = userfile.LastLogOnAttempt,
                    };

                    // The language table is only queried for a non-blank language ID. A missing
                    // language row leaves Language unset.
                    if (userfile.LangNameID != null && userfile.LangNameID.Trim().Length > 0)
                    {
                        var userLang = tLanguage.Where(lang => lang.LangNameID == userfile.LangNameID).FirstOrDefault();
                        if (userLang != null)
                        {
                            adjUser.Language = userLang.Description;
                        }
                    }

                    lUser.Add(adjUser);
                }
            }
        }

        /// <summary>
        /// Reads every plant row for the company as a Site, then adds a fresh copy of each to the
        /// shared list.
        /// </summary>
        private static void AddSites(TblCompany company, Table<TblPlant> tSite, List<Site> lSite)
        {
            //Site Information is is Plant Table
            var allSites = tSite.Where(plant => plant.Company == company.Company)
                                .Select(siteResult => new Site
                                {
                                    Name = siteResult.Name,
                                    Plant = siteResult.Plant,
                                    CompanyID = siteResult.Company
                                });

            // ToList runs the plant query once before the loop adds entries.
            foreach (var site in allSites.ToList())
            {
                    var adjSite = new Site()
                    {
                        CompanyID = site.CompanyID,
                        Name = site.Name,
                        Plant = site.Plant,
                    };

                    lSite.Add(adjSite);
            }
        }
    }
}
