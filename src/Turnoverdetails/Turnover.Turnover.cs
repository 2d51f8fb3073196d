/*
 * Produces a turnover DataTable for one report run. It starts worker threads on a TurnoverRequest
 * and a TurnoverReportRunner, then polls until they stop or gcErrormessage reports a failure. It
 * then merges the class-level tables foTurnoverTable, fourthTable and refundTurnoverTable into
 * cashTurnoverTable, keyed by tradercd or aeroflot. The branomex argument is shared state: its
 * gcConn must be open on entry and is closed on every later return, and its gcErrormessage is read
 * during the wait and overwritten with the outcome. Derived columns are filled in two passes over
 * the merged rows, and rows without buy or sale figures are dropped before returning.
 */
using System;
using System.Linq;
using Velmera;
using System.Data;
using System.Threading;
using Microsoft.VisualBasic;
using System.Text.RegularExpressions;

namespace Turnoverdetails
{
    public partial class Turnover
    {
        /// <summary>
        /// Returns the merged cashTurnoverTable when the absolute angle selection is 7, 207, 17 or
        /// 217. For any other value the threads still run, but no merge is done and the table is
        /// returned after AcceptChanges. Returns null when the connection is not open, when a
        /// 64-bit OS runs this as a 32-bit process, when gcErrormessage carries a failure while any
        /// of the four tables is null, or when an exception is thrown.
        /// </summary>
        public DataTable getTurnover(Int32 tnEntireexchange, string tcExchangecode, Int32 tnEntirebooktype,
                                    string tcBooktypecode, Int32 tnStartsettlement, Int32 tnEndSettlement,
                                     DateTime tdStartdate, DateTime tdEnddate, Int32 tnIgnorefirmnumber, Int32 tnAngleselection,
                                     Int32 tnDatasessionid, string tcBackend, string tcMainstring,
                                     string tcSubstring, Int32 tnIgnoreexchange, Int32 tnSebiturnover, Int32 tnAdjustrefund, branomex loVelmera)
                                     
