/*
 * Maps database tables to classes for LINQ to SQL through Table and Column attributes; each
 * property reads the column of the same name. Most tables carry a Company column that scopes rows
 * to one company. The fiscal tables also carry FiscalCalendarID, matching the one on TblCompany.
 */
using System;
using System.Data.Linq.Mapping;
using Brironix.ERPAnalyser.Core;
using Brironix.ERPAnalyser.Schema;
namespace Brironix.ERPAnalyser.Probe.Scripts._10.x
{
    /// <summary>
    /// The table name includes its schema prefix, so queries address Erp.Company by that full name.
    /// </summary>
    [Table(Name= "Erp.Company")]
    public class TblCompany
    {
        [Column]
        public string Company { get; set; }

        [Column]
        public string FiscalCalendarID { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public string Address1 { get;set; }

        [Column]
        public string Address2 { get; set; }

        [Column]
        public string Address3 { get; set; }

        [Column]
        public string City { get; set; }

        [Column]
        public string State { get; set; }

        [Column]
        public string Zip { get; set; }

        [Column]
        public string Country { get; set; }

    }

    /// <summary>
    /// Rows are per Company with one Mainbook flag, a plain bool column.
    /// </summary>
    [Table(Name = "Erp.GLBook")]
    public class TblGLBook
    {
        [Column]
        public string Company { get; set; }
        [Column]
        public bool Mainbook { get; set; }
    }

    /// <summary>
    /// StartDate and EndDate are nullable, so NULL dates in the table read as null rather than
    /// failing.
    /// </summary>
    [Table(Name = "Erp.FiscalPer")]
    public class TblFiscalPer
    {
        [Column]
        public string Company { get; set; }

        [Column]
        public string FiscalCalendarID { get; set; }

        [Column]
        public DateTime? StartDate { get; set; }

        [Column]
        public DateTime? EndDate { get; set; }
    }

    [Table(Name="Erp.GLSyst")]
    public class TblGLSyst
    {
        [Column]
        public string Company { get; set; }

        [Column]
        public bool APInterfaced { get; set; }

        [Column]
        public bool PRInterfaced { get; set; }

        [Column]
        public bool ARInterfaced { get; set; }

        [Column]
        public bool PostInvtyWipCos { get; set; }
    }

    [Table(Name="Erp.Plant")]
    public class TblPlant
    {
        [Column]
        public string Company { get; set; }

        [Column]
        public string Plant { get; set; }

        [Column]
        public string Name { get; set; }
    }

    /// <summary>
    /// Unlike the Erp tables here, this has no Company column and carries a CompList string
    /// instead; LangNameID matches TblLangName.LangNameID.
    /// </summary>
    [Table(Name="Ice.SysUserFile")]
    public class TblSysUserFile
    {
        [Column]
        public bool UserDisabled { get; set; }

        [Column]
        public string CompList { get; set; }

        [Column]
        public DateTime? LastLogOnAttempt { get; set; }

        [Column]
        public string UserID { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public string EmailAddress { get; set; }

        [Column]
        public string LangNameID { get; set; }

        }

    /// <summary>
    /// Description is keyed by LangNameID, the same column TblSysUserFile carries.
    /// </summary>
    [Table(Name="Ice.LangName")]
    public class TblLangName
    {
        [Column]
        public string LangNameID { get; set; }

        [Column]
        public string Description { get; set; }
    }

    /// <summary>
    /// Rows are per Company and CurrencyID, with a BaseCurr flag read as a plain bool.
    /// </summary>
    [Table(Name = "Erp.Currency")]
    public class TblCurrency
    {
        [Column]
        public string CurrencyID { get; set; }

        [Column]
        public string Company { get; set; }

        [Column]
        public bool BaseCurr { get; set; }
    }

    /// <summary>
    /// Shares Company and FiscalCalendarID with TblFiscalPer and TblCompany. FiscalYear is a
    /// non-nullable int, while the dates and FiscalYearSuffix may be null.
    /// </summary>
    [Table(Name = "Erp.FiscalYr")]
    public class TblFiscalYr
    {
        [Column]
        public string Company { get; set; }

        [Column]
        public string FiscalCalendarID { get; set; }

        [Column]
        public DateTime? StartDate { get; set; }

        [Column]
        public DateTime? EndDate { get; set; }

        [Column]
        public string FiscalYearSuffix { get; set; }

        [Column]
        public int FiscalYear { get; set; }
    }

}
