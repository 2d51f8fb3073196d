/*
 * Returns per-client brokerage slab rows by building and running one Oracle query on the shared
 * connection, where the other getbrokerage methods call a helper instead. After the usual
 * connection, bitness and optional client checks, it builds a client filter from tnEntireclient.
 * It also builds firm filters from either a Getfirm list or loVelmera.gcFirmnumber. The query
 * joins the table named by loVelmera.gcCmptable to mbrokslab, sums the brokerage rates per slab
 * group and unions a fixed catch-all row. The data adapter is stored on loVelmera, and the
 * connection is closed before each return past the first check.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using Oracle.DataAccess.Client;
using AldeRia;
using Velmera;
using Getfirm;


namespace getsubbrokerage
{
    public partial class getbrokerage
    {
        /// <summary>
        /// Returns the slab table, or null on any failure with the reason in
        /// loVelmera.gcErrormessage.
        /// </summary>
        public DataTable getclientwisebrokslab(Velmera.branomex loVelmera, AldeRia.branomex loaldeRia, Int32 tnEntireclient, string tcClientcode,
            DateTime tdStartdate, DateTime tdEnddate, Int32 tnIgnorefirmnumber, string tcTransactiontype, string tcFirmFilter)
        {
            // Holds the query once it is built, so the catch block can log it; it stays empty if
            // the failure comes earlier.
            string lcSqlStrg = string.Empty;
            string lcAccfilter = string.Empty;
            string lcFirmSql = string.Empty;

            string lcAmcSql = string.Empty;
            string lcTurnoverSql = string.Empty;
            string lcTurnoverRelSql = string.Empty;

            string lcInsu_policy_inc = string.Empty;
            string lcInsu_policy_exp = string.Empty;

            System.Data.DataTable loDatatable = new System.Data.DataTable();

            string lcFirmList = string.Empty;

            try
            {
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Please connect to DB";


                    return null;

                }

                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Please Run in X64";
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }


                        return null;
                    }

                }

                
                // A nonblank code must exist: the lookup has to leave gcErrormessage starting with
                // "No" and return at least one row.
                if (!String.IsNullOrWhiteSpace(tcClientcode))
                {
                    System.Data.DataTable loClienttable;
                    loClienttable = new System.Data.DataTable();

                    loClienttable = loaldeRia.getClientlisttable(17, (1), "", "", " AND a.party_code='" + tcClientcode.Replace("'", "''") + "' ", "", "", loVelmera);

                    if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                    {
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }


                        return null;

                    }

                    if (loClienttable.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = "Provide Valid " + tcClientcode + " client as there is no other Client";

                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }


                        return null;

                    }
                }



                // With tnEntireclient 0, the query is limited to one client code, and a null code
                // becomes an empty string before quoting. Any other value leaves all client codes
                // in.
                if (tnEntireclient.Equals(0))
                {
                    lcAccfilter = " and a.scrips_clientcode='" + (tcClientcode ?? "").Replace("'", "''") + "' ";
                }


                // Flag 1 builds IN (...) clauses from the Getfirm list; any other value restricts
                // to the single firm in loVelmera.gcFirmnumber. Each fragment targets a different
                // table alias: a, b, y, x, ins/a and aa.
                if (tnIgnorefirmnumber == 1)
                {
                    Getfirm.Getfirm loGetfirm = new Getfirm.Getfirm();


                    lcFirmList = loGetfirm.Getfirmlist(loVelmera);

                    // Single quotes in the list are doubled before the list is placed inside
                    // in(...).
                    lcFirmSql = " and a.firm_number  in(" + lcFirmList.Replace("'", "''") + ")";
                    lcAmcSql = " and b.firm_number  in(" + lcFirmList.Replace("'", "''") + ")";
                    lcTurnoverSql = " and y.firm_number  in(" + lcFirmList.Replace("'", "''") + ")";
                    lcTurnoverRelSql = " and x.firm_number  in(" + lcFirmList.Replace("'", "''") + ")";


                    // nvl uses ins.firm_number and falls back to a.firm_number when it is null.
                    lcInsu_policy_inc = " and nvl(ins.firm_number,a.firm_number)  in(" + lcFirmList.Replace("'", "''") + ")"; ;
                    lcInsu_policy_exp = " and aa.firm_number  in(" + lcFirmList.Replace("'", "''") + ")"; ;

                }
                else
                {
                    lcFirmSql = " and a.firm_number='" + loVelmera.gcFirmnumber + "'";
                    lcAmcSql = " and b.firm_number='" + loVelmera.gcFirmnumber + "'";
                    lcTurnoverSql = " and y.firm_number='" + loVelmera.gcFirmnumber + "'";
                    lcTurnoverRelSql = " and x.firm_number='" + loVelmera.gcFirmnumber + "'";

                    lcInsu_policy_inc = " and nvl(ins.firm_number,a.firm_number)='" + loVelmera.gcFirmnumber + "'";
                    lcInsu_policy_exp = " and aa.firm_number='" + loVelmera.gcFirmnumber + "'"; ;


                }

                // The first branch yields one row per group of branch, subbroker, slab serial,
                // client and slab bounds, carrying the summed rate; table_name is the constant
                // '*'.
                lcSqlStrg = "";
                lcSqlStrg = lcSqlStrg + " select '*' table_name,                                               ";
                lcSqlStrg = lcSqlStrg + " scrips_branchcode,                                               ";

                lcSqlStrg = lcSqlStrg + " scrips_subbroker,                                               ";


                lcSqlStrg = lcSqlStrg + "scrips_clientcode ,                                                ";
                lcSqlStrg = lcSqlStrg + "qty_slab_from,                                               ";
                lcSqlStrg = lcSqlStrg + "qty_slab_to,                                               ";
                lcSqlStrg = lcSqlStrg + "amount_slab_from,                                               ";
                lcSqlStrg = lcSqlStrg + "amount_slab_to,                                               ";
                lcSqlStrg = lcSqlStrg + "  Nvl(sum(b.brokerage_rate),0) brokerage_rate ";
                // The source table name is read from loVelmera.gcCmptable at run time.
                lcSqlStrg = lcSqlStrg + "  from " + loVelmera.gcCmptable + " a ,mbrokslab b  ";
                // Only rows whose broke type is '36' and whose exchange and segment are a single
                // space are read.
                lcSqlStrg = lcSqlStrg + " where a.scrips_broketype= '36' and a.exchange= ' ' and  a.SEGMENT= ' '  ";

                // Restricts alias a to the firm or firm list chosen above.
                lcSqlStrg = lcSqlStrg + lcFirmSql;

                // The (+) marks an Oracle outer join on b: rows of a with no mbrokslab match are
                // kept, their b columns are null, and Nvl turns their summed rate into 0.
                lcSqlStrg = lcSqlStrg + " and a.scrips_scripirevl=b.abserial(+) ";

                lcSqlStrg = lcSqlStrg + lcAccfilter;

                lcSqlStrg = lcSqlStrg + " group by ";
                // abserial is grouped on but not selected, so groups that differ only in abserial
                // can show identical visible columns.
                lcSqlStrg = lcSqlStrg + " scrips_branchcode,scrips_subbroker,abserial,scrips_clientcode,qty_slab_from,qty_slab_to, ";
                lcSqlStrg = lcSqlStrg + " amount_slab_from,amount_slab_to  ";


                // UNION, unlike UNION ALL, removes duplicate rows across both branches, so
                // identical grouped rows with equal sums merge into one. The dual row is added on
                // every successful run, so when nothing matches the table holds just that one row.
                lcSqlStrg = lcSqlStrg + " union  ";
                lcSqlStrg = lcSqlStrg + " select '*' table_name,  ";
                lcSqlStrg = lcSqlStrg + " ' ' scrips_branchcode,  ";

                lcSqlStrg = lcSqlStrg + " ' ' scrips_subbroker,  ";

                // The catch-all row has client 'z', a blank branch and subbroker, slab ranges
                // starting at 0 and a rate of 0; its columns line up by position with the first
                // branch.
                lcSqlStrg = lcSqlStrg + "'z' scrips_clientcode , ";
                lcSqlStrg = lcSqlStrg + " 0 qty_slab_from,  ";
                lcSqlStrg = lcSqlStrg + " 999999999999 qty_slab_to,  ";
                lcSqlStrg = lcSqlStrg + " 0 amount_slab_from,  ";
                lcSqlStrg = lcSqlStrg + " 99999999999999 amount_slab_to,  ";
                lcSqlStrg = lcSqlStrg + " 0 brokerage_rate from dual ";


                // The adapter is stored on loVelmera and replaces any adapter left there by an
                // earlier call.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStrg, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);

                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }


                // Returns a new table built from the default view; no sort or filter is set on it,
                // so it holds the same rows.
                return loDatatable.DefaultView.ToTable();


            }
            catch (Exception loerr)
            {

                string lcLinenoString = string.Empty;

                if (Regex.IsMatch(loerr.StackTrace, @":line \d+$", RegexOptions.Multiline))
                {
                    if (Regex.Match(loerr.StackTrace, @":line \d+$", RegexOptions.Multiline).Index > 0)
                    {
                        lcLinenoString = loerr.StackTrace.Substring(loerr.StackTrace.IndexOf(":line", 0) + 6);
                    }
                }


                loVelmera.gcErrormessage = "There is an error :" + loerr.Message + Environment.NewLine + "Problem Accoured in Method :" + MethodBase.GetCurrentMethod().Name + "<br> The error is a :" + lcLinenoString;
                // lcSqlStrg is logged so that a failed query can be read back from the log.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loerr.StackTrace, loVelmera.gcErrormessage, "", "", lcSqlStrg);

                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return null;

            }



        }
    }
}