        {
            // Passed unchanged as the last argument to WriteToErrorLog in the catch block.
            string lcDllname = "";
            // Holds the cashTurnoverTable row found by key in the merge loops; null means no
            // match, so a new row is added instead.
            DataRow lodatarow;
            // Despite the name, this is the sum of salquantity over all rows, not a maximum; it is
            // the denominator for percentage.
            double lnMaxcrossvalue = 0;
            // Sum of salevalue over all rows, used as the denominator for perpnl.
            double lnTotalcrossvalue = 0;
            // Sum of the settled notbasis values, used as the denominator for lagepnl.
            double lnTotalpnl = 0;
            DataRow lrnewrow;
            Thread loOurmainthread;
            Thread loOursummainthread;
            // Stays null unless tnAdjustrefund is 1; the wait loop and the abort step both treat
            // null as finished.
            Thread loOurlageadjustthread = null;
            Thread loOurbhavcopythread;
            TurnoverReportRunner loRunner;
            System.Data.DataTable loResult;

            // Carries every argument to the worker methods; the runner receives it through
            // Context, and the cash thread runs a method on it directly.
            TurnoverRequest loRequest = new TurnoverRequest();
            // Parameters and the properties they fill have different names (tnEntireexchange goes
            // to ClientFlag, tnStartsettlement to ReportYear), so follow these assignments rather
            // than the names when adding or moving an argument.
            loRequest.ClientFlag = tnEntireexchange;
            loRequest.ClientCode = tcExchangecode;
            loRequest.EntireExchange = tnEntirebooktype;
            loRequest.ExchangeCode = tcBooktypecode;
            loRequest.ReportYear = tnStartsettlement;
            loRequest.ReportMonth = tnEndSettlement;
            loRequest.FromDate = tdStartdate;
            loRequest.ToDate = tdEnddate;
            loRequest.ClientType = tnIgnorefirmnumber;
            loRequest.SegmentId = tnAngleselection;
            loRequest.ProductId = tnDatasessionid;
            loRequest.ProductCode = tcBackend;
            loRequest.ProductName = tcMainstring;
            loRequest.BranchCode = tcSubstring;
            loRequest.ReportMode = tnIgnoreexchange;
            loRequest.Scope = tnSebiturnover;
            loRequest.OutputFormat = tnAdjustrefund;
            loRequest.CommonLib = loVelmera;
            // Gives the request a reference to this instance, whose table fields are read once the
            // threads are done.
            loRequest.Owner = this;

            try
            {
                loRunner = new TurnoverReportRunner();
                loRunner.Context = loRequest;
                // This return leaves gcConn as it is; every later return closes it if it is open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = StringTable.ResourceStringTable.ReadString(1);
                    return null;
                }

                // Refuses to run as a 32-bit process on a 64-bit OS, closing the connection before
                // returning null; on a 32-bit OS the check is skipped.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = StringTable.ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                lodatarow = null;
                loRunner.ForfeitRemark = null;
                loRunner.InclBrokerRemark = null;
                loRunner.RefundRemark = null;
                lnMaxcrossvalue = 0;
                lnTotalcrossvalue = 0;
                lnTotalpnl = 0;
                lrnewrow = null;
                DataSet loOutdataset = new DataSet();
                loOurbhavcopythread = null;
                loOurmainthread = null;
                loOursummainthread = null;
                loOurlageadjustthread = null;
                // The cash thread runs on the request rather than the runner and starts first,
                // before any remark field is set.
                loOurbhavcopythread = new Thread(loRequest.RunCashTurnover);
                loOurbhavcopythread.Name = "Cash bhavcopy calculation";
                loOurbhavcopythread.Start();
                // Each remark field is set from tcMainstring, with "delete from" rewritten to
                // carry an inline SQL comment when Strings.InStr returns a positive position. Each
                // assignment precedes the Start of its matching thread, so the value is in place
                // when that thread begins.
                if (Strings.InStr("delete from", tcMainstring, CompareMethod.Binary) > 0)
                {
                    loRunner.ForfeitRemark = tcMainstring.Replace("delete from", "delete /* LMINHG */ from");
                }
                else
                {
                    loRunner.ForfeitRemark = tcMainstring;
                }
                // Starts are staggered by two seconds each, so the wait loop begins four seconds
                // after the cash thread, or six when the refund thread is also started.
                System.Threading.Thread.Sleep(2000);   
                loOurmainthread = new Thread(loRunner.RunForfeitTurnover);
                loOurmainthread.Name = "Turnover details IG main part";
                loOurmainthread.Start();
                if (Strings.InStr("delete from", tcMainstring, CompareMethod.Binary) > 0)
                {
                    loRunner.InclBrokerRemark = tcMainstring.Replace("delete from", "delete /* LMINHG */ from");
                }
                else
                {
                    loRunner.InclBrokerRemark = tcMainstring;
                }
                System.Threading.Thread.Sleep(2000);
                loOursummainthread = new Thread(loRunner.RunInclBrokerageTurnover);
                loOursummainthread.Name = "Turnover details Summary part";
                loOursummainthread.Start();
                if (Strings.InStr("delete from", tcMainstring, CompareMethod.Binary) > 0)
                {
                    loRunner.RefundRemark = tcMainstring.Replace("delete from", "delete /* LMINHG */ from");
                }
                else
                {
                    loRunner.RefundRemark = tcMainstring;
                }
                // The refund thread runs only when tnAdjustrefund is exactly 1, although
                // RefundRemark is set either way.
                if (tnAdjustrefund == 1)
                {
                    System.Threading.Thread.Sleep(2000);
                    loOurlageadjustthread = new Thread(loRunner.RunRefundTurnover);
                    loOurlageadjustthread.Name = "Turnover details Refund Adjustment";
                    loOurlageadjustthread.Start();
                }
                // Polls every five seconds. It exits once each thread is Stopped or Unstarted,
                // with a null refund thread counted as done. It also exits as soon as
                // gcErrormessage is non-empty and its first two characters differ from string
                // resource 167779, so a message posted during the run ends the wait unless it
                // starts with that prefix.
                while (true)
                {
                    if (((loOurbhavcopythread.ThreadState == ThreadState.Stopped) || (loOurbhavcopythread.ThreadState == ThreadState.Unstarted)) &&
                        ((loOurmainthread.ThreadState == ThreadState.Stopped) || (loOurmainthread.ThreadState == ThreadState.Unstarted)) &&
                        ((loOursummainthread.ThreadState == ThreadState.Stopped) || (loOursummainthread.ThreadState == ThreadState.Unstarted)) &&
                        ((loOurlageadjustthread == null) || (loOurlageadjustthread.ThreadState == ThreadState.Stopped) || (loOurlageadjustthread.ThreadState == ThreadState.Unstarted)))
                    {
                        break;
                    }
                    if (!string.IsNullOrEmpty(loVelmera.gcErrormessage))
                    {
                        if (loVelmera.gcErrormessage.Substring(0, 2) != (StringTable.ResourceStringTable.ReadString(167779)))
                        {
                            break;
                        }
                    }
                    System.Threading.Thread.Sleep(5000);
                }
                // Called on each thread whether or not it finished; this matters when the loop
                // exited early on an error message.
                loOurbhavcopythread.Abort();
                loOurmainthread.Abort();
                loOursummainthread.Abort();
                if (loOurlageadjustthread != null)
                {
                    loOurlageadjustthread.Abort();
                }
                // Only a message whose two-character prefix differs from resource 167779 counts as
                // a failure here, and then any null table turns into an error message and a null
                // result. With no message, or a message with that prefix, the merge goes ahead
                // without this check.
                if ((loVelmera.gcErrormessage) != null)
                {
                    if (loVelmera.gcErrormessage.Substring(0, 2) != StringTable.ResourceStringTable.ReadString(167779))
                    {
                        if (((cashTurnoverTable == null) || (foTurnoverTable == null)) || ((fourthTable == null) || (refundTurnoverTable == null)))
                        {
                            
                            loVelmera.gcErrormessage = StringTable.ResourceStringTable.ReadString(571035);
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                    }
                }

                // Math.Abs makes negative selections act like positive ones, so -207 is treated as
                // 207. Only 7/207 and 17/217 set a key, and every later Rows.Find sits inside
                // those same cases.
                switch (Math.Abs(tnAngleselection))
                {
                    case 7:
                    case 207:
                        // Assigning PrimaryKey builds the index Rows.Find relies on; existing cash
                        // rows must hold unique, non-null values in the key column, or the
                        // assignment throws.
                        cashTurnoverTable.PrimaryKey = new DataColumn[] { cashTurnoverTable.Columns["tradercd"] };
                        break;

                    case 17:
                    case 217:
                        cashTurnoverTable.PrimaryKey = new DataColumn[] { cashTurnoverTable.Columns["aeroflot"] };
                        break;
                }
                // Folds each foTurnoverTable row into cashTurnoverTable by key. A match has its
                // five count and value columns summed, so buyvalue 100 in the cash row plus 50
                // from fo gives 150. No match adds a row with the key, its name column, the five
                // figures and zeros elsewhere. For other selections lodatarow stays null and
                // nothing is added.
                for (int lnIndex = 0; lnIndex <= (foTurnoverTable.Rows.Count - 1); lnIndex++)
                {
                    switch (Math.Abs(tnAngleselection))
                    {
                        case 7:
                        case 207:
                            lodatarow = cashTurnoverTable.Rows.Find(foTurnoverTable.Rows[lnIndex]["tradercd"]);
                            break;

                        case 17:
                        case 217:
                            lodatarow = cashTurnoverTable.Rows.Find(foTurnoverTable.Rows[lnIndex]["aeroflot"]);
                            break;
                    }
                    if (lodatarow != null)
                    {
                        lodatarow["buytrade"] = Convert.ToDouble(lodatarow["buytrade"]) + Convert.ToDouble(foTurnoverTable.Rows[lnIndex]["buytrade"]);
                        lodatarow["buyvalue"] = Convert.ToDouble(lodatarow["buyvalue"]) + Convert.ToDouble(foTurnoverTable.Rows[lnIndex]["buyvalue"]);
                        lodatarow["salquantity"] = Convert.ToDouble(lodatarow["salquantity"]) + Convert.ToDouble(foTurnoverTable.Rows[lnIndex]["salquantity"]);
                        lodatarow["saltrade"] = Convert.ToDouble(lodatarow["saltrade"]) + Convert.ToDouble(foTurnoverTable.Rows[lnIndex]["saltrade"]);
                        lodatarow["salevalue"] = Convert.ToDouble(lodatarow["salevalue"]) + Convert.ToDouble(foTurnoverTable.Rows[lnIndex]["salevalue"]);
                    }
                    else
                    {
                        switch (Math.Abs(tnAngleselection))
                        {
                            case 7:
                            case 207:
                                lrnewrow = cashTurnoverTable.NewRow();
                                lrnewrow["tradercd"] = foTurnoverTable.Rows[lnIndex]["tradercd"];
                                lrnewrow["bcornls"] = foTurnoverTable.Rows[lnIndex]["bcornls"];
                                lrnewrow["buytrade"] = foTurnoverTable.Rows[lnIndex]["buytrade"];
                                lrnewrow["buyvalue"] = foTurnoverTable.Rows[lnIndex]["buyvalue"];
                                lrnewrow["salquantity"] = foTurnoverTable.Rows[lnIndex]["salquantity"];
                                lrnewrow["saltrade"] = foTurnoverTable.Rows[lnIndex]["saltrade"];
                                // A DBNull salevalue becomes 0 only in a newly added row; the
                                // other copied figures keep whatever the fo row holds.
                                lrnewrow["salevalue"] = (foTurnoverTable.Rows[lnIndex]["salevalue"]) is DBNull ? 0 : (foTurnoverTable.Rows[lnIndex]["salevalue"]);
                                lrnewrow["indpnl"] = 0;
                                lrnewrow["notbasis"] = 0;
                                lrnewrow["MAXLEG"] = 0;
                                lrnewrow["percentage"] = 0;
                                lrnewrow["perpnl"] = 0;
                                lrnewrow["lagepnl"] = 0;
                                lrnewrow["crossvalueside"] = 0;
                                lrnewrow["refundadjust"] = 0;
                                lrnewrow["lageadjust"] = 0;
                                cashTurnoverTable.Rows.Add(lrnewrow);
                                break;

                            case 17:
                            case 217:
                                lrnewrow = cashTurnoverTable.NewRow();
                                lrnewrow["aeroflot"] = foTurnoverTable.Rows[lnIndex]["aeroflot"];
                                lrnewrow["family_name"] = foTurnoverTable.Rows[lnIndex]["family_name"];
                                lrnewrow["buytrade"] = foTurnoverTable.Rows[lnIndex]["buytrade"];
                                lrnewrow["buyvalue"] = foTurnoverTable.Rows[lnIndex]["buyvalue"];
                                lrnewrow["salquantity"] = foTurnoverTable.Rows[lnIndex]["salquantity"];
                                lrnewrow["saltrade"] = foTurnoverTable.Rows[lnIndex]["saltrade"];
                                lrnewrow["salevalue"] = (foTurnoverTable.Rows[lnIndex]["salevalue"]) is DBNull ? 0 : (foTurnoverTable.Rows[lnIndex]["salevalue"]);
                                lrnewrow["indpnl"] = 0;
                                lrnewrow["notbasis"] = 0;
                                lrnewrow["MAXLEG"] = 0;
                                lrnewrow["percentage"] = 0;
                                lrnewrow["perpnl"] = 0;
                                lrnewrow["lagepnl"] = 0;
                                lrnewrow["crossvalueside"] = 0;
                                lrnewrow["refundadjust"] = 0;
                                lrnewrow["lageadjust"] = 0;
                                cashTurnoverTable.Rows.Add(lrnewrow);
                                break;
                        }
                    }
                }
                // Accepting here turns added rows into Unchanged ones, so the later Delete calls
                // only mark rows, and index-based loops keep their positions until the final
                // AcceptChanges.
                cashTurnoverTable.AcceptChanges();
                // Adds each fourthTable crossvalue to the matching row's crossvalueside, so two
                // fourth rows of 30 and 20 for one key give 50. An unmatched key gets a row with
                // zero buy and sale figures whose crossvalueside is that crossvalue.
                switch (Math.Abs(tnAngleselection))
                {
                    case 7:
                    case 207:
                        for (int lnIndex = 0; lnIndex <= (fourthTable.Rows.Count - 1); lnIndex++)
                        {
                            lodatarow = cashTurnoverTable.Rows.Find(fourthTable.Rows[lnIndex]["tradercd"]);
                            if (lodatarow != null)
                            {
                                lodatarow["crossvalueside"] = Convert.ToDouble(lodatarow["crossvalueside"]) + Convert.ToDouble(fourthTable.Rows[lnIndex]["crossvalue"]);
                            }
                            else
                            {
                                lrnewrow = cashTurnoverTable.NewRow();
                                lrnewrow["tradercd"] = Convert.ToString(fourthTable.Rows[lnIndex]["tradercd"]) == null ? "" : fourthTable.Rows[lnIndex]["tradercd"];
                                lrnewrow["bcornls"] = Convert.ToString(fourthTable.Rows[lnIndex]["bcornls"]) == null ? "" : fourthTable.Rows[lnIndex]["bcornls"];
                                lrnewrow["buytrade"] = 0;
                                lrnewrow["buyvalue"] = 0;
                                lrnewrow["salquantity"] = 0;
                                lrnewrow["saltrade"] = 0;
                                lrnewrow["salevalue"] = 0;
                                lrnewrow["indpnl"] = 0;
                                lrnewrow["notbasis"] = 0;
                                lrnewrow["MAXLEG"] = 0;
                                lrnewrow["percentage"] = 0;
                                lrnewrow["perpnl"] = 0;
                                lrnewrow["lagepnl"] = 0;
                                lrnewrow["refundadjust"] = 0;
                                lrnewrow["lageadjust"] = 0;
                                lrnewrow["crossvalueside"] = fourthTable.Rows[lnIndex]["crossvalue"];
                                cashTurnoverTable.Rows.Add(lrnewrow);
                            }
                        }
                        cashTurnoverTable.AcceptChanges();
                        break;

                    case 17:
                    case 217:
                        for (int lnIndex = 0; lnIndex <= (fourthTable.Rows.Count - 1); lnIndex++)
                        {
                            lodatarow = cashTurnoverTable.Rows.Find(fourthTable.Rows[lnIndex]["aeroflot"]);
                            if (lodatarow != null)
                            {
                                lodatarow["crossvalueside"] = Convert.ToDouble(lodatarow["crossvalueside"]) + Convert.ToDouble(fourthTable.Rows[lnIndex]["crossvalue"]);
                            }
                            else
                            {
                                lrnewrow = cashTurnoverTable.NewRow();
                                lrnewrow["aeroflot"] = fourthTable.Rows[lnIndex]["aeroflot"];
                                lrnewrow["family_name"] = fourthTable.Rows[lnIndex]["family_name"];
                                lrnewrow["buytrade"] = 0;
                                lrnewrow["buyvalue"] = 0;
                                lrnewrow["salquantity"] = 0;
                                lrnewrow["saltrade"] = 0;
                                lrnewrow["salevalue"] = 0;
                                lrnewrow["indpnl"] = 0;
                                lrnewrow["notbasis"] = 0;
                                lrnewrow["MAXLEG"] = 0;
                                lrnewrow["percentage"] = 0;
                                lrnewrow["perpnl"] = 0;
                                lrnewrow["lagepnl"] = 0;
                                lrnewrow["refundadjust"] = 0;
                                lrnewrow["lageadjust"] = 0;
                                lrnewrow["crossvalueside"] = fourthTable.Rows[lnIndex]["crossvalue"];
                                cashTurnoverTable.Rows.Add(lrnewrow);
                            }
                        }
                        cashTurnoverTable.AcceptChanges();
                        break;
                }
                // Applies refundTurnoverTable by key even when tnAdjustrefund is not 1, so that
                // table must be non-null here. For a match, lageadjust becomes salevalue minus
                // oldadjust, and oldadjust is added to refundadjust. With salevalue 1000,
                // oldadjust 200 and refundadjust 0, this gives lageadjust 800 and refundadjust
                // 200. Unmatched rows keep both values.
                DataRow lodrdatarow = null;
                switch (Math.Abs(tnAngleselection))
                {
                    case 7:
                    case 207:
                        {
                            refundTurnoverTable.PrimaryKey = new DataColumn[] { refundTurnoverTable.Columns["tradercd"] };
                            for (int lnIndex = 0; lnIndex <= (cashTurnoverTable.Rows.Count - 1); lnIndex++)
                            {
                                lodrdatarow = refundTurnoverTable.Rows.Find(cashTurnoverTable.Rows[lnIndex]["tradercd"]);
                                if (lodrdatarow != null)
                                {
                                    cashTurnoverTable.Rows[lnIndex]["lageadjust"] = Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salevalue"]) - Convert.ToDouble(lodrdatarow["oldadjust"]);
                                    cashTurnoverTable.Rows[lnIndex]["refundadjust"] = Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["refundadjust"]) + Convert.ToDouble(lodrdatarow["oldadjust"]);
                                }
                            }
                        }
                        break;

                    case 17:
                    case 217:
                        {
                            refundTurnoverTable.PrimaryKey = new DataColumn[] { refundTurnoverTable.Columns["aeroflot"] };
                            for (int lnIndex = 0; lnIndex <= (cashTurnoverTable.Rows.Count - 1); lnIndex++)
                            {
                                lodrdatarow = refundTurnoverTable.Rows.Find(cashTurnoverTable.Rows[lnIndex]["aeroflot"]);
                                if (lodrdatarow != null)
                                {
                                    cashTurnoverTable.Rows[lnIndex]["lageadjust"] = Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salevalue"]) - Convert.ToDouble(lodrdatarow["oldadjust"]);
                                    cashTurnoverTable.Rows[lnIndex]["refundadjust"] = Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["refundadjust"]) + Convert.ToDouble(lodrdatarow["oldadjust"]);
                                }
                            }
                            break;
                        }
                }
                // Two passes are needed because percentage, perpnl and lagepnl divide by totals
                // that are known only after every row has been seen once.
                switch (Math.Abs(tnAngleselection))
                {
                    case 7:
                    case 17:
                    case 207:
                    case 217:
                            // The first pass sums salquantity and salevalue and settles notbasis.
                            // A zero notbasis becomes salevalue minus crossvalueside; a non-zero
                            // one has crossvalueside subtracted. So salevalue 1000 and
                            // crossvalueside 150 with notbasis 0 give 850, and lnTotalpnl sums
                            // these results.
                            lnMaxcrossvalue = 0;
                            lnTotalcrossvalue = 0;
                            lnTotalpnl = 0;
                            for (int lnIndex = 0; lnIndex <= (cashTurnoverTable.Rows.Count - 1); lnIndex++)
                            {
                                lnMaxcrossvalue = lnMaxcrossvalue + Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salquantity"]);
                                lnTotalcrossvalue = lnTotalcrossvalue + Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salevalue"]);
                                if (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["notbasis"]) == 0)
                                {
                                    cashTurnoverTable.Rows[lnIndex]["notbasis"] = Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salevalue"]) - Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["crossvalueside"]);
                                }
                                else
                                {
                                    cashTurnoverTable.Rows[lnIndex]["notbasis"] = Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["notbasis"]) - Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["crossvalueside"]);
                                }
                                // Written only when salquantity is positive: lageadjust 800 over
                                // salquantity 400 gives 200.
                                if (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salquantity"]) > 0)
                                {
                                    cashTurnoverTable.Rows[lnIndex]["adjustpercentage"] = Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["lageadjust"]) / Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salquantity"]) * 100;
                                }
                                lnTotalpnl = lnTotalpnl + Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["notbasis"]);
                            }
                            // The second pass shares out the totals. With salquantity 300 and 100
                            // the total is 400, so percentage is 75 and 25; perpnl does the same
                            // with salevalue. lagepnl is skipped when the notbasis total is 0, and
                            // indpnl when salquantity is not positive.
                            for (int lnIndex = 0; lnIndex <= (cashTurnoverTable.Rows.Count - 1); lnIndex++)
                            {
                                cashTurnoverTable.Rows[lnIndex]["percentage"] = (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salquantity"]) / lnMaxcrossvalue) * 100;
                                cashTurnoverTable.Rows[lnIndex]["perpnl"] = (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salevalue"]) / lnTotalcrossvalue) * 100;
                                if (lnTotalpnl != 0)
                                {
                                    cashTurnoverTable.Rows[lnIndex]["lagepnl"] = (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["lageadjust"]) / lnTotalpnl) * 100;
                                }
                                if (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salquantity"]) > 0)
                                {
                                    cashTurnoverTable.Rows[lnIndex]["indpnl"] = (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salevalue"]) / Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salquantity"])) * 100;
                                }
                                // A row whose buytrade, buyvalue, salquantity and salevalue are
                                // all zero is marked deleted. crossvalueside is not consulted, so
                                // a row added only from fourthTable is dropped here. Marked rows
                                // stay in Rows until the final AcceptChanges, which keeps this
                                // loop's indexes valid.
                                if ((Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["buytrade"]) == 0) && (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["buyvalue"]) == 0))
                                {
                                    if ((Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salquantity"]) == 0) && (Convert.ToDouble(cashTurnoverTable.Rows[lnIndex]["salevalue"]) == 0))
                                    {
                                        cashTurnoverTable.Rows[lnIndex].Delete();
                                    }
                                }
                            }
                            break;
                }

                // Removes the rows marked deleted, so the count reported below excludes them.
                cashTurnoverTable.AcceptChanges();

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                // On success, gcErrormessage is replaced by a resource string followed by the
                // final row count, so callers get a message even when nothing failed.
                loVelmera.gcErrormessage = StringTable.ResourceStringTable.ReadString(16686) + cashTurnoverTable.Rows.Count.ToString();                   
                loResult =  cashTurnoverTable;

            }
            catch (Exception Ex)
            {
                // The line number is taken from the stack trace only when resource pattern 16693
                // matches past its start. Conversion.Val then reads the leading number six
                // characters after the marker found by resource 16704; otherwise the number stays
                // 0.
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(Ex.StackTrace, StringTable.ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(Ex.StackTrace, StringTable.ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Conversion.Val(Ex.StackTrace.Substring(Ex.StackTrace.IndexOf(StringTable.ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                // Combines the exception text, this method's name and the extracted line number.
                // The result is logged with the stack trace and firm number, and then the
                // connection is closed and null returned.
                loVelmera.gcErrormessage = StringTable.ResourceStringTable.ReadString(16717) + Ex.Message + System.Environment.NewLine + StringTable.ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + StringTable.ResourceStringTable.ReadString(16783) + lnLinenumber;

                loVelmera.WriteToErrorLog(StringTable.ResourceStringTable.ReadString(2533791), Ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", lcDllname);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                loResult = null;
            }
            return loResult;
        }

    }
}
