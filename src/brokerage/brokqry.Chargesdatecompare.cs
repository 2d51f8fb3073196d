/*
 * Builds one Oracle SQL statement that compares charges for a current date range (tdStartdate to
 * tdEnddate) with a previous range (tdPrevstartdate to tdPrevenddate), runs it through an
 * OracleDataAdapter on the connection held by loVelmera, and stores the rows in
 * previousPeriodTable when tnPreviousyear is 1 or in currentPeriodTable otherwise. The statement
 * is assembled from StringLookup fragments plus filters built from the session's branch settings,
 * the exchange and book-type lists, the settlement range and the firm. loVelmera is shared state:
 * its connection must already be open, its adapter is replaced on each call, and gcErrormessage
 * carries either the row count or the error text back to the caller. On any exception the
 * connection is closed and the failure is logged with the SQL built so far.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using StringLookup = brokerage.A.StringLookup;



namespace brokerage
{
    public partial class brokqry
    {
        public void getchargesdatecompare(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndsettlement, DateTime tdStartdate, DateTime tdEnddate, DateTime tdPrevstartdate, DateTime tdPrevenddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, string tcSaudatype, string tcMethodofdisplay, int tnDeductSubbrokerage, int tnPreviousyear, Velmera.branomex loVelmera, string tcFirmFilter)
        {
            string lcSqlstring = String.Empty;

            // Any exception thrown below lands in the catch, which closes the shared connection. A
            // caller must reopen it before the next query.
            try
            {
                // A closed connection sets "Error B" and returns early. Neither result table is
                // touched, so any earlier results stay in place.
                if (loVelmera.gcConn.State != ConnectionState.Open )
                {
                    loVelmera.gcErrormessage = "Error B";
                    return;
                }

                string lcBranchfilter;
                int ii;
                string lcExchangefilter;
                string lcBooktypefilter;
                string lcDatefilter;
                string lcFirmfilter;
                string lcMainstring;
                string lcGroupby;
                string lcPrevdates;
                string lcColumns;
                string lcCommoncolumns;
                string lcOrderby;
                string lcSubstring;
                string lcPrevyear;
                System.Data.DataTable loUnsetdatatabledetails;
                System.Data.DataTable loPrevdatatabledetails;

                // A branch filter is built only when gcBranchid starts with "0" and is not
                // "0000000000". In every other case the filter stays empty and no branch
                // restriction is added.
                lcBranchfilter = String.Empty;
                if ((loVelmera.gcBranchid).Substring(0, 1) == "0")
                {
                    if (loVelmera.gcBranchid != "0000000000")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                            ii = 0;
                            // Each entry is quoted. A comma is added only when the next entry is
                            // non-blank, and the first blank entry closes the list and stops the
                            // loop. Example: {"A","B",""} gives " and subbranchho in( 'A','B') ".
                            // At ii=0 'A' is added with a comma because "B" follows; at ii=1 'B'
                            // is added and the blank entry that follows triggers ") " and the
                            // break.
                            lcBranchfilter = " and subbranchho in( ";
                            for (ii = 0; ii <= loVelmera.gaSubbranchho.Length - 1; ii++)
                            {
                                lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchho[ii] + "'";
                                if (ii + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[ii + 1].Trim() != string.Empty)
                                    {
                                        lcBranchfilter = lcBranchfilter + ",";
                                    }
                                    else
                                    {
                                        lcBranchfilter = lcBranchfilter + ") ";
                                        break;
                                    }
                                }
                            }
                            // When any of the eight filter flags is 1, a second subbranchho clause
                            // is appended, built from gaSubbranchcode with the same comma and
                            // stop-at-blank rule. Only the cross-dealer flag changes the text: it
                            // writes each code twice, joined by a comma.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                ii = 0;
                                lcBranchfilter = lcBranchfilter + " and subbranchho in( ";
                                for (ii = 0; ii <= loVelmera.gaSubbranchcode.Length - 1; ii++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'" + "," + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    else
                                    {
                                        lcBranchfilter = lcBranchfilter + "'" + loVelmera.gaSubbranchcode[ii] + "'";
                                    }
                                    if (ii + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[ii + 1].Trim() != string.Empty)
                                        {
                                            lcBranchfilter = lcBranchfilter + ",";
                                        }
                                        else
                                        {
                                            lcBranchfilter = lcBranchfilter + ") ";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without the gnSubho flag, gcBranchcode is inserted verbatim inside
                            // in(...). It must therefore already be a quoted, comma-separated
                            // list.
                            lcBranchfilter = " and branchcode in( " + loVelmera.gcBranchcode + ") ";
                        }
                    }
                }
                lcExchangefilter = string.Empty;
                lcBooktypefilter = string.Empty;
                // Blank or null codes leave the filter empty. Non-empty codes are pasted into
                // in(...) unchanged, so the caller must supply the quotes.
                if (!(String.IsNullOrWhiteSpace(tcExchangecode)))
                {
                    lcExchangefilter = tnEntireexchange == 0 ? " and exchangecode in( " + tcExchangecode + ")" : "";
                }
                if (!(String.IsNullOrWhiteSpace(tcBooktypecode)))
                {
                    // The book-type clause needs both tnEntireexchange and tnEntirebooktype to be
                    // 0. If either "entire" flag is set, the list is ignored.
                    lcBooktypefilter = tnEntireexchange == 0 && tnEntirebooktype == 0 ? " and booktype in(" + tcBooktypecode + ")" : "";
                }
                lcDatefilter = string.Empty;
                // The settlement clause is skipped when the whole exchange is selected or when
                // tnAngleselection is 6 or -6. Example: 101 and 105 give " and a.settlementnumber
                // between 101 and 105", while 101 and 101 give "=101".
                if (tnEntireexchange == 0 && Math.Abs(tnAngleselection) != 6)
                {
                    if (tnStartsettlement == tnEndsettlement)
                    {
                        lcDatefilter = " and a.settlementnumber=" + tnStartsettlement + "";
                    }
                    else
                    {
                        lcDatefilter = " and a.settlementnumber between " + tnStartsettlement + " and " + tnEndsettlement + "";
                    }
                }
                String lcFirmnumberparam = "a.firmnumber";

                lcFirmfilter = string.Empty;
                if (tnEntirebooktype == 0 && tcBooktypecode == "ComRes")
                {
                    lcFirmfilter = tnIgnorefirmnumber == 0 ? " and a.firmnumber='" + lcFirmnumberparam + "' " : "";
                }
                else
                {
                    // With tnIgnorefirmnumber 0 the query is limited to the session's
                    // gcFirmnumber. Any other value uses the caller's tcFirmFilter, which is
                    // placed unquoted inside in(...).
                    lcFirmfilter = tnIgnorefirmnumber == 0 ? " and a.firmnumber='" + loVelmera.gcFirmnumber + "' " : " and a.firmnumber in(" + tcFirmFilter + ")";
                }


                lcMainstring = string.Empty;
                // When the main text holds "count(distinct", that token is replaced by a decode
                // that yields a column named rectype, and " from " is appended after it. rectype
                // is 1 only when the sum over the group is 0, meaning every b.recordtype is 'N';
                // any other record type gives 0. The caller's text that followed the token then
                // continues after that from.
                if (tcMainstring.Contains("count(distinct"))
                {
                    lcMainstring = tcMainstring.Replace("count(distinct", "decode(sign(sum( decode(b.recordtype, 'N',0,1)) ), 1, 0, 1 ) rectype from ");
                }
                else
                {
                    lcMainstring = tcMainstring;
                }
                lcGroupby = string.Empty;
                lcPrevdates = string.Empty;
                lcColumns = string.Empty;
                lcCommoncolumns = string.Empty;
                lcOrderby = string.Empty;
                lcSubstring = string.Empty;
                lcPrevyear = string.Empty;
                // In previous-year mode the text "-365" is spliced between lookup fragments at
                // each lcPrevyear position below. Otherwise those positions receive an empty
                // string.
                if (tnPreviousyear == 1)
                {
                    lcPrevyear = "-365";
                }
                // An angle of 1 or -1 groups by exchange, settlement, book type, segment and
                // clearing period as well as trade date. Every other angle selects only tradedate
                // and adds two more group-by fragments and a third lcPrevyear insertion.
                if (Math.Abs(tnAngleselection) == 1)
                {
                    lcSubstring = StringLookup.ReadString(563864) + lcPrevyear + StringLookup.ReadString(563883) + lcPrevyear + StringLookup.ReadString(563916);
                    lcGroupby = StringLookup.ReadString(563933);
                    lcGroupby = lcGroupby + StringLookup.ReadString(564145);
                    // ToString("MM/dd/yyyy") replaces "/" with the current culture's date
                    // separator. The date text therefore depends on the culture of the running
                    // thread.
                    lcPrevdates = StringLookup.ReadString(564357) + tdPrevstartdate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                    lcPrevdates = lcPrevdates + StringLookup.ReadString(564454) + tdPrevenddate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                    lcColumns = "tradedate,exchangecode,settlementnumber,booktype,segment,clearingyear,clearingmonth,";
                }
                else
                {
                    lcSubstring = StringLookup.ReadString(563864) + lcPrevyear + StringLookup.ReadString(563883) + lcPrevyear + StringLookup.ReadString(564678) + lcPrevyear + StringLookup.ReadString(564707);
                    lcGroupby = StringLookup.ReadString(563933);
                    lcGroupby = lcGroupby + StringLookup.ReadString(564145);
                    lcGroupby = lcGroupby + StringLookup.ReadString(564724);
                    lcGroupby = lcGroupby + StringLookup.ReadString(564936);
                    lcPrevdates = StringLookup.ReadString(559784) + tdPrevstartdate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                    lcPrevdates = lcPrevdates + StringLookup.ReadString(565142) + tdPrevenddate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                    lcColumns = "tradedate,";
                }

                // The common columns and the order-by text are the same for every angle. They come
                // after the angle-specific lcColumns in the select list.
                lcCommoncolumns = StringLookup.ReadString(565371);
                lcCommoncolumns = lcCommoncolumns + StringLookup.ReadString(565444);
                lcCommoncolumns = lcCommoncolumns + StringLookup.ReadString(565517);
                lcCommoncolumns = lcCommoncolumns + StringLookup.ReadString(565598);
                lcCommoncolumns = lcCommoncolumns + StringLookup.ReadString(565667);

                lcOrderby = StringLookup.ReadString(358726);
                lcOrderby = lcOrderby + StringLookup.ReadString(560325);
                lcOrderby = lcOrderby + StringLookup.ReadString(565776);
                lcOrderby = lcOrderby + StringLookup.ReadString(565827);

                // Both tables are created, but only the one chosen by tnPreviousyear is filled and
                // published.
                loUnsetdatatabledetails = new System.Data.DataTable();
                loPrevdatatabledetails = new System.Data.DataTable();

                // The statement opens with the selected columns, then two blocks built from the
                // same fragment pattern. The first uses the current date range and the second uses
                // the previous one.
                lcSqlstring = lcSqlstring + StringLookup.ReadString(150949) + lcColumns + lcCommoncolumns;
                lcSqlstring = lcSqlstring + StringLookup.ReadString(560848);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(565908) + tdStartdate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(566027) + tdEnddate.ToString("MM/dd/yyyy") + StringLookup.ReadString(415519);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(566154) + StringLookup.ReadString(424591) + StringLookup.ReadString(566257);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(563185) + StringLookup.ReadString(560848);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(565908) + tdPrevstartdate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(566027) + tdPrevenddate.ToString("MM/dd/yyyy") + StringLookup.ReadString(415519);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(566154) + StringLookup.ReadString(424591) + StringLookup.ReadString(566257);
                lcSqlstring = lcSqlstring + StringLookup.ReadString(566304);
                // Previous-year mode appends the shifted substring and the angle-specific
                // previous-date fragments. Otherwise a single range is appended that runs from
                // tdPrevstartdate to tdEnddate, covering both periods.
                if (tnPreviousyear == 1)
                {
                    lcSqlstring = lcSqlstring + StringLookup.ReadString(566363) + lcSubstring + lcPrevdates;
                }
                else
                {
                    lcSqlstring = lcSqlstring + StringLookup.ReadString(566501) + lcSubstring + StringLookup.ReadString(347967);
                    lcSqlstring = lcSqlstring + StringLookup.ReadString(368059) + tdPrevstartdate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                    lcSqlstring = lcSqlstring + StringLookup.ReadString(368142) + tdEnddate.ToString("MM/dd/yyyy") + StringLookup.ReadString(314563);
                    lcSqlstring = lcSqlstring + "";
                }
                // The filters follow a fixed order: exchange, book type, main string, settlement,
                // firm, branch, then group by and order by. The group-by and order-by must stay
                // last because they close the statement.
                lcSqlstring = lcSqlstring + lcExchangefilter + lcBooktypefilter + lcMainstring;
                lcSqlstring = lcSqlstring + lcDatefilter + lcFirmfilter + lcBranchfilter + lcGroupby + "" + lcOrderby;

                // A new adapter replaces any earlier one stored on loVelmera, so only the most
                // recent query's adapter stays reachable from it.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstring, loVelmera.gcConn);
                // On success gcErrormessage is overwritten with the row count, for example "Total
                // Number of Rows Affected=12". Any earlier error text is lost.
                if (tnPreviousyear == 1)
                {
                    loVelmera.moDataadapter.Fill(loPrevdatatabledetails);
                    previousPeriodTable = loPrevdatatabledetails;
                    loVelmera.gcErrormessage = "Total Number of Rows Affected=" + loPrevdatatabledetails.Rows.Count.ToString();
                }
                else
                {
                    loVelmera.moDataadapter.Fill(loUnsetdatatabledetails);
                    currentPeriodTable = loUnsetdatatabledetails;
                    loVelmera.gcErrormessage = "Total Number of Rows Affected=" + loUnsetdatatabledetails.Rows.Count.ToString();
                }
            }
            catch (Exception ex)
            {
                // The line number is taken from the first "line N" in the stack trace. It stays 0
                // when the trace has no such text, for example when line information is
                // unavailable.
                int lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, "line"))
                {
                    if (Conversion.Val(Regex.Match(ex.StackTrace, "line").Index) > 0)
                    {
                        int.TryParse(Regex.Match(ex.StackTrace, @"line\s+(\d+)").Groups[1].Value, out lnLinenumber);
                    }
                }
                // The "At File:" part holds the method name reported by reflection, not a file
                // path.
                loVelmera.gcErrormessage = "Error" + ex.Message + Environment.NewLine + "    At File:" + MethodBase.GetCurrentMethod().Name + " At Line:" + lnLinenumber;
                // The connection is closed only when it is open. Until it is reopened, later calls
                // stop at the "Error B" check.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry gets the stack trace, the message, the firm, the user id joined
                // directly to the login IP address, and the SQL text. When the failure happened
                // during assembly, that SQL is only as far as it was built.
                loVelmera.WriteToErrorLog(StringLookup.ReadString(566590), ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlstring);
            }
        }
    }
}
