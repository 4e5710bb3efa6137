/*
 * Counts ERP records per company and packages the counts as a CompanyAnalysis. Run first sends
 * LINQ to SQL queries for master data to the database: parts, part bins, approved method
 * revisions, customers, prospects, contacts and suppliers. For each company those queries return,
 * it appends one StaticData to a list field. It then calls DynamicTotalCalculation once for each
 * transactional table; that method reads a Boolean status column by reflection, appends Open and
 * Closed DynamicTotals, and adds a DynamicPeriodParam per company when a date column name is
 * given. The enum helpers supply the table, column and total names these records carry, and the
 * four output lists are instance fields that Run hands over at the end.
 */
using System;
using System.Linq;
using Brironix.ERPAnalyser.Core;
using Brironix.ERPAnalyser.Schema;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Brironix.ERPAnalyser.Probe.Scripts._10.x
{
    /// <summary>
    /// This class defines a script that gathers record counts per company within ERP.
    /// </summary>
    [ProbeScript("CompanyAnalysis")]
    public class CompanyAnalysisScript : ProbeScript<CompanyAnalysis>
    {
        /// <summary>
        /// The work runs in two phases. The static counts come from strongly typed queries and are
        /// appended straight to staticDataOutput. The eleven DynamicTotalCalculation calls then
        /// fill the other list fields. Finally the lists are wrapped in the returned object.
        /// Nothing here clears the lists, so results build up over the life of one instance.
        /// </summary>
        public override CompanyAnalysis Run()
        {
            // Each Table<T> is only a query root on the data context. No row is read until a query
            // built on it is enumerated.
            var partTable = Db.GetTable<TblPart>();
            var compTable = Db.GetTable<TblCompany>();
            var partBinTable = Db.GetTable<TblPartBin>();
            var partRevTable = Db.GetTable<TblPartRev>();
            var custTable = Db.GetTable<TblCustomer>();
            var custCntTable = Db.GetTable<TblCustCnt>();
            var venTable = Db.GetTable<TblVendor>();
            var poTable = Db.GetTable<TblPOHeader>();
            var podTable = Db.GetTable<TblPODetail>();
            var porlTable = Db.GetTable<TblPORel>();
            var orderTable = Db.GetTable<TblOrderHed>();
            var orderDTable = Db.GetTable<TblOrderDtl>();
            var orderRTable = Db.GetTable<TblOrderRel>();
            var invcTable = Db.GetTable<TblInvcHead>();
            var apTable = Db.GetTable<TblAPInvHed>();
            var jobTable = Db.GetTable<TblJobHead>();
            var laborTable = Db.GetTable<TblLaborDtl>();
            var ptTable = Db.GetTable<TblPartTran>();

            // These labels end up in DynamicTotals.TableLabel. The static sections set their
            // TableName text inline instead.
            string tableLabelPT = "Part Transactions";
            string tableLabelPORel = "Purchase Order Releases";
            string tableLabelSO = "Sales Orders";
            string tableLabelSODetail = "Sales Order Lines";
            string tableLabelSORel = "Sales Order Releases";
            string tableLabelARInvoice = "AR Invoices";
            string tableLabelAP = "AP Invoices";
            string tableLabelLabor = "Labor Transactions";
            string tableLabelJob = "Jobs";
            // The customer type code splits customer rows in two. Rows equal to it are counted as
            // Customers, and rows that differ from it are counted as Suspects / Prospects.
            string customerType = "CUS";
            string tableLabelPO = "Purchase Orders";
            string tableLabelPODetail = "Purchase Order Lines";

            // Because partTable is queryable, the join, filter and grouping are sent to the
            // database as one query. The inner join keeps only parts whose Company has a row in
            // the company table. A company whose parts are all inactive yields no entry at all,
            // rather than a zero. For example, 3 parts in company A with one inactive gives Count
            // 2.
            var partsByComp = partTable.Join(compTable, part => part.Company, company => company.Company, (part, company) => new { part, company })
                .Where(h => h.part.InActive == false)
                .GroupBy(h => h.part.Company, h => h.part, (company, partgroup) => new
                {
                    Company = company,
                    Count = partgroup.Count()
                });
            // The foreach is what runs the query. It adds one StaticData per company group.
            foreach (var c in partsByComp)
            {
                StaticData sdata = new StaticData();
                sdata.CompanyID = c.Company;
                sdata.TableName = "Parts";
                sdata.RecordCount = c.Count;
                staticDataOutput.Add(sdata);
            }

            // Distinct on the (Company, PartNum) pair collapses bin rows. A part stocked in
            // several bins therefore counts once per company. For example, rows (A,P1), (A,P1) and
            // (A,P2) give a count of 2 for A. Unlike the other counts, this one does not join to
            // the company table.
            var partsOnHandInfoByComp = (from data in partBinTable
                                         select new
                                         {
                                             Company = data.Company,
                                             Part = data.PartNum
                                         }).Distinct().GroupBy(data => data.Company);
            // ToList runs the grouped query once before the loop. comp.Count() then counts the
            // distinct parts in each group.
            foreach (var comp in partsOnHandInfoByComp.ToList())
            {
                StaticData sdata = new StaticData();
                sdata.CompanyID = comp.Key;
                sdata.TableName = "Parts OnHand";
                sdata.RecordCount = comp.Count();
                staticDataOutput.Add(sdata);
            }

            // A revision is counted only when Approved and Method are both true. If either flag is
            // false, the row is left out.
            var partRevByComp = partRevTable.Join(compTable, partrev => partrev.Company, company => company.Company, (partrev, company) => new { partrev, company })
                .Where(h => h.partrev.Approved == true && h.partrev.Method == true)
                .GroupBy(h => h.partrev.Company, h => h.partrev, (company, partRevGroup) => new
                {
                    Company = company,
                    Count = partRevGroup.Count()
                });
            foreach (var c in partRevByComp)
            {
                StaticData sdata = new StaticData();
                sdata.CompanyID = c.Company;
                sdata.TableName = "Part Methods";
                sdata.RecordCount = c.Count;
                staticDataOutput.Add(sdata);
            }
                       

            // customers & suspects count & prospect count 
            var customerByComp = custTable.Join(compTable, cust => cust.Company, company => company.Company, (cust, company) => new { cust, company })
                .Where(h => h.cust.CustomerType == customerType)
                .GroupBy(h => h.cust.Company, h => h.cust, (company, custGroup) => new
                {
                    Company = company,
                    Count = custGroup.Count()
                });
            // One Customers entry is added per company that has at least one row of the customer
            // type.
            foreach (var c in customerByComp)
            {
                StaticData sdata = new StaticData();
                sdata.CompanyID = c.Company;
                sdata.TableName = "Customers";
                sdata.RecordCount = c.Count;
                staticDataOutput.Add(sdata);
            }
            // This is the same join and grouping as the customer query, with the type test
            // inverted.
            var prospectByComp = custTable.Join(compTable, cust => cust.Company, company => company.Company, (cust, company) => new { cust, company })
                .Where(h => h.cust.CustomerType != customerType)
                .GroupBy(h => h.cust.Company, h => h.cust, (company, custGroup) => new
                {
                    Company = company,
                    Count = custGroup.Count()
                });
            foreach (var c in prospectByComp)
            {
                StaticData sdata = new StaticData();
                sdata.CompanyID = c.Company;
                sdata.TableName = "Suspects / Prospects";
                sdata.RecordCount = c.Count;
                staticDataOutput.Add(sdata);
            }

            // There is no filter here. Every contact row whose company exists in the company table
            // is counted.
            var custCntByComp = custCntTable.Join(compTable, custCnt => custCnt.Company, company => company.Company, (custCnt, company) => new { custCnt, company })
                .GroupBy(h => h.custCnt.Company, h => h.custCnt, (company, custCntGroup) => new
                {
                    Company = company,
                    Count = custCntGroup.Count()
                });
            foreach (var c in custCntByComp)
            {
                StaticData sdata = new StaticData();
                sdata.CompanyID = c.Company;
                sdata.TableName = "Customer Contacts";
                sdata.RecordCount = c.Count;
                staticDataOutput.Add(sdata);
            }
            

            // The vendor's own property is spelled Inactive, while the part's is InActive. Each
            // name must match its mapped class exactly.
            var vendorByComp = venTable.Join(compTable, vend => vend.Company, company => company.Company, (vend, company) => new { vend, company })
                .Where(h => h.vend.Inactive == false)
                .GroupBy(h => h.vend.Company, h => h.vend, (company, vendorGroup) => new
                {
                    Company = company,
                    Count = vendorGroup.Count()
                });
            foreach (var c in vendorByComp)
            {
                StaticData sdata = new StaticData();
                sdata.CompanyID = c.Company;
                sdata.TableName = "Suppliers";
                sdata.RecordCount = c.Count;
                staticDataOutput.Add(sdata);
            }

            #region Running total calculations

            // Purchase Order
            DynamicTotalCalculation(GetTableName((int)TableName.POHeader), GetStatusFieldColumnName((int)StatusField.OpenOrder), poTable, compTable,
                            false, tableLabelPO,
                            GetAvgFieldName((int)AvgDateField.OrderDate));

            // Purchase Lines
            DynamicTotalCalculation(GetTableName((int)TableName.PODetail), GetStatusFieldColumnName((int)StatusField.OpenLine),
                            podTable, compTable, false, tableLabelPODetail);

            // Purchase Releases
            DynamicTotalCalculation(GetTableName((int)TableName.PORel), GetStatusFieldColumnName((int)StatusField.OpenRelease),
                            porlTable, compTable, false, tableLabelPORel);

            // Sales orders
            DynamicTotalCalculation(GetTableName((int)TableName.OrderHed), GetStatusFieldColumnName((int)StatusField.OpenOrder),
                            orderTable, compTable, false, tableLabelSO,
                            GetAvgFieldName((int)AvgDateField.OrderDate));

            // sales order lines
            DynamicTotalCalculation(GetTableName((int)TableName.OrderDtl), GetStatusFieldColumnName((int)StatusField.OpenLine),
                            orderDTable, compTable, false, tableLabelSODetail);

            // sales order releases
            DynamicTotalCalculation(GetTableName((int)TableName.OrderRel), GetStatusFieldColumnName((int)StatusField.OpenRelease),
                            orderRTable, compTable, false, tableLabelSORel);

            // Invoices
            DynamicTotalCalculation(GetTableName((int)TableName.InvcHead), GetStatusFieldColumnName((int)StatusField.OpenInvoice),
                            invcTable, compTable, false, tableLabelARInvoice,
                            GetAvgFieldName((int)AvgDateField.InvoiceDate));

            // supplier invoices / payables
            DynamicTotalCalculation(GetTableName((int)TableName.APInvHed), GetStatusFieldColumnName((int)StatusField.OpenPayable),
                            apTable, compTable, false, tableLabelAP,
                            GetAvgFieldName((int)AvgDateField.InvoiceDate));

            // The true argument flips the meaning of the status column. For jobs, JobClosed false
            // counts as Open and true counts as Closed. The labour and part transaction calls
            // below do the same with PostedToGL, where true counts as Closed. The calls above pass
            // false, so a true OpenOrder, OpenLine and similar value counts as Open.
            DynamicTotalCalculation(GetTableName((int)TableName.JobHead), GetStatusFieldColumnName((int)StatusField.JobClosed),
                            jobTable, compTable, true, tableLabelJob,
                            GetAvgFieldName((int)AvgDateField.CreateDate));

            // labour transactions
            DynamicTotalCalculation(GetTableName((int)TableName.LaborDtl), GetStatusFieldColumnName((int)StatusField.PostedToGL),
                            laborTable, compTable, true, tableLabelLabor,
                            GetAvgFieldName((int)AvgDateField.ClockInDate));

            // part transations
            DynamicTotalCalculation(GetTableName((int)TableName.PartTran), GetStatusFieldColumnName((int)StatusField.PostedToGL),
                            ptTable, compTable, true, tableLabelPT,
                            GetAvgFieldName((int)AvgDateField.SysDate));

            #endregion Running total calculations


            // Return the analysis object
            return new CompanyAnalysis()
            {
                StaticData = staticDataOutput,
                DynamicData = dynamicDataOutput,
                DynamicTotals = dynamicTotalsOutput,
                DynamicPeriodParams = dynamicPeriodParamOutput

            };

        }

        /// <summary>
        /// Prepares the Dynamic Totals by Company 
        /// </summary>
        public void DynamicTotalCalculation(string tableName, string statusField,
             System.Collections.Generic.IEnumerable<dynamic> TableResult, Table<TblCompany> companies,
             bool negative, string tableLabel, string avgField = "")
        {
            try
            {
                // TableResult is typed as IEnumerable<dynamic>, so Enumerable.Join is used and the
                // join runs in memory. Each of the up to three passes enumerates the whole table
                // again. The status value is fetched by reflection using statusField. It returns a
                // boxed bool, and the runtime binder compares that to !negative. For example, with
                // negative false, a row with OpenOrder true matches here. If the row type has no
                // property of that name, GetProperty returns null and the call throws.
                var openByStatusField = TableResult.Join(companies, open => open.Company, company => company.Company, (open, company) => new { open, company })
                .Where(d => d.open.GetType().GetProperty(statusField).GetValue(d.open) == !negative)
                .GroupBy(d => d.open.Company, d => d.open, (company, openGroup) => new
                {
                    Company = company,
                    Count = openGroup.Count()
                });

                // One Open DynamicTotals is added per company with at least one matching row. A
                // company with no open rows gets no Open entry.
                foreach (var groupResult in openByStatusField)
                {
                    DynamicTotals dt = new DynamicTotals();
                    dt.CompanyID = groupResult.Company;
                    dt.TableName = tableName;
                    dt.TotalName = GetDynamicToolType((int)DynamicToolType.Open);
                    dt.TableLabel = tableLabel;
                    dt.RecordCount = groupResult.Count;
                    dynamicTotalsOutput.Add(dt);

                }
                // closed
                var closeByStatusField = TableResult.Join(companies, close => close.Company, company => company.Company, (close, company) => new { close, company })
                .Where(d => d.close.GetType().GetProperty(statusField).GetValue(d.close) == negative)
                .GroupBy(d => d.close.Company, d => d.close, (company, openGroup) => new
                {
                    Company = company,
                    Count = openGroup.Count()
                });

                // The closed pass matches value == negative, the exact complement of the open
                // test. Each row of a joined company therefore lands in exactly one of the two
                // totals.
                foreach (var groupResult in closeByStatusField)
                {
                    DynamicTotals dt = new DynamicTotals();
                    dt.CompanyID = groupResult.Company;
                    dt.TableName = tableName;
                    dt.TotalName = GetDynamicToolType((int)DynamicToolType.Closed);
                    dt.TableLabel = tableLabel;
                    dt.RecordCount = groupResult.Count;
                    dynamicTotalsOutput.Add(dt);
                }

                // based on date
                if (avgField.Length > 0)
                {
                    // The default empty avgField skips this block. That is why the line and
                    // release tables get no period parameters. Distinct on the anonymous type
                    // compares Company values, so a company with 500 rows yields one entry.
                    var companiesToCompute = TableResult.Join(companies, dynamicPeriod => dynamicPeriod.Company,
                        company => company.Company, (dynamicPeriod, company) => new
                        {
                            Company = dynamicPeriod.Company
                        }).Distinct();

                    // Only the table name and the date column name are recorded here. No date
                    // values are read in this method.
                    foreach (var comp in companiesToCompute)
                    {
                        DynamicPeriodParam dpp = new DynamicPeriodParam();
                        dpp.CompanyID = comp.Company;
                        dpp.TableName = tableName;
                        dpp.DateFieldName = avgField;
                        dynamicPeriodParamOutput.Add(dpp);
                    }

                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Gets the status field column name
        /// </summary>
        public string GetStatusFieldColumnName(int position)
        {
            // The int is a position in StatusField, and the returned name must also be a property
            // name on the mapped row types. An index outside the enum makes Enum.GetName return
            // null, and ToString then throws NullReferenceException. Sales orders reuse OpenOrder to
            // OpenRelease and part transactions reuse PostedToGL, because their tables share those
            // column names.
            return Enum.GetName(typeof(CompanyAnalysisScript.StatusField), position).ToString();
        }

        /// <summary>
        /// The int is a position in TableName. For example, (int)TableName.OrderHed is 3 and
        /// returns "OrderHed". The name stored omits the "Erp." schema prefix used in the mapping
        /// attributes. An undefined position makes Enum.GetName return null, so ToString throws.
        /// </summary>
        public string GetTableName(int position)
        {
            return Enum.GetName(typeof(CompanyAnalysisScript.TableName), position).ToString();
        }

        /// <summary>
        /// The same index rules apply as for the other enum lookups. Only Open and Closed are
        /// requested in this class.
        /// </summary>
        public string GetDynamicToolType(int position)
        {
            // For example, position 0 gives "Open" and position 1 gives "Closed". These strings
            // become DynamicTotals.TotalName.
            return Enum.GetName(typeof(CompanyAnalysisScript.DynamicToolType), position).ToString();
        }

        /// <summary>
        /// Defines the avg field name
        /// </summary>
        public string GetAvgFieldName(int position)
        {
            // The returned name is passed on as DynamicPeriodParam.DateFieldName. For example,
            // (int)AvgDateField.SysDate is 4 and gives "SysDate", which matches the date property
            // on TblPartTran.
            return Enum.GetName(typeof(CompanyAnalysisScript.AvgDateField), position).ToString();
        }

        /// <summary>
        /// Dynamic Totals Enumerator
        /// </summary>
        public enum DynamicToolType
        {
            /// <summary>
            /// Each caller casts a member to int and the helper maps it straight back to its name.
            /// Reordering members therefore does not change the strings produced.
            /// </summary>
            Open,
            Closed,
            Avg
        }

        /// <summary>
        /// Defines Table Status field enummerator
        /// </summary>
        public enum StatusField
        {
            /// <summary>
            /// Each name must equal a Boolean property on the mapped classes below.
            /// </summary>
            OpenOrder,
            OpenLine,
            OpenRelease,
            OpenInvoice,
            OpenPayable,
            /// <summary>
            /// JobClosed is true when the job is closed, which is the opposite sense of the Open...
            /// names. Run pairs it with negative set to true.
            /// </summary>
            JobClosed,
            /// <summary>
            /// PostedToGL is shared by TblLaborDtl and TblPartTran. Both are passed with negative
            /// set to true, so posted rows count as Closed.
            /// </summary>
            PostedToGL
        }

        /// <summary>
        /// Table Enumberator
        /// </summary>
        public enum TableName
        {
            /// <summary>
            /// The member names match the mapped table names without their schema prefix. They
            /// serve only as the TableName text on output records.
            /// </summary>
            POHeader,
            PODetail,
            PORel,
            OrderHed,
            OrderDtl,
            OrderRel,
            InvcHead,
            APInvHed,
            JobHead,
            LaborDtl,
            PartTran
        }

        /// <summary>
        /// Date Field NAme
        /// </summary>
        public enum AvgDateField
        {
            /// <summary>
            /// Each name must match a nullable DateTime property on the mapped class. OrderDate
            /// serves both purchase and sales order headers, and InvoiceDate serves both AR and AP
            /// invoices.
            /// </summary>
            OrderDate,
            InvoiceDate,
            CreateDate,
            ClockInDate,
            SysDate
        }


        // The list to store static data
        private System.Collections.Generic.List<StaticData> staticDataOutput = new System.Collections.Generic.List<StaticData>();

        // The list to store dynamic totals data
        private System.Collections.Generic.List<DynamicTotals> dynamicTotalsOutput = new System.Collections.Generic.List<DynamicTotals>();

        // Dynamic period params
        private System.Collections.Generic.List<DynamicPeriodParam> dynamicPeriodParamOutput = new System.Collections.Generic.List<DynamicPeriodParam>();

        // The list to store dynamic csv data
        private System.Collections.Generic.List<DynamicData> dynamicDataOutput = new System.Collections.Generic.List<DynamicData>();

        /// <summary>
        /// The nested classes map only the columns this script reads. ColumnAttribute has no Name,
        /// so each property name must equal the database column name.
        /// </summary>
        [Table(Name = "Erp.Part")]
        public class TblPart
        {
            /// <summary>
            /// Company is the join key for every query in this class. It is matched against
            /// TblCompany.Company.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// The parts count keeps only rows where InActive is false.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean InActive
            { get; set; }
        }

        /// <summary>
        /// PartBin is read only for company and part number. Bin and quantity columns are not
        /// mapped.
        /// </summary>
        [Table(Name = "Erp.PartBin")]
        public class TblPartBin
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// PartNum is used only to make the (Company, PartNum) pairs distinct.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.String PartNum
            { get; set; }
        }

        /// <summary>
        /// PartRev is counted under Part Methods.
        /// </summary>
        [Table(Name = "Erp.PartRev")]
        public class TblPartRev
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// Approved must be true, together with Method, for the row to be counted.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean Approved
            { get; set; }

            /// <summary>
            /// Method must also be true for the revision to be counted.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean Method
            { get; set; }
        }


        /// <summary>
        /// The mapped customer rows feed both the customer count and the prospect count.
        /// </summary>
        [Table(Name = "Erp.Customer")]
        public class TblCustomer
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// CustomerType is compared to the customer type code in Run to split customers from
            /// prospects.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.String CustomerType
            { get; set; }
        }


        /// <summary>
        /// Only Company is mapped, because contacts are counted without any filter.
        /// </summary>
        [Table(Name = "Erp.CustCnt")]
        public class TblCustCnt
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }
        }

        /// <summary>
        /// Vendor rows feed the Suppliers count.
        /// </summary>
        [Table(Name = "Erp.Vendor")]
        public class TblVendor
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// The Suppliers count keeps only rows where Inactive is false.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean Inactive
            { get; set; }
        }

        /// <summary>
        /// Each transactional class exposes Company, one Boolean status property and optionally a
        /// date property. DynamicTotalCalculation reaches the last two only by name.
        /// </summary>
        [Table(Name = "Erp.POHeader")]
        public class TblPOHeader
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// OpenOrder is read by reflection. A true value counts as Open, since this table is
            /// passed with negative false.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenOrder
            { get; set; }

            /// <summary>
            /// The date is mapped but not read here. Only its name travels on as DateFieldName.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.Nullable<global::System.DateTime> OrderDate
            { get; set; }
        }

        /// <summary>
        /// PODetail is passed without a date field name, so it gets no period parameters.
        /// </summary>
        [Table(Name = "Erp.PODetail")]
        public class TblPODetail
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// A true OpenLine counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenLine
            { get; set; }
        }

        /// <summary>
        /// PORel is passed without a date field name.
        /// </summary>
        [Table(Name = "Erp.PORel")]
        public class TblPORel
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// A true OpenRelease counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenRelease
            { get; set; }
        }

        /// <summary>
        /// The sales order header shares its status and date names with TblPOHeader. This lets the
        /// same enum members serve both tables.
        /// </summary>
        [Table(Name = "Erp.OrderHed")]
        public class TblOrderHed
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// A true OpenOrder counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenOrder
            { get; set; }

            /// <summary>
            /// OrderDate is named in the period parameter for sales orders.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.Nullable<global::System.DateTime> OrderDate
            { get; set; }
        }

        /// <summary>
        /// OrderDtl is passed without a date field name.
        /// </summary>
        [Table(Name = "Erp.OrderDtl")]
        public class TblOrderDtl
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// A true OpenLine counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenLine
            { get; set; }
        }

        /// <summary>
        /// OrderRel is passed without a date field name.
        /// </summary>
        [Table(Name = "Erp.OrderRel")]
        public class TblOrderRel
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// A true OpenRelease counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenRelease
            { get; set; }
        }

        /// <summary>
        /// AR invoice headers use OpenInvoice and InvoiceDate.
        /// </summary>
        [Table(Name = "Erp.InvcHead")]
        public class TblInvcHead
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// A true OpenInvoice counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenInvoice
            { get; set; }

            /// <summary>
            /// InvoiceDate is shared by name with TblAPInvHed.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.Nullable<global::System.DateTime> InvoiceDate
            { get; set; }
        }

        /// <summary>
        /// AP invoice headers use OpenPayable and InvoiceDate.
        /// </summary>
        [Table(Name = "Erp.APInvHed")]
        public class TblAPInvHed
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// A true OpenPayable counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean OpenPayable
            { get; set; }

            /// <summary>
            /// This is the same column name as on TblInvcHead, so one enum member serves both.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.Nullable<global::System.DateTime> InvoiceDate
            { get; set; }

        }

        /// <summary>
        /// Job headers are the first table passed with negative set to true.
        /// </summary>
        [Table(Name = "Erp.JobHead")]
        public class TblJobHead
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// JobClosed true counts as Closed, and false counts as Open.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean JobClosed
            { get; set; }

            /// <summary>
            /// CreateDate is named in the period parameter for jobs.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.Nullable<global::System.DateTime> CreateDate
            { get; set; }
        }

        /// <summary>
        /// Labour detail rows are grouped by Company and split on PostedToGL.
        /// </summary>
        [Table(Name = "Erp.LaborDtl")]
        public class TblLaborDtl
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// PostedToGL true counts as Closed, because negative is true.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean PostedToGL
            { get; set; }

            /// <summary>
            /// ClockInDate is named in the period parameter for labour transactions.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.Nullable<global::System.DateTime> ClockInDate
            { get; set; }
        }

        /// <summary>
        /// Part transaction rows are grouped and split the same way as labour rows.
        /// </summary>
        [Table(Name = "Erp.PartTran")]
        public class TblPartTran
        {
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public string Company
            { get; set; }

            /// <summary>
            /// PostedToGL true counts as Closed, because negative is true.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public global::System.Boolean PostedToGL
            { get; set; }

            /// <summary>
            /// SysDate is named in the period parameter for part transactions.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute]
            public System.Nullable<global::System.DateTime> SysDate
            { get; set; }
        }

    }
}
