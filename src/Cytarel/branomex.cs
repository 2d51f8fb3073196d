/*
 * Holds a set of lookup methods. Each builds one Oracle SELECT for a master or reference table and
 * fills a DataTable through the connection and adapter held on the passed Velmera.branomex object.
 * Every method follows the same path: reject a 32-bit process on a 64-bit OS or a gcConn that is
 * not open, build the SQL by concatenating fixed text with values such as gcFirmnumber,
 * gnFinancialyear and caller fragments, replace moDataadapter, call Fill, and write a row-count or
 * no-data message into gcErrormessage. tnAngleselection picks among query variants, and several
 * methods add a branch filter built from gcBranchid, gnSubho and a code array. Exceptions are
 * caught, turned into a message, logged with the SQL text, and returned as null after gcConn is
 * closed.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using Microsoft.VisualBasic;


namespace Cytarel
{
    /// <summary>
    /// Has no fields. Each method depends only on its arguments and on the passed Velmera.branomex
    /// object, whose gcConn, moDataadapter and gcErrormessage it reads and writes.
    /// </summary>
    public class branomex
    {

        /// <summary>
        /// Nothing is initialised, because every method receives its connection and session values
        /// as arguments.
        /// </summary>
        public branomex()
        {

        }

        /// <summary>
        /// Returns every id_m row for the current firm, with its ROWID as text, narrowed by the raw
        /// tcMainstring and tcSubstring fragments. Unlike most methods here, it returns null rather
        /// than an empty table when no rows match.
        /// </summary>
        public DataTable getInstrument(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera)
        {

            // These checks sit outside the try block, so an exception raised in them reaches the
            // caller instead of the catch. The 32-bit path returns without closing gcConn.
            if (System.Environment.Is64BitOperatingSystem)
            {
                if (System.Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "Run the Application in Admin Mode - Error Code 205";
                    return null;

                }
            }

            // The caller must have opened gcConn. This method never opens it.
            if (loVelmera.gcConn.State != ConnectionState.Open)
            {
                loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                return null;

            }

            DataTable dtInstrument = new DataTable();

            String lcSqlcmd = String.Empty;
            try
            {

                // rowidtochar turns each ROWID into a string column in the DataTable.
                lcSqlcmd = "select rowidtochar(id_m.rowid) as rowid,";
                lcSqlcmd = lcSqlcmd + " id_m.*";

                lcSqlcmd = lcSqlcmd + " from  id_m";
                // The firm number is spliced in without quotes, so the database receives it as
                // literal text in the condition.
                lcSqlcmd = lcSqlcmd + " where id_m.firmcode = " + loVelmera.gcFirmnumber + "";
                // Both fragments follow the firm condition, separated by spaces, so each must be
                // empty or begin with a connective such as "and" to keep the WHERE valid.
                lcSqlcmd = lcSqlcmd + " " + tcMainstring + " " + tcSubstring + "";

                // Replaces the shared adapter on loVelmera. Any adapter left there by an earlier
                // call is dropped.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(dtInstrument);

                // An empty result closes gcConn and returns null. The caller tells it apart from a
                // failure only through the gcErrormessage text.
                if (dtInstrument.Rows.Count == 0)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();

                    }

                    loVelmera.gcErrormessage = "No data found in the table idmicaci";
                    return (null);
                }
                else
                {
                    // The success path leaves gcConn open for the caller.
                    loVelmera.gcErrormessage = "No of Records fetched = " + dtInstrument.Rows.Count;
                    return (dtInstrument);
                }

            }
            catch (Exception ex)
            {
                // Stays 0 unless a number can be parsed from the stack trace.
                Int32 lnLinenumber = 0;
                // Both tests require ".cs:" somewhere in the trace, with the first match not at
                // index 0.
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        // IndexOf returns -1 when "idm.cs:" is absent, which gives a start
                        // position of 5. In every case TryParse leaves 0 unless the text from that
                        // position parses as a whole integer.
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                // Combines the exception message, the method name from reflection and the parsed
                // number.
                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                // Logs under a fixed label, with the user id alone and the SQL text built before
                // the failure.
                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid, lcSqlcmd);

                // Closes gcConn after logging on this path.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }
                return null;
            }

        }

        /// <summary>
        /// Returns every dpreason row with its ROWID as text, ordered by Code. The query has no
        /// firm condition and uses none of the caller fragments. Returns null when the table is
        /// empty.
        /// </summary>
        public DataTable getdpreason(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera)
        {

            // Same checks as getInstrument, also outside the try block, so their exceptions are
            // not caught here.
            if (Environment.Is64BitOperatingSystem)
            {
                if (Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "Run the Application in Admin Mode - Error Code 205";
                    return null;

                }

            }

            if (loVelmera.gcConn.State != ConnectionState.Open)
            {
                loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                return null;

            }

            DataTable dtDpreason = new DataTable();

            String lcSqlcmd = String.Empty;
            try
            {

                // The rowid column comes first, followed by all columns of dpreason.
                lcSqlcmd = "select rowidtochar(dpreason.rowid) as rowid,";
                lcSqlcmd = lcSqlcmd + " dpreason.*";

                lcSqlcmd = lcSqlcmd + " from  dpreason";
                lcSqlcmd = lcSqlcmd + " order by dpreason.Code";

                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(dtDpreason);

                // An empty table closes the connection and returns null instead of an empty
                // DataTable.
                if (dtDpreason.Rows.Count == 0)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();

                    }

                    loVelmera.gcErrormessage = "No data found in the table dpreason";
                    return (null);
                }
                else
                {
                    // A nonempty result is returned with gcConn still open.
                    loVelmera.gcErrormessage = "No of Records fetched = " + dtDpreason.Rows.Count;
                    return (dtDpreason);
                }

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        // Same line-number parsing as in getInstrument, with 0 kept when nothing
                        // parses.
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                // Logs with the user id only. The connection is closed afterwards.
                loVelmera.WriteToErrorLog("ld_classlibrary/getInstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid, lcSqlcmd);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }
                return null;
            }

        }

        /// <summary>
        /// Returns distinct instrument rows merged from contract and id for the current firm, each
        /// with ROWID text, instrument id, ISIN, description and lot size, narrowed by the caller
        /// fragments. An empty result is still returned as a table.
        /// </summary>
        public DataTable getIsinmaster(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Int32 tnIndexOrder, Velmera.branomex loVelmera)
        {

            String lcSqlcmd = String.Empty;
            try
            {

                // Here the platform and connection checks sit inside the try, so exceptions from
                // them go to the catch.
                if (Environment.Is64BitOperatingSystem)
                {
                    // switch (1) always takes case 1, so the block behaves like a plain if, and
                    // break leaves the switch.
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Run the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }
                }

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;

                }

                DataTable dtIdm = new DataTable();

                // The outer DISTINCT works on the merged rows. The UNION inside already removes
                // rows that match across both branches.
                lcSqlcmd = "select distinct rowidtochar(Isinapv.rowid) as rowid,";
                lcSqlcmd = lcSqlcmd + " Isinapv.instrumentid as Instrumentid,";
                lcSqlcmd = lcSqlcmd + " Isinapv.isin,";
                lcSqlcmd = lcSqlcmd + " Isinapv.descript as descript,";
                // nvl gives a lot size of 1 when lotsize_uc is null.
                lcSqlcmd = lcSqlcmd + " nvl(isinapv.lotsize_uc,1) as lotsize";
                // The inline view puts both sources under the same column names. UNION needs the
                // same number of columns, with compatible types, in each branch.
                lcSqlcmd = lcSqlcmd + " from (select ";
                lcSqlcmd = lcSqlcmd + " contract.firmcode,";
                lcSqlcmd = lcSqlcmd + " contract.id as instrumentid,";
                lcSqlcmd = lcSqlcmd + " contract.symbol,";

                lcSqlcmd = lcSqlcmd + " contract.underly,";
                lcSqlcmd = lcSqlcmd + " contract.strikeprice as strikeprice,";
                lcSqlcmd = lcSqlcmd + " contract.opttype as opttype,";
                lcSqlcmd = lcSqlcmd + " contract.ex_dt as expiry,";
                lcSqlcmd = lcSqlcmd + " contract.isin as isin,";
                lcSqlcmd = lcSqlcmd + " contract.buy_or_sell,";

                // STL_PRICE feeds both buy_uc and clpr_uc in the contract branch, while the id
                // branch reads those columns directly.
                lcSqlcmd = lcSqlcmd + " contract.STL_PRICE buy_uc,";
                lcSqlcmd = lcSqlcmd + " contract.prc_base_uc as sl_uc,";
                lcSqlcmd = lcSqlcmd + " contract.STL_PRICE clpr_uc,";
                lcSqlcmd = lcSqlcmd + " contract.len as lotsize_uc,";
                lcSqlcmd = lcSqlcmd + " contract.scripname as descript";
                lcSqlcmd = lcSqlcmd + " from contract";
                // The contract branch keeps expiries on or after 120 days before now.
                lcSqlcmd = lcSqlcmd + " where  contract.ex_dt >= sysdate - 120";

                lcSqlcmd = lcSqlcmd + " union select id.firmcode, id.id as instrumentid,";
                lcSqlcmd = lcSqlcmd + " id.symbol,";

                lcSqlcmd = lcSqlcmd + " id.underly,";
                lcSqlcmd = lcSqlcmd + " id.strikeprice as strikeprice,";
                lcSqlcmd = lcSqlcmd + " id.opttype as opttype,";
                lcSqlcmd = lcSqlcmd + " id.ex_dt as expiry,";
                // Oracle treats '' as NULL, so id rows carry NULL isin and descript.
                lcSqlcmd = lcSqlcmd + " '' as isin,";
                lcSqlcmd = lcSqlcmd + " id.buy_or_sell,";
                lcSqlcmd = lcSqlcmd + " id.buy_uc,";
                lcSqlcmd = lcSqlcmd + " id.sl_uc,";
                lcSqlcmd = lcSqlcmd + " id.clpr_uc,";
                lcSqlcmd = lcSqlcmd + " id.STKLOT as lotsize_uc,";
                lcSqlcmd = lcSqlcmd + " '' as descript";
                lcSqlcmd = lcSqlcmd + " from id";
                // The id branch uses a strict greater-than. A row expiring exactly at the 120-day
                // mark is kept from contract but not from id.
                lcSqlcmd = lcSqlcmd + " where id.ex_dt > sysdate - 120) isinapv";

                // The firm filter applies to the merged rows, and the caller fragments are
                // appended directly with no space between them.
                lcSqlcmd = lcSqlcmd + " where isinapv.firmcode = " + loVelmera.gcFirmnumber + "";
                lcSqlcmd = lcSqlcmd + " " + tcMainstring + tcSubstring;

                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(dtIdm);

                // gcErrormessage is not set on success, so it keeps whatever value it held before
                // the call.
                return (dtIdm);

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                // On this path gcConn is closed before logging, and the user id and login IP are
                // logged together.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }


        /// <summary>
        /// Returns distinct gnhead rows joined to id_m for the current firm and financial year.
        /// tnAngleselection 1 keeps one s_type/multiplier group, and 2 or 3 keep rows outside it.
        /// </summary>
        public DataTable getBillprefix(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex Velmera)
        {

            DataTable dtBillprefix = new DataTable();

            String lcSqlcmd = String.Empty;

            try
            {

                // In this method the connection test runs before the platform test, and both sit
                // inside the try.
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    // switch (1) always runs case 1, so this is an unconditional early return.
                    switch (1)
                    {
                        case 1:
                            Velmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }

                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {

                        Velmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (Velmera.gcConn.State == ConnectionState.Open)
                        {
                            Velmera.gcConn.Close();

                        }
                        return null;

                    }

                }


                // The raw value is matched, so a negative selection matches no case.
                switch (tnAngleselection)
                {
                    case 1:
                        // Each case builds only the WHERE conditions. The SELECT prefix is added
                        // after the switch.
                        lcSqlcmd = "id_m.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and id_m.remiser not in ('F','T') and id_m.exchange not in ('ACN') ";
                        // gnhead is linked to id_m on firm, date, number, remiser and exchange.
                        lcSqlcmd = lcSqlcmd + " and gnhead.firmcode = id_m.firmcode and  gnhead.ax_dt = id_m.ax_dt and gnhead.gn_no = id_m.gn_no and gnhead.remiser=id_m.remiser and gnhead.exchange=id_m.exchange ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.cl_code <> 'LDL9' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.MEMBERCODE = 'F' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.ORDERNO = '1' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.t_u = '******' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.branch_cd = '******' ";
                        // Case 1 requires both an s_type in the set and a multiplier in the list.
                        lcSqlcmd = lcSqlcmd + " and gnhead.S_TYPE in ('C','U','F')  and gnhead.multiplier in (3.5,96,3.4,3.2)   ";
                        // The financial year is compared as a quoted string.
                        lcSqlcmd = lcSqlcmd + " and gnhead.finyear = '" + Velmera.gnFinancialyear + "'";
                        // Case 1 separates the two fragments with a space, while cases 2 and 3
                        // join them directly.
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + " " + tcSubstring;
                        break;
                    case 2:
                        lcSqlcmd = "id_m.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and id_m.remiser not in ('F','T') and id_m.exchange not in ('ACN') ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.firmcode = id_m.firmcode and  gnhead.ax_dt = id_m.ax_dt and gnhead.gn_no = id_m.gn_no and gnhead.remiser=id_m.remiser and gnhead.exchange=id_m.exchange ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.cl_code <> 'LDL9' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.MEMBERCODE = 'F' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.ORDERNO = '1' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.t_u = '******' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.branch_cd = '******' ";
                        // nvl maps a null s_type to 'Z' so that NOT IN keeps the row, because NOT
                        // IN on a NULL is never true. For example, s_type 'C' with a multiplier
                        // outside the list fails case 1 on the multiplier and fails this case on
                        // s_type.
                        lcSqlcmd = lcSqlcmd + " and nvl(gnhead.s_type,'Z') not in ( 'C','U','F') and gnhead.multiplier not in (3.5,96,3.4,3.2) ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.finyear = '" + Velmera.gnFinancialyear + "'";
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + tcSubstring;
                        break;
                    case 3:
                        lcSqlcmd = "id_m.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and id_m.remiser not in ('F','T') and id_m.exchange not in ('ACN') ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.firmcode = id_m.firmcode and  gnhead.ax_dt = id_m.ax_dt and gnhead.gn_no = id_m.gn_no and gnhead.remiser=id_m.remiser and gnhead.exchange=id_m.exchange ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.cl_code <> 'LDL9' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.MEMBERCODE = 'F' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.ORDERNO = '1' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.t_u = '******' ";
                        lcSqlcmd = lcSqlcmd + " and gnhead.branch_cd = '******' ";
                        // Case 3 has the same conditions as case 2 in a different order, so it
                        // selects the same rows.
                        lcSqlcmd = lcSqlcmd + " and gnhead.finyear = '" + Velmera.gnFinancialyear + "'";
                        lcSqlcmd = lcSqlcmd + " and nvl(gnhead.s_type,'Z') not in ( 'C','U','F') and gnhead.multiplier not in (3.5,96,3.4,3.2) ";
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + tcSubstring;
                        break;

                }
                // DISTINCT removes the repeats that appear when one gnhead row matches several
                // id_m rows.
                lcSqlcmd = "select distinct gnhead.* from gnhead, id_m where " + lcSqlcmd;

                Velmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, Velmera.gcConn);
                Velmera.moDataadapter.Fill(dtBillprefix);


                // The success path leaves gcConn open.
                Velmera.gcErrormessage = "No of Records fetched = " + dtBillprefix.Rows.Count;

                return dtBillprefix;

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                Velmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();

                }
                // Logs the user id and login IP together. By this point the connection has already
                // been closed.
                Velmera.WriteToErrorLog("ld_classlibrary/getBillprefix", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlcmd);


                return null;
            }


        }

        /// <summary>
        /// Returns ldl6 family rows whose effect flag is 'Y'. tnAngleselection chooses the firm
        /// condition and whether stat is read or left blank, and a branch filter applies for
        /// sub-branch users. gcConn is closed before the table is returned.
        /// </summary>
        public DataTable getFamilymaster(Int32 tnDatasessionid, Int32 tnAngleselection, string tcBackend, Velmera.branomex loVelmera)
        {

            String lcSqlcmd = String.Empty;

            try
            {


                // The connection test comes first, and switch (1) always runs its case, so a
                // closed gcConn returns null at once.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();

                        }
                        return null;

                    }

                }

                // Stays empty, adding nothing to the query, unless the branch tests below succeed.
                String lcBranchfilter;

                lcBranchfilter = "";

                // An empty gcBranchid makes Substring(0, 1) throw, which the catch turns into a
                // null result. The filter applies only to ids starting with "B" other than "BK".
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")
                {
                    if ((loVelmera.gcBranchid != "BK"))
                    {
                        // With gnSubho equal to 1, the filter lists entries of gaSubbranchho.
                        // Otherwise it names gcBranchcode alone.
                        if ((loVelmera.gnSubho == 1))
                        {
                            Int32 I;
                            lcBranchfilter = " and ldl6.letter in ( ";
                            // Worked example with {"X","Y",""}: the loop gives " and ldl6.letter
                            // in (  'X', 'Y') ". The closing parenthesis is written when the next
                            // entry is blank.
                            for (I = 0; I <= loVelmera.gaSubbranchho.Length - 1; I++)
                            {
                                lcBranchfilter = lcBranchfilter + " '" + loVelmera.gaSubbranchho[I].ToString() + "'";
                                if (I + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[I + 1].Trim() != String.Empty)
                                    {
                                        lcBranchfilter = lcBranchfilter + ",";

                                    }
                                    else
                                    {
                                        // The break ends the list at the first blank entry, and
                                        // later entries are ignored.
                                        lcBranchfilter = lcBranchfilter + ") ";
                                        break;
                                    }
                                }

                            }

                        }
                        else
                        {
                            // Single-branch form. The code is quoted and spliced into the text.
                            lcBranchfilter = " and ldl6.letter='" + loVelmera.gcBranchcode + "'";
                        }
                    }
                }

                DataTable dtFamilymaster = new DataTable();

                // Math.Abs makes negative selections run the matching positive case.
                switch (Math.Abs(tnAngleselection))
                {
                    case 1:
                        // Case 1 has no firm condition, so it returns effective rows for every
                        // firm, still limited by the branch filter.
                        lcSqlcmd = "select Ldl6.family, ";
                        lcSqlcmd = lcSqlcmd + " Ldl6.familycodes, ";
                        lcSqlcmd = lcSqlcmd + " Ldl6.tb_familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.sphone,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd1,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.ldl6_exg1_stat,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.stat";
                        lcSqlcmd = lcSqlcmd + " from ldl6";
                        // UPPER lets a lowercase 'y' in effect count as effective as well.
                        lcSqlcmd = lcSqlcmd + " where UPPER(ldl6.effect)='Y' " + lcBranchfilter + "";
                        break;
                    case 2:
                        lcSqlcmd = "select Ldl6.family, ";
                        lcSqlcmd = lcSqlcmd + " Ldl6.familycodes, ";
                        lcSqlcmd = lcSqlcmd + " Ldl6.tb_familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.sphone,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd1,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.ldl6_exg1_stat,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.stat";
                        lcSqlcmd = lcSqlcmd + " from ldl6";
                        // The branch filter follows the firm number directly and supplies its own
                        // leading space.
                        lcSqlcmd = lcSqlcmd + " where UPPER(ldl6.effect)='Y' and Ldl6.firmcode=" + loVelmera.gcFirmnumber + "" + lcBranchfilter;
                        break;
                    case 3:
                        // Case 3 adds optemail to FROM and returns an empty stat column.
                        lcSqlcmd = "select Ldl6.family, ";
                        lcSqlcmd = lcSqlcmd + " Ldl6.familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.tb_familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.sphone,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd1,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.ldl6_exg1_stat,";
                        lcSqlcmd = lcSqlcmd + " '' as stat";
                        lcSqlcmd = lcSqlcmd + " from ldl6,optemail";
                        lcSqlcmd = lcSqlcmd + " where UPPER(ldl6.effect)='Y' and Ldl6.firmcode=" + loVelmera.gcFirmnumber + "" + lcBranchfilter;
                        break;
                    case 4:
                        // Case 4 is the same as case 5 except that stat is returned empty.
                        lcSqlcmd = "select Ldl6.family, ";
                        lcSqlcmd = lcSqlcmd + " Ldl6.familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.tb_familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.sphone,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd1,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.ldl6_exg1_stat,";
                        lcSqlcmd = lcSqlcmd + " '' as stat";
                        lcSqlcmd = lcSqlcmd + " from ldl6";
                        lcSqlcmd = lcSqlcmd + " where UPPER(ldl6.effect)='Y' and Ldl6.firmcode=" + loVelmera.gcFirmnumber + "" + lcBranchfilter;
                        break;
                    case 5:
                        lcSqlcmd = "select Ldl6.family, ";
                        lcSqlcmd = lcSqlcmd + " Ldl6.familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.tb_familycodes,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.sphone,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.radd1,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.ldl6_exg1_stat,";
                        lcSqlcmd = lcSqlcmd + " Ldl6.stat";
                        lcSqlcmd = lcSqlcmd + " from ldl6";
                        lcSqlcmd = lcSqlcmd + " where UPPER(ldl6.effect)='Y' and Ldl6.firmcode=" + loVelmera.gcFirmnumber + "" + lcBranchfilter;
                        break;
                }

                // A selection outside 1 to 5 leaves lcSqlcmd empty before this adapter is built.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtFamilymaster);


                // The DataTable keeps its rows after the connection closes, so closing before the
                // return is fine here.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.gcErrormessage = "No of Records fetched = " + dtFamilymaster.Rows.Count;

                return dtFamilymaster;
            }
            catch (Exception ex)
            {
                // The catch here keeps the raw trace text as a string rather than parsing a
                // number.
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        // Everything after the computed position is kept, so the message can
                        // contain the remainder of the trace.
                        lcLinenumber = ex.StackTrace.Substring(lnLineposition);
                    }

                }


                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + ":" + lcLinenumber;


                // Logs under the user name "system". Logging happens before the close on this
                // path.
                loVelmera.WriteToErrorLog("ld_classlibrary/getfamilymaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "system", lcSqlcmd);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                return null;
            }


        }

        /// <summary>
        /// Returns every exchangebooktype row for the current firm with its ROWID as text. No
        /// selection or caller fragment changes the query, and an empty table is returned as is.
        /// </summary>
        public DataTable getExchangebooktype(Int32 tnDatasessionid, string tcDbfalias, Velmera.branomex loVelmera)
        {

            // Starts as null rather than empty, and is logged that way if the failure comes before
            // it is assigned.
            String lcSqlcmd = null;

            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {

                        loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();

                        }
                        return null;

                    }

                }
                DataTable dtBooktype = new DataTable();

                lcSqlcmd = "select rowidtochar(exchangebooktype.rowid) as rowid,";
                lcSqlcmd = lcSqlcmd + " exchangebooktype.*";
                lcSqlcmd = lcSqlcmd + " from exchangebooktype";
                // The firm filter is the only condition.
                lcSqlcmd = lcSqlcmd + " where firmcode = " + loVelmera.gcFirmnumber + "";


                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);


                loVelmera.moDataadapter.Fill(dtBooktype);



                // gcConn stays open after a successful read.
                loVelmera.gcErrormessage = "No of Records fetched = " + dtBooktype.Rows.Count;



                return dtBooktype;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                // Uses the current method name from reflection as the log label.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns effective tb_bankmaster rows for the current firm whose bank value equals the
        /// financial year, ordered by orderno. A tnAngleselection other than ±1 also requires
        /// displaybank = 1. Returns null when nothing matches.
        /// </summary>
        public DataTable getBankmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Int32 tnOrder, Velmera.branomex Velmera)
        {
            String lcSqlcmd = String.Empty;

            try
            {


                // switch (1) always enters its case, so a 32-bit process on a 64-bit OS closes
                // gcConn and returns null.
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                Velmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (Velmera.gcConn.State == ConnectionState.Open)
                                {
                                    Velmera.gcConn.Close();

                                }
                                return null;
                            }

                            break;
                    }

                }

                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;

                }

                DataTable dtBankmaster = new DataTable();

                // Only an absolute value of 1 takes the first form. Every other value, including
                // 0, takes the else branch.
                if (Math.Abs(tnAngleselection) == 1)
                {


                    // lcSqlcmd starts empty, so appending works the same as assigning.
                    lcSqlcmd = lcSqlcmd + "select to_char(tb_bankmaster.bank) as bank,";
                    lcSqlcmd = lcSqlcmd + " to_char(tb_bankmaster.banker) as banker,";
                    lcSqlcmd = lcSqlcmd + " to_char(tb_bankmaster.to_acno) as to_acno,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.from_acno,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.floating_limit,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.isdefault,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.optionbl,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.displaybank";
                    lcSqlcmd = lcSqlcmd + " from tb_bankmaster";
                    lcSqlcmd = lcSqlcmd + " where tb_bankmaster.effect='Y' and tb_bankmaster.firmcode=" + Velmera.gcFirmnumber + "";
                    // The bank value is converted to text and compared with the financial year as
                    // a quoted string.
                    lcSqlcmd = lcSqlcmd + " and to_char(tb_bankmaster.bank) in ( '" + Velmera.gnFinancialyear + "') ";
                    lcSqlcmd = lcSqlcmd + " " + tcMainstring + " " + tcSubstring + " ";
                    // Combined with the equality on gcFirmnumber, this condition means a firm
                    // number of 9999 returns no rows.
                    lcSqlcmd = lcSqlcmd + " and tb_bankmaster.firmcode<>9999";
                    lcSqlcmd = lcSqlcmd + " order by tb_bankmaster.orderno";

                }
                else
                {
                    lcSqlcmd = lcSqlcmd + "select to_char(tb_bankmaster.bank) as bank,";
                    lcSqlcmd = lcSqlcmd + " to_char(tb_bankmaster.banker) as banker,";
                    lcSqlcmd = lcSqlcmd + " to_char(tb_bankmaster.to_acno) as to_acno,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.from_acno,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.floating_limit,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.isdefault,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.optionbl,";
                    lcSqlcmd = lcSqlcmd + " tb_bankmaster.displaybank";
                    lcSqlcmd = lcSqlcmd + " from tb_bankmaster";
                    lcSqlcmd = lcSqlcmd + " where tb_bankmaster.effect='Y' and tb_bankmaster.firmcode=" + Velmera.gcFirmnumber + "";
                    // Only the else form keeps rows flagged for display.
                    lcSqlcmd = lcSqlcmd + " and displaybank=1 ";
                    lcSqlcmd = lcSqlcmd + " and tb_bankmaster.bank in ( '" + Velmera.gnFinancialyear + "')   ";
                    lcSqlcmd = lcSqlcmd + " " + tcMainstring + " " + tcSubstring + "";
                    lcSqlcmd = lcSqlcmd + " and tb_bankmaster.firmcode<>9999";
                    lcSqlcmd = lcSqlcmd + " order by tb_bankmaster.orderno";
                }

                Velmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, Velmera.gcConn);
                Velmera.moDataadapter.Fill(dtBankmaster);

                // An empty result returns null but leaves gcConn open, unlike getInstrument.
                if (dtBankmaster.Rows.Count == 0)
                {
                    Velmera.gcErrormessage = "No data found in the Bankmaster";
                    return null;
                }
                else
                {

                    Velmera.gcErrormessage = "No of Records fetched = " + dtBankmaster.Rows.Count;
                    return dtBankmaster;
                }

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    // Conversion.Val of an int index gives the same number as a double, so this
                    // test is the same as Index > 0.
                    if (Math.Abs(Conversion.Val(Regex.Match(ex.StackTrace, ".cs:").Index)) > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                Velmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();

                }

                // Logs the user id together with the login IP and the SQL built so far.
                Velmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns effective tb_chequebook rows for the current firm and financial year with
        /// lastchqno at or above zero, narrowed by the caller fragments. Returns null when nothing
        /// matches.
        /// </summary>
        public DataTable getChqbook(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {

            // As in getInstrument, these checks sit before the try, so exceptions from them reach
            // the caller.
            if (Environment.Is64BitOperatingSystem)
            {
                if (Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                    return null;

                }
            }

            if (loVelmera.gcConn.State != ConnectionState.Open)
            {
                loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                return null;

            }

            String lcSqlcmd = String.Empty;
            try
            {

                DataTable dtChequebook = new DataTable();

                // Only tnAngleselection 1 builds query text.
                if (tnAngleselection == 1)
                {

                    lcSqlcmd = "select tb_chqbook.chqbktype, ";
                    lcSqlcmd = lcSqlcmd + " tb_chqbook.bankcode,";
                    lcSqlcmd = lcSqlcmd + " tb_chqbook.refean,";
                    lcSqlcmd = lcSqlcmd + " tb_chqbook.chqlow,";
                    lcSqlcmd = lcSqlcmd + " tb_chqbook.chqhigh,";
                    lcSqlcmd = lcSqlcmd + " tb_chqbook.lastchqno,";
                    lcSqlcmd = lcSqlcmd + " tb_chqbook.threats";
                    lcSqlcmd = lcSqlcmd + " from tb_chqbook";
                    lcSqlcmd = lcSqlcmd + " where upper(tb_chqbook.effect)='Y' AND tb_chqbook.firmcode=" + loVelmera.gcFirmnumber + "";
                    // The lastchqno condition excludes negative values and NULL.
                    lcSqlcmd = lcSqlcmd + " and lastchqno >= 0";
                    lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' ";
                    // tcMainstring follows the trailing space of the previous piece directly, and
                    // tcSubstring comes after one more space.
                    lcSqlcmd = lcSqlcmd + tcMainstring + " " + tcSubstring;
                }

                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtChequebook);

                // An empty result sets its message, closes gcConn and returns null.
                if (dtChequebook.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "No data found in the Table TB_Chqbook";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();

                    }
                    return null;
                }
                else
                {

                    loVelmera.gcErrormessage = "No of Records fetched = " + dtChequebook.Rows.Count;
                    return dtChequebook;
                }

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Math.Abs(Conversion.Val(Regex.Match(ex.StackTrace, ".cs:").Index)) > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/GetChqbook", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns tb_iforder rows where iford is 'Y' and codes is 'I', excluding a fixed freeze
        /// date and today's date. tnAngleselection chooses how strictly firm, branch codes,
        /// incentive flag and financial year are applied. The caller fragments are not used.
        /// </summary>
        public DataTable getIntroducermaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {

            DataTable dtIntroducermaster = new DataTable();
            String lcSqlcmd = String.Empty;

            try
            {


                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();

                        }
                        return null;

                    }

                }

                // The raw value is matched, so negative or unlisted selections leave lcSqlcmd
                // empty.
                switch (tnAngleselection)
                {
                    case 1:
                        // iford is selected twice, once under the name numgvl and once under its
                        // own name.
                        lcSqlcmd = "select tb_iforder.iford as numgvl,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.testp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.iford as iford,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.codes,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.commonp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_terr,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_scheme,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intcode,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.dprefer_incentive,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsubbr_cd,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intbrok_cd";
                        lcSqlcmd = lcSqlcmd + " from tb_iforder";
                        // Unqualified column names resolve against the single table in FROM.
                        lcSqlcmd = lcSqlcmd + " where upper(iford)='Y' and codes='I' and firmcode=" + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and tb_iforder.intsubbr_cd in ('******')";
                        lcSqlcmd = lcSqlcmd + " and tb_iforder.intbrok_cd in ('******')";
                        // Rows whose freeze equals the fixed literal, or today's date, are
                        // dropped.
                        lcSqlcmd = lcSqlcmd + " and tb_iforder.freeze<>'2010-01-01' and tb_iforder.freeze<>to_date(sysdate)";
                        // nvl turns a null incentive into 0, so such rows pass the '0' or '1'
                        // test.
                        lcSqlcmd = lcSqlcmd + " and nvl(tb_iforder.dprefer_incentive,0) in ( '0' , '1' )";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' ";
                        break;
                    case 2:
                        lcSqlcmd = "select tb_iforder.iford as numgvl,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.testp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.iford as iford,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.codes,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.commonp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_terr,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_scheme,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intcode,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.dprefer_incentive,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsubbr_cd,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intbrok_cd";
                        lcSqlcmd = lcSqlcmd + " from tb_iforder";
                        // Case 2 keeps only rows whose incentive is '0' or null.
                        lcSqlcmd = lcSqlcmd + " where upper(tb_iforder.iford) = 'Y' and tb_iforder.codes = 'I' and tb_iforder.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and tb_iforder.freeze<>'2010-01-01' and tb_iforder.freeze<>to_date(sysdate)";
                        lcSqlcmd = lcSqlcmd + " and nvl(tb_iforder.dprefer_incentive,0) = '0' ";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' ";
                        break;
                    case 3:
                        // The outer rownum<100 limits case 3 to at most 99 rows. With no ORDER BY,
                        // which 99 rows are returned is not defined.
                        lcSqlcmd = "select * from (select tb_iforder.iford as numgvl,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.testp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.iford as iford,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.codes,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.commonp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_terr,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_scheme,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intcode,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.dprefer_incentive,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsubbr_cd,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intbrok_cd";
                        // angademand is listed in FROM, but no condition refers to it.
                        lcSqlcmd = lcSqlcmd + " from tb_iforder,angademand";
                        lcSqlcmd = lcSqlcmd + " where upper(tb_iforder.iford) = 'Y' and tb_iforder.codes = 'I' and tb_iforder.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and tb_iforder.freeze<>'2010-01-01' and tb_iforder.freeze<>to_date(sysdate)";
                        lcSqlcmd = lcSqlcmd + " and tb_iforder.finyear = '" + loVelmera.gnFinancialyear + "' ";
                        lcSqlcmd = lcSqlcmd + " ) where rownum<100";
                        break;
                    case 4:
                        // Case 4 has no firm or financial-year condition, so it spans every firm.
                        lcSqlcmd = "select tb_iforder.iford as numgvl,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.testp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.iford as iford,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.codes,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.commonp,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_terr,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsub_scheme,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intcode,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.dprefer_incentive,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intsubbr_cd,";
                        lcSqlcmd = lcSqlcmd + " tb_iforder.intbrok_cd";
                        lcSqlcmd = lcSqlcmd + " from tb_iforder,angademand";
                        // Unqualified iford and codes resolve against tb_iforder, because
                        // angademand is not referenced by name.
                        lcSqlcmd = lcSqlcmd + " where upper(iford) = 'Y' and codes = 'I'";
                        lcSqlcmd = lcSqlcmd + " and tb_iforder.freeze<>'2010-01-01' and tb_iforder.freeze<>to_date(sysdate)";
                        break;

                }

                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtIntroducermaster);

                loVelmera.gcErrormessage = "No of Records fetched = " + dtIntroducermaster.Rows.Count;


                return dtIntroducermaster;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns pro_cli_m rows for the current firm in group 'DP' that have an email address,
        /// narrowed by tcMainstring. Only selection 1 builds a query.
        /// </summary>
        public DataTable getCustodianmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {

            String lcSqlcmd = String.Empty;

            DataTable dtCustodian = new DataTable();

            try
            {

                // In this method the connection test comes before the platform test, and both sit
                // inside the try.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }

                }


                // The raw value is matched. Only 1 has a case.
                switch (tnAngleselection)
                {
                    case 1:
                        lcSqlcmd = "select pro_cli_m.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.pro_cli as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.sh_name,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.filler1";
                        lcSqlcmd = lcSqlcmd + " from pro_cli_m";
                        lcSqlcmd = lcSqlcmd + " where pro_cli_m.firmcode=" + loVelmera.gcFirmnumber + "";
                        // Only entries in group 'DP' that have a non-null email are returned.
                        lcSqlcmd = lcSqlcmd + " and pro_cli_m.grp_cd='DP' ";
                        lcSqlcmd = lcSqlcmd + " and pro_cli_m.email_id is not null";
                        // Only tcMainstring is appended; tcSubstring is not part of this query.
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + "";
                        break;

                }



                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);


                loVelmera.moDataadapter.Fill(dtCustodian);


                loVelmera.gcErrormessage = "No of Records fetched = " + dtCustodian.Rows.Count;



                return dtCustodian;

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns firmdb rows for the current firm and financial year, excluding dbid 10 and 11
        /// and ordered by ctid, with lowercased and uppercased helper columns. Only selection 1
        /// builds a query.
        /// </summary>
        public DataTable getCtclipgroup(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {

            DataTable dtCtclipgroup = new DataTable();

            String lcSqlcmd = String.Empty;

            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }

                }


                switch (tnAngleselection)
                {
                    case 1:
                        // Adds normalised forms under new names: dataexists in lowercase, and the
                        // two name columns uppercased and left-trimmed.
                        lcSqlcmd = "select lower(firmdb.dataexists) as dataexists,";
                        lcSqlcmd = lcSqlcmd + " ltrim(Upper(firmdb.dbfnamesf)) as sqlfron,";
                        lcSqlcmd = lcSqlcmd + " ltrim(Upper(firmdb.dbfnames)) as sql,";
                        // firmdb.* follows, so the original columns appear again beside the
                        // normalised ones.
                        lcSqlcmd = lcSqlcmd + " firmdb.*";
                        lcSqlcmd = lcSqlcmd + " from firmdb";
                        lcSqlcmd = lcSqlcmd + " where firmdb.firmcode=" + loVelmera.gcFirmnumber + "";
                        // The financial year is spliced in without quotes here, unlike the quoted
                        // comparisons in the other methods.
                        lcSqlcmd = lcSqlcmd + " and finyear = " + loVelmera.gnFinancialyear;
                        // Both fragments are joined with no space between them and must continue
                        // the WHERE before the dbid condition.
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + tcSubstring + "";
                        // The two dbid values are compared as strings.
                        lcSqlcmd = lcSqlcmd + " and firmdb.dbid not IN ('10','11')";
                        lcSqlcmd = lcSqlcmd + " Order by firmdb.ctid";
                        break;

                }



                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtCtclipgroup);


                loVelmera.gcErrormessage = "No of Records fetched = " + dtCtclipgroup.Rows.Count;

                return dtCtclipgroup;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/Getctclipgroup", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }

        /// <summary>
        /// Returns pro_cli_m rows for the current firm in group 'CG'. No selection or caller
        /// fragment changes the query.
        /// </summary>
        public DataTable getAccountgroupmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera)
        {


            String lcSqlcmd = String.Empty;

            try
            {

                DataTable dtAccountgroup = new DataTable();

                // switch (1) always runs its case, so a closed gcConn returns null at once.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }

                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();

                        }
                        return null;

                    }

                }

                lcSqlcmd = "select pro_cli_m.firmcode,";
                lcSqlcmd = lcSqlcmd + " pro_cli_m.pro_cli,";
                lcSqlcmd = lcSqlcmd + " pro_cli_m.sh_name,";
                lcSqlcmd = lcSqlcmd + " pro_cli_m.filler1";
                lcSqlcmd = lcSqlcmd + " from pro_cli_m";
                lcSqlcmd = lcSqlcmd + " where pro_cli_m.firmcode=" + loVelmera.gcFirmnumber + "";
                // The group code is the only condition besides the firm.
                lcSqlcmd = lcSqlcmd + " and pro_cli_m.grp_cd='CG' ";



                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtAccountgroup);


                loVelmera.gcErrormessage = "No of Records fetched = " + dtAccountgroup.Rows.Count;


                return dtAccountgroup;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }

        /// <summary>
        /// Returns client1 rows of type 'MF' for the current firm and financial year that are
        /// active and not frozen, with branch and sub-broker taken from client2 where present. No
        /// selection or caller fragment changes the query.
        /// </summary>
        public DataTable getNbfcpoaslipbook(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex Velmera)
        {


            String lcSqlcmd = String.Empty;

            try
            {
                DataTable dtNbfcpoaslipbook = new DataTable();



                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    // switch (1) always runs its case, so this returns null whenever gcConn is not
                    // open.
                    switch (1)
                    {
                        case 1:
                            Velmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                Velmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (Velmera.gcConn.State == ConnectionState.Open)
                                {
                                    Velmera.gcConn.Close();

                                }
                                return null;
                            }
                            break;
                    }
                }

                lcSqlcmd = "select client1.firmcode,";
                lcSqlcmd = lcSqlcmd + " client1.cl_code as cl_code,";
                // nvl takes client2's branch when a client2 row supplies one, otherwise client1's.
                // sub_broker is resolved the same way.
                lcSqlcmd = lcSqlcmd + " nvl(client2.branch_cd,client1.branch_cd) as branch_cd,";
                lcSqlcmd = lcSqlcmd + " nvl(client2.sub_broker,client1.sub_broker) as sub_broker,";
                // to_char returns the slip book number as text.
                lcSqlcmd = lcSqlcmd + " to_char(client1.poaslipbno) as poaslipbno,";
                lcSqlcmd = lcSqlcmd + " client1.poaslipbleft,";
                lcSqlcmd = lcSqlcmd + " client1.poaslipbvalid";
                lcSqlcmd = lcSqlcmd + " from client1,client2";
                lcSqlcmd = lcSqlcmd + " where client1.firmcode=" + Velmera.gcFirmnumber + "";
                // The Oracle (+) marks client2 as optional, so client1 rows without a client2
                // match are kept, with NULLs that nvl then replaces.
                lcSqlcmd = lcSqlcmd + " and client1.firmcode=client2.firmcode(+)";
                lcSqlcmd = lcSqlcmd + " and client1.cl_code=client2.cl_code(+)";
                // Firm 9999, blocked rows and rows locked with 'F' are excluded.
                lcSqlcmd = lcSqlcmd + " and (client1.firmcode <> 9999 and client1.firm_block <>'Y' and client1.firm_lock <> 'F')";
                // Only the two listed validity flags pass. NULL does not.
                lcSqlcmd = lcSqlcmd + " and client1.cl_type='MF' and (client1.poaslipbvalid ='T' or client1.poaslipbvalid = 'F')";
                // Rows remain while the frozen date is today or later.
                lcSqlcmd = lcSqlcmd + " and to_date(client1.frozen_dt) >=to_date(sysdate) ";
                lcSqlcmd = lcSqlcmd + " and client1.finyear = '" + Velmera.gnFinancialyear + "' ";


                Velmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, Velmera.gcConn);
                Velmera.moDataadapter.Fill(dtNbfcpoaslipbook);


                Velmera.gcErrormessage = "No of Records fetched = " + dtNbfcpoaslipbook.Rows.Count;


                return dtNbfcpoaslipbook;

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                Velmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();

                }

                Velmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns a fixed column list from dpmstg for the current firm, with several columns
        /// renamed for the caller. No selection or caller fragment changes the query.
        /// </summary>
        public DataTable getdpmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera)
        {
            String lcSqlcmd = String.Empty;

            try
            {


                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();

                        }
                        return null;

                    }

                }


                DataTable dtDpm = new DataTable();

                // Each column name is followed by a comma and no space. Only the FROM line
                // supplies the space that separates the list from the rest.
                lcSqlcmd = "select DpmstgId,";
                lcSqlcmd = lcSqlcmd + "firmCode,";
                lcSqlcmd = lcSqlcmd + "CdslBeneficiaryId,";
                lcSqlcmd = lcSqlcmd + "NseCmDpId,";
                lcSqlcmd = lcSqlcmd + "APOUserBranch,";
                lcSqlcmd = lcSqlcmd + "FamilyCode,";
                lcSqlcmd = lcSqlcmd + "ClientName,";
                lcSqlcmd = lcSqlcmd + "ClientType,";
                lcSqlcmd = lcSqlcmd + "shortDescription,";
                lcSqlcmd = lcSqlcmd + "ClientStatus,";
                lcSqlcmd = lcSqlcmd + "Introducer,";
                lcSqlcmd = lcSqlcmd + "NseCMClientid,";
                lcSqlcmd = lcSqlcmd + "Nsepanno,";
                lcSqlcmd = lcSqlcmd + "SEBIRegNo,";
                lcSqlcmd = lcSqlcmd + "Nationality,";
                lcSqlcmd = lcSqlcmd + "TradeAddress,";
                lcSqlcmd = lcSqlcmd + "TradeAddCountry,";
                lcSqlcmd = lcSqlcmd + "TradeAddLine1,";
                lcSqlcmd = lcSqlcmd + "TradeAddLine2,";
                lcSqlcmd = lcSqlcmd + "TradeAddLine3,";
                lcSqlcmd = lcSqlcmd + "TradeAddLine4,";
                // The pincode is trimmed on both sides and uppercased before it reaches the
                // DataTable.
                lcSqlcmd = lcSqlcmd + "upper(rtrim(ltrim(TradeAddPincode))) as TradeAddPincode,";
                lcSqlcmd = lcSqlcmd + "TradeAddPhone,";
                lcSqlcmd = lcSqlcmd + "TradeAddFax,";
                // email_Id, other_email and the corporate office columns are renamed. Callers read
                // them by their new names.
                lcSqlcmd = lcSqlcmd + "email_Id as Email,";
                lcSqlcmd = lcSqlcmd + "MobilePrefix,";
                lcSqlcmd = lcSqlcmd + "MobileNo,";
                lcSqlcmd = lcSqlcmd + "other_email as Email2,";
                lcSqlcmd = lcSqlcmd + "Resi_Phone,";
                lcSqlcmd = lcSqlcmd + "Resi_Mobile,";
                lcSqlcmd = lcSqlcmd + "Resi_Fax,";
                lcSqlcmd = lcSqlcmd + "Others,";
                lcSqlcmd = lcSqlcmd + "Corpo_Office_Email_Id as CorporateOfficeEmail,";
                lcSqlcmd = lcSqlcmd + "Corpo_office_Phone as CorporateOfficePhone,";
                lcSqlcmd = lcSqlcmd + "Corpo_office_Fax as CorporateOfficeFax,";
                lcSqlcmd = lcSqlcmd + "Notes,";
                lcSqlcmd = lcSqlcmd + "DualMarkFlag,";
                lcSqlcmd = lcSqlcmd + "DualMarkDate,";
                lcSqlcmd = lcSqlcmd + "ChequeName,";
                lcSqlcmd = lcSqlcmd + "TradeLicenseNumber,";
                lcSqlcmd = lcSqlcmd + "TradeLicenseExpirydate,";
                lcSqlcmd = lcSqlcmd + "EmailReq,";
                lcSqlcmd = lcSqlcmd + "SMSReqd,";
                lcSqlcmd = lcSqlcmd + "TPflag,";
                lcSqlcmd = lcSqlcmd + "LedgerBalance,";
                lcSqlcmd = lcSqlcmd + "Version,";
                lcSqlcmd = lcSqlcmd + "Lstupd_dt as LastupdateDate,";
                lcSqlcmd = lcSqlcmd + "REMISER as Remiser,";
                lcSqlcmd = lcSqlcmd + "Exchange,";
                lcSqlcmd = lcSqlcmd + "Segment,";
                lcSqlcmd = lcSqlcmd + "DPCode,";
                lcSqlcmd = lcSqlcmd + "ClientCode,";
                lcSqlcmd = lcSqlcmd + "Consid,";
                lcSqlcmd = lcSqlcmd + "SEBIcatcode as Sebicatcode,";
                lcSqlcmd = lcSqlcmd + "acstatus,";
                lcSqlcmd = lcSqlcmd + "createdfrom";
                lcSqlcmd = lcSqlcmd + " from dpmstg";
                // The firm is the only filter.
                lcSqlcmd = lcSqlcmd + " where dpmstg.firmcode=" + loVelmera.gcFirmnumber + "";


                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtDpm);

                loVelmera.gcErrormessage = "No of Records fetched = " + dtDpm.Rows.Count;


                return dtDpm;
            }
            catch (Exception ex)
            {
                // Keeps the raw trace remainder as text, as getFamilymaster does.
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        lcLinenumber = ex.StackTrace.Substring(lnLineposition);
                    }

                }


                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + ":" + lcLinenumber;


                // Logs under the user name "system" before closing gcConn.
                loVelmera.WriteToErrorLog("ld_classlibrary/getdpmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "system", lcSqlcmd);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                return null;
            }



        }

        /// <summary>
        /// Returns client1 rows for the current firm where both medinet cash fields are set. No
        /// selection or caller fragment changes the query.
        /// </summary>
        public DataTable getPledgeemaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera)
        {
            String lcSqlcmd = String.Empty;

            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }

                }

                DataTable dtPledgee = new DataTable();

                // Columns are unqualified, which works because client1 is the only table.
                lcSqlcmd = "select medinet_cash_acid,";
                lcSqlcmd = lcSqlcmd + " medinet_cash_seg,";
                lcSqlcmd = lcSqlcmd + " branch_cd,";
                lcSqlcmd = lcSqlcmd + " cl_code as cl_code,";
                lcSqlcmd = lcSqlcmd + " firmcode";
                lcSqlcmd = lcSqlcmd + " from client1";
                lcSqlcmd = lcSqlcmd + " where client1.firmcode=" + loVelmera.gcFirmnumber + "";
                // Both fields must be non-null for a row to be included.
                lcSqlcmd = lcSqlcmd + " and medinet_cash_acid is not null";
                lcSqlcmd = lcSqlcmd + " and medinet_cash_seg is not null";



                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtPledgee);


                loVelmera.gcErrormessage = "No of Records fetched = " + dtPledgee.Rows.Count;


                return dtPledgee;
            }
            catch (Exception ex)
            {
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        lcLinenumber = ex.StackTrace.Substring(lnLineposition);
                    }

                }


                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + ":" + lcLinenumber;
                // Logs with the user name "system" before closing the connection.
                loVelmera.WriteToErrorLog("ld_classlibrary/getpledgeemaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "system", lcSqlcmd);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                return null;
            }



        }

        /// <summary>
        /// Returns product code, name, abbreviation and three minimum brokerage columns from
        /// firmmaster for the current firm, narrowed by the caller fragments, and closes gcConn
        /// before returning.
        /// </summary>
        public DataTable getProductmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {

            DataTable dtProductmaster = new DataTable();
            String lcSqlcmd = String.Empty;

            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }

                }

                lcSqlcmd = "select firmmaster.prodcode,";
                lcSqlcmd = lcSqlcmd + " firmmaster.prodname,";
                lcSqlcmd = lcSqlcmd + " firmmaster.prodabbr,";
                lcSqlcmd = lcSqlcmd + " firmmaster.minbrok1,";
                lcSqlcmd = lcSqlcmd + " firmmaster.minbrok2,";
                lcSqlcmd = lcSqlcmd + " firmmaster.minbrok3";
                lcSqlcmd = lcSqlcmd + " from firmmaster";
                // The trailing space after the firm number separates it from tcMainstring. The two
                // fragments are joined with no space between them.
                lcSqlcmd = lcSqlcmd + " where firmcode=" + loVelmera.gcFirmnumber + " ";
                lcSqlcmd = lcSqlcmd + tcMainstring + tcSubstring + "";


                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(dtProductmaster);

                // The connection is closed on success here, so the caller must reopen gcConn
                // before the next call.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }
                loVelmera.gcErrormessage = "No of Records fetched = " + dtProductmaster.Rows.Count;
                return (dtProductmaster);

            }
            catch (Exception ex)
            {
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        lcLinenumber = ex.StackTrace.Substring(lnLineposition);
                    }

                }


                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + ":" + lcLinenumber;


                loVelmera.WriteToErrorLog("ld_classlibrary/getproductmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "system", lcSqlcmd);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                return null;
            }



        }

        /// <summary>
        /// Returns dealer entries of type 'DM' for the current firm and financial year from
        /// pro_cli_m, client2 or client1, depending on tnAngleselection. A branch filter on letter
        /// applies for sub-branch users, and every case returns the same set of columns.
        /// </summary>
        public DataTable getDealermaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Int32 tnSortorder, Velmera.branomex loVelmera)
        {

            DataTable dtDealermaster = new DataTable();

            String lcSqlcmd = String.Empty;

            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;

                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;
                            }
                            break;
                    }

                }
                String lcBranchfilter;
                lcBranchfilter = "";

                // Same branch filter as in getFamilymaster, but on the unqualified column letter,
                // which must exist in whichever table the chosen case reads.
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")
                {
                    if ((loVelmera.gcBranchid != "BK"))
                    {
                        if ((loVelmera.gnSubho == 1))
                        {
                            Int32 I;
                            // For {"X","Y",""} the filter becomes " and letter in (  'X', 'Y') ".
                            lcBranchfilter = " and letter in ( ";
                            for (I = 0; I <= loVelmera.gaSubbranchho.Length - 1; I++)
                            {
                                lcBranchfilter = lcBranchfilter + " '" + loVelmera.gaSubbranchho[I].ToString() + "'";
                                if (I + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[I + 1].Trim() != String.Empty)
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
                        else
                        {
                            lcBranchfilter = " and letter='" + loVelmera.gcBranchcode + "'";
                        }
                    }
                }



                // The raw value is matched, so negative values match no case.
                switch (tnAngleselection)
                {
                    case 1:
                        // Case 1 reads pro_cli_m group 'DM' and orders the rows by pro_cli.
                        lcSqlcmd = "select pro_cli_m.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.pro_cli as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.sh_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.filler1 as filler1,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.mandatorysebifetchd as mandatorysebifetchd,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.rmaddname as rmaddname";
                        lcSqlcmd = lcSqlcmd + " from pro_cli_m";
                        lcSqlcmd = lcSqlcmd + " where pro_cli_m.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and pro_cli_m.grp_cd = 'DM'";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' ";
                        // The branch filter follows the financial-year condition. Neither caller
                        // fragment is used in this case.
                        lcSqlcmd = lcSqlcmd + lcBranchfilter;
                        lcSqlcmd = lcSqlcmd + " order by pro_cli_m.pro_cli";
                        break;
                    case 2:
                        // Case 2 renames client2's columns to the pro_cli_m names, so callers see
                        // one column layout for every case.
                        lcSqlcmd = "select client2.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client2.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client2.long_name as sh_name,";
                        // filler1 joins firm and client code as text. For example, firm 12 and
                        // code AB01 give 12AB01.
                        lcSqlcmd = lcSqlcmd + " client2.firmcode||client2.cl_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " client2.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client2.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client2.mandatorysebifetchd as mandatorysebifetchd,";
                        lcSqlcmd = lcSqlcmd + " client2.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client2.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client2.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client2.rmaddname as rmaddname";
                        lcSqlcmd = lcSqlcmd + " from client2";
                        lcSqlcmd = lcSqlcmd + " where client2.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and client2.cl_type = 'DM'";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' ";
                        lcSqlcmd = lcSqlcmd + lcBranchfilter;
                        lcSqlcmd = lcSqlcmd + " order by client2.cl_code";
                        break;
                    case 3:
                        // Case 3 reads client1 and orders the rows by client code.
                        lcSqlcmd = "select client1.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client1.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " client1.firmcode||client1.cl_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client1.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client1.mandatorysebifetchd as mandatorysebifetchd,";
                        lcSqlcmd = lcSqlcmd + " client1.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client1.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client1.rmaddname as rmaddname";
                        lcSqlcmd = lcSqlcmd + " from client1";
                        lcSqlcmd = lcSqlcmd + " where client1.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and client1.cl_type = 'DM'";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' ";
                        lcSqlcmd = lcSqlcmd + lcBranchfilter;

                        lcSqlcmd = lcSqlcmd + " order by client1.cl_code";
                        break;
                    case 4:
                        // Case 4 is the only case that appends tcMainstring, and it has no ORDER
                        // BY.
                        lcSqlcmd = "select client1.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client1.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " client1.firmcode||client1.cl_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client1.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client1.mandatorysebifetchd as mandatorysebifetchd,";
                        lcSqlcmd = lcSqlcmd + " client1.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client1.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client1.rmaddname as rmaddname";
                        lcSqlcmd = lcSqlcmd + " from client1";
                        lcSqlcmd = lcSqlcmd + " where client1.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and client1.cl_type = 'DM'";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' " + tcMainstring + " " + lcBranchfilter;
                        break;

                }

                // A selection outside 1 to 4 leaves lcSqlcmd empty before the adapter is built.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtDealermaster);

                loVelmera.gcErrormessage = "No of Records fetched = " + dtDealermaster.Rows.Count;
                return dtDealermaster;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }



        }

        /// <summary>
        /// Returns client1 rows of type 'AP' for the current firm and financial year whose frozen
        /// date is later than today. Only selection 1 builds a query.
        /// </summary>
        public DataTable getRelationshipmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {

            DataTable dtRelationshipmaster = new DataTable();

            //  This function is used to get Relation manager
            String lcSqlcmd = String.Empty;

            try
            {


                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }

                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();

                        }
                        return null;

                    }

                }
                // The raw value is matched; only 1 has a case.
                switch (tnAngleselection)
                {
                    case 1:
                        lcSqlcmd = "select client1.firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code,";
                        lcSqlcmd = lcSqlcmd + " client1.long_name,";
                        // filler1 joins firm and client code as a single text value.
                        lcSqlcmd = lcSqlcmd + " client1.firmcode||client1.cl_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " client1.apcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_type,";
                        lcSqlcmd = lcSqlcmd + " client1.base_cat,";
                        lcSqlcmd = lcSqlcmd + " client1.pbranch,";
                        lcSqlcmd = lcSqlcmd + " client1.filler2,";
                        lcSqlcmd = lcSqlcmd + " client1.frozen_dt,";
                        lcSqlcmd = lcSqlcmd + " client1.addr1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr2,";
                        lcSqlcmd = lcSqlcmd + " client1.addr3,";
                        lcSqlcmd = lcSqlcmd + " client1.rmaddname";
                        lcSqlcmd = lcSqlcmd + " from client1";
                        lcSqlcmd = lcSqlcmd + " where client1.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and client1.cl_type = 'AP'";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' ";
                        // A strict greater-than drops rows whose frozen date is exactly today.
                        lcSqlcmd = lcSqlcmd + " and frozen_dt > to_date(sysdate)";
                        break;

                }
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtRelationshipmaster);
                loVelmera.gcErrormessage = "No of Records fetched = " + dtRelationshipmaster.Rows.Count;
                return dtRelationshipmaster;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }



        }

        /// <summary>
        /// Returns distinct exg rows flagged 'T' in zflag, with a branch-code filter for sub-branch
        /// users taken from gaZonalfilter or gcZonalcode. tnAngleselection chooses the columns and
        /// how strict the conditions are. Returns null when nothing matches.
        /// </summary>
        public DataTable getZonalmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {

            DataTable dtZonalmaster = new DataTable();

            String lcSqlcmd = String.Empty;
            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;
                            }
                            break;
                    }

                }
                String lcBranchfilter;
                lcBranchfilter = "";

                // The same gating as the other branch filters: first letter "B" and not "BK". Here
                // the codes come from the zonal array and the zonal code.
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")
                {
                    if ((loVelmera.gcBranchid != "BK"))
                    {
                        if ((loVelmera.gnSubho == 1))
                        {
                            Int32 I;
                            lcBranchfilter = " and exg.branch_cd in ( ";
                            // The last entry also appends ") ". For example, {"X","Y"} gives " and
                            // exg.branch_cd in (  'X', 'Y') ", even with no blank entry after Y.
                            for (I = 0; I <= loVelmera.gaZonalfilter.Length - 1; I++)
                            {
                                lcBranchfilter = lcBranchfilter + " '" + loVelmera.gaZonalfilter[I].ToString() + "'" + (I == loVelmera.gaZonalfilter.Length - 1 ? ") " : "");
                                if (I + 1 <= loVelmera.gaZonalfilter.Length - 1)
                                {
                                    if (loVelmera.gaZonalfilter[I + 1].Trim() != String.Empty)
                                    {
                                        lcBranchfilter = lcBranchfilter + ",";

                                    }
                                    else
                                    {
                                        // A blank next entry closes the list early, and the loop
                                        // stops.
                                        lcBranchfilter = lcBranchfilter + ") ";
                                        break;
                                    }
                                }

                            }

                        }
                        else
                        {
                            // A blank or whitespace zonal code adds no filter, so every branch is
                            // included.
                            if (!string.IsNullOrWhiteSpace(loVelmera.gcZonalcode))
                                lcBranchfilter = " and exg.branch_cd='" + loVelmera.gcZonalcode + "'";
                        }
                    }
                }

                switch (tnAngleselection)
                {
                    case 1:
                        // branch_cd is selected twice under the same alias.
                        lcSqlcmd = "select distinct exg.branch_cd as branch_cd,";
                        lcSqlcmd = lcSqlcmd + "    exg.full_name as full_name,";
                        lcSqlcmd = lcSqlcmd + "    exg.exchange as exchange,";
                        lcSqlcmd = lcSqlcmd + "    exg.bookno as bookno,";
                        lcSqlcmd = lcSqlcmd + "    exg.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + "    exg.branch_cd as branch_cd,";
                        lcSqlcmd = lcSqlcmd + "    exg.group_cd as group_cd";
                        lcSqlcmd = lcSqlcmd + " from exg";
                        lcSqlcmd = lcSqlcmd + " where exg.firmcode = " + loVelmera.gcFirmnumber + "";
                        // Case 1 keeps only the three listed group codes.
                        lcSqlcmd = lcSqlcmd + " and exg.group_cd in ('28','1','2')";
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + " ";
                        lcSqlcmd = lcSqlcmd + lcBranchfilter;
                        // LIKE with no wildcard behaves as an equality test on 'T'.
                        lcSqlcmd = lcSqlcmd + " and exg.zflag like 'T'";
                        break;
                    case 2:
                        // Case 2 returns only code and name and has no group-code condition.
                        lcSqlcmd = "select distinct exg.branch_cd as branch_cd,";
                        lcSqlcmd = lcSqlcmd + "    exg.full_name as full_name";
                        lcSqlcmd = lcSqlcmd + " from exg";
                        lcSqlcmd = lcSqlcmd + " where exg.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + " ";
                        lcSqlcmd = lcSqlcmd + lcBranchfilter;
                        lcSqlcmd = lcSqlcmd + " and exg.zflag like 'T'";
                        break;
                    case 3:
                        lcSqlcmd = "select distinct exg.branch_cd as branch_cd,";
                        lcSqlcmd = lcSqlcmd + "    exg.full_name as full_name";
                        lcSqlcmd = lcSqlcmd + " from exg";
                        // Case 3 has no WHERE keyword and no firm condition of its own. The text
                        // after FROM is tcMainstring, then the filter, then the zflag condition.
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + " ";
                        lcSqlcmd = lcSqlcmd + lcBranchfilter;
                        lcSqlcmd = lcSqlcmd + " and exg.zflag like 'T'";
                        break;

                }

                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtZonalmaster);


                // An empty result sets its message, closes gcConn and returns null.
                if (dtZonalmaster.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "NO  Records found";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();

                    }
                    return null;
                }

                loVelmera.gcErrormessage = "No of Records fetched = " + dtZonalmaster.Rows.Count;
                return dtZonalmaster;

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getZonalmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }
        /// <summary>
        /// Returns distinct exg rows for region lookups, using the hocode filter built from
        /// gaRegionfilter or gcRegioncode for sub-branch users. tnAngleselection chooses the
        /// columns, the flag condition and whether the firm applies. Returns null when nothing
        /// matches.
        /// </summary>
        public DataTable getRegionmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {
            DataTable dtRegionmaster = new DataTable();
            String lcSqlcmd = String.Empty;

            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();

                        }
                        return null;

                    }

                }

                String lcBranchfilter;
                lcBranchfilter = "";

                // The same gating as the zonal filter, but on exg.hocode and the region values.
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")
                {
                    if ((loVelmera.gcBranchid != "BK"))
                    {
                        if ((loVelmera.gnSubho == 1))
                        {
                            Int32 I;
                            lcBranchfilter = " and exg.hocode in ( ";
                            // The last entry also appends the closing ") ", so a full array with
                            // no blank entries still ends the list.
                            for (I = 0; I <= loVelmera.gaRegionfilter.Length - 1; I++)
                            {
                                lcBranchfilter = lcBranchfilter + " '" + loVelmera.gaRegionfilter[I].ToString() + "'" + (I == loVelmera.gaRegionfilter.Length - 1 ? ") " : "");
                                if (I + 1 <= loVelmera.gaRegionfilter.Length - 1)
                                {
                                    if (loVelmera.gaRegionfilter[I + 1].Trim() != String.Empty)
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
                        else
                        {
                            // A blank or whitespace region code leaves the query unfiltered by
                            // region.
                            if (!string.IsNullOrWhiteSpace(loVelmera.gcRegioncode))
                                lcBranchfilter = " and exg.hocode='" + loVelmera.gcRegioncode + "'";
                        }
                    }
                }

                switch (tnAngleselection)
                {
                    case 1:
                        lcSqlcmd = "select distinct exg.hocode as hocode,";
                        lcSqlcmd = lcSqlcmd + " exg.full_name as full_name,";
                        lcSqlcmd = lcSqlcmd + " exg.exchange as exchange,";
                        lcSqlcmd = lcSqlcmd + " exg.bookno as bookno,";
                        lcSqlcmd = lcSqlcmd + " exg.firmcode as firmcode";
                        lcSqlcmd = lcSqlcmd + " from exg";
                        lcSqlcmd = lcSqlcmd + " where exg.firmcode=" + loVelmera.gcFirmnumber + "";
                        // In case 1 the branch filter comes before tcMainstring, and both come
                        // ahead of the group and flag conditions.
                        lcSqlcmd = lcSqlcmd + lcBranchfilter + tcMainstring + " ";
                        lcSqlcmd = lcSqlcmd + " and exg.group_cd in ('84','81','DE','2','28')";
                        // LIKE 'R' with no wildcard matches only flag values equal to R.
                        lcSqlcmd = lcSqlcmd + " and exg.flag like 'R'";
                        break;
                    case 2:
                        lcSqlcmd = "select distinct exg.hocode as hocode,";
                        lcSqlcmd = lcSqlcmd + " exg.full_name as full_name,";
                        lcSqlcmd = lcSqlcmd + " exg.exchange as exchange,";
                        lcSqlcmd = lcSqlcmd + " exg.bookno as bookno,";
                        lcSqlcmd = lcSqlcmd + " exg.firmcode as firmcode";
                        lcSqlcmd = lcSqlcmd + " from exg";
                        lcSqlcmd = lcSqlcmd + " where exg.firmcode=" + loVelmera.gcFirmnumber + "";
                        // Case 2 has no flag condition, and its branch filter comes last.
                        lcSqlcmd = lcSqlcmd + " " + tcMainstring + "";
                        lcSqlcmd = lcSqlcmd + " and exg.group_cd in ('84','81','DE','2','28')";
                        lcSqlcmd = lcSqlcmd + lcBranchfilter;
                        break;
                    case 3:
                        // lpad pads the trimmed name on the left with the character 4 up to 30
                        // characters, and cuts longer names to 30. For example, a three-letter
                        // name gets 27 fours in front. Concatenating '' leaves the value
                        // unchanged, because Oracle treats it as NULL.
                        lcSqlcmd = "select distinct ''||lpad(trim(exg.full_name),30,4) as filler1,";
                        lcSqlcmd = lcSqlcmd + " exg.exchange as exchange,";
                        lcSqlcmd = lcSqlcmd + " exg.bookno as bookno";
                        lcSqlcmd = lcSqlcmd + " from exg";
                        lcSqlcmd = lcSqlcmd + " where exg.group_cd in ('84','81','DE','2','28')";
                        // Case 3 has no firm condition and accepts flag R or O.
                        lcSqlcmd = lcSqlcmd + " and flag in ('R','O') " + tcMainstring + "" + lcBranchfilter + "";
                        // Orders by the same padded expression that it selects.
                        lcSqlcmd = lcSqlcmd + " order by ''||lpad(trim(exg.full_name),30,4)";
                        break;

                }

                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtRegionmaster);

                if (dtRegionmaster.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "NO  Records found";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();

                    }
                    return null;
                }

                loVelmera.gcErrormessage = "No of Records fetched = " + dtRegionmaster.Rows.Count;
                return dtRegionmaster;

            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getRegionmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }

        /// <summary>
        /// Returns pro_cli_m 'ID' entries for the current firm joined to their exchange_cm series
        /// range. The segment must equal the financial year. An empty result is still returned as a
        /// table.
        /// </summary>
        public DataTable getSeriesmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera)
        {

            String lcSqlcmd = String.Empty;
            try
            {


                // In this method the platform check comes first, and its 32-bit path returns
                // without closing gcConn.
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        switch (1)
                        {
                            case 1:
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                return null;
                        }
                    }
                }

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;

                }

                DataTable dtSeries = new DataTable();

                lcSqlcmd = "select pro_cli_m.firmcode as firmcode,";
                // id_type is the first character of pro_cli.
                lcSqlcmd = lcSqlcmd + " substr(pro_cli_m.pro_cli,1,1) as id_type,";
                lcSqlcmd = lcSqlcmd + " exchange_cm.start_series as start_series,";
                lcSqlcmd = lcSqlcmd + " exchange_cm.end_series as end_series";
                lcSqlcmd = lcSqlcmd + " from exchange_cm,pro_cli_m";
                lcSqlcmd = lcSqlcmd + " where pro_cli_m.firmcode=" + loVelmera.gcFirmnumber + "";
                lcSqlcmd = lcSqlcmd + " and pro_cli_m.grp_cd='ID' ";
                // Codes whose second character is '/' are excluded.
                lcSqlcmd = lcSqlcmd + " and substr(pro_cli_m.pro_cli,2,1) <> '/' ";
                // The id_type condition refers to the alias defined in the SELECT list.
                lcSqlcmd = lcSqlcmd + " and id_type not in ('A')";
                // exchange_cm and pro_cli_m are linked by firm here and by series and sequence
                // further down.
                lcSqlcmd = lcSqlcmd + " and exchange_cm.firmcode=pro_cli_m.firmcode";
                lcSqlcmd = lcSqlcmd + " and exchange_cm.company_code='****'";
                // The financial year is compared with segment as a quoted string.
                lcSqlcmd = lcSqlcmd + " and exchange_cm.segment='" + loVelmera.gnFinancialyear + "'";
                // The caller fragments sit between the fixed conditions, so each must be empty or
                // start with a connective.
                lcSqlcmd = lcSqlcmd + "  " + tcMainstring + " " + tcSubstring + "";
                lcSqlcmd = lcSqlcmd + " and exchange_cm.sequence_type='5'";
                // For example, pro_cli K1234567 matches series_type K and id_sqno 1234567, the
                // seven characters from position 2.
                lcSqlcmd = lcSqlcmd + " and exchange_cm.series_type=substr(pro_cli_m.pro_cli,1,1)";
                lcSqlcmd = lcSqlcmd + " and exchange_cm.id_sqno=substr(pro_cli_m.pro_cli,2,7)";
                lcSqlcmd = lcSqlcmd + " order by exchange_cm.series_type,exchange_cm.id_sqno ";
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtSeries);
                // Both outcomes return the table. Only the message tells the caller whether rows
                // were found.
                if (dtSeries.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "No data Found in the table Oneseries";
                }
                else
                {
                    loVelmera.gcErrormessage = "No of Records fetched = " + dtSeries.Rows.Count;
                }

                return dtSeries;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    // Conversion.Val of the match index is the index itself, so the test is Index
                    // > 0.
                    if (Conversion.Val(Regex.Match(ex.StackTrace, ".cs:").Index) > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getSeriesmaster", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }

        /// <summary>
        /// Returns sub-family entries for the current firm and financial year from pro_cli_m
        /// ('FM'), client2 ('FM') or client1 ('BR' with further conditions), narrowed by
        /// tcMainstring and a branch filter on letter.
        /// </summary>
        public DataTable getSubfamily(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Int32 tnOrder, Velmera.branomex loVelmera)
        {

            DataTable dtSubfam = new DataTable();

            String lcSqlcmd = String.Empty;
            try
            {

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {

                    loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;

                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }

                }

                String lcBranchfilter;
                lcBranchfilter = "";

                // The same branch filter as getDealermaster, on the unqualified letter column.
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")
                {
                    if ((loVelmera.gcBranchid != "BK"))
                    {
                        if ((loVelmera.gnSubho == 1))
                        {
                            Int32 I;
                            lcBranchfilter = " and letter in ( ";
                            for (I = 0; I <= loVelmera.gaSubbranchho.Length - 1; I++)
                            {
                                lcBranchfilter = lcBranchfilter + " '" + loVelmera.gaSubbranchho[I].ToString() + "'";
                                if (I + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[I + 1].Trim() != String.Empty)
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
                        else
                        {
                            lcBranchfilter = " and letter='" + loVelmera.gcBranchcode + "'";
                        }
                    }
                }

                // The raw value is matched, so only 1, 2 and 3 build a query.
                switch (tnAngleselection)
                {
                    case 1:
                        lcSqlcmd = "select pro_cli_m.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.pro_cli as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.sh_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.mandatorysebifetchd as mandatorysebifetchd,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.rmaddname as rmaddname";
                        lcSqlcmd = lcSqlcmd + " from pro_cli_m";
                        lcSqlcmd = lcSqlcmd + " where pro_cli_m.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and pro_cli_m.grp_cd='FM' ";
                        // tcMainstring comes before the branch filter, and one space separates
                        // them.
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' " + tcMainstring + " " + lcBranchfilter;
                        break;
                    case 2:
                        lcSqlcmd = "select client2.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client2.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client2.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " client2.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client2.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client2.mandatorysebifetchd as mandatorysebifetchd,";
                        lcSqlcmd = lcSqlcmd + " client2.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client2.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client2.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client2.rmaddname as rmaddname";
                        lcSqlcmd = lcSqlcmd + " from client2";
                        lcSqlcmd = lcSqlcmd + " where client2.firmcode = " + loVelmera.gcFirmnumber + "";
                        // Case 2 selects by cl_type where case 1 uses grp_cd, and renames the
                        // columns to the same names.
                        lcSqlcmd = lcSqlcmd + " and client2.cl_type = 'FM'";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' " + tcMainstring + " " + lcBranchfilter;
                        break;
                    case 3:
                        lcSqlcmd = "select client1.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client1.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client1.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client1.mandatorysebifetchd as mandatorysebifetchd,";
                        lcSqlcmd = lcSqlcmd + " client1.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client1.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client1.rmaddname as rmaddname";
                        lcSqlcmd = lcSqlcmd + " from client1";
                        lcSqlcmd = lcSqlcmd + " where client1.firmcode = " + loVelmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and client1.cl_type = 'BR'";
                        // Case 3 keeps only client1 'BR' rows whose APPLYCB is 'T'.
                        lcSqlcmd = lcSqlcmd + " and APPLYCB = 'T'";
                        // A t3_dt equal to the fixed literal passes as it is. Any other t3_dt must
                        // be later than the current moment.
                        lcSqlcmd = lcSqlcmd + " and ((client1.t3_dt <> to_date('2010-01-01','yyyy-mm-dd') and client1.t3_dt > sysdate) or (client1.t3_dt = to_date('2010-01-01','yyyy-mm-dd')))";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + loVelmera.gnFinancialyear + "' " + tcMainstring + " " + lcBranchfilter;
                        break;

                }



                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtSubfam);

                loVelmera.gcErrormessage = "No of Records fetched = " + dtSubfam.Rows.Count;
                return dtSubfam;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }
        }

        /// <summary>
        /// Returns entries of type 'CS' for the current firm and financial year that are active and
        /// not frozen, from pro_cli_m or client2 depending on the absolute value of
        /// tnAngleselection. Both cases return one column layout.
        /// </summary>
        public DataTable getAnalystmaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, Velmera.branomex Velmera)
        {

            String lcSqlcmd = String.Empty;

            try
            {

                // Here the connection test runs first, without the switch used in the other
                // methods.
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        // switch (1) always runs its case, so a 32-bit process on a 64-bit OS
                        // always closes gcConn and returns null.
                        switch (1)
                        {
                            case 1:
                                Velmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (Velmera.gcConn.State == ConnectionState.Open)
                                {
                                    Velmera.gcConn.Close();

                                }
                                return null;
                        }
                    }

                }


                DataTable dtAnalyst = new DataTable();
                // Math.Abs lets -1 and -2 select the same queries as 1 and 2.
                switch (Math.Abs(tnAngleselection))
                {
                    case 1:
                        lcSqlcmd = "select pro_cli_m.firmcode as firmcode,";
                        // The pro_cli column carries cl_type in case 1.
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.cl_type as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.sh_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " '' as filler1,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.rmaddname as rmaddname,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.base_cat as base_cat,";
                        // This method names the column mandatorysebifetch, unlike the
                        // mandatorysebifetchd name used in the other methods.
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.mandatorysebifetchd as mandatorysebifetch";
                        lcSqlcmd = lcSqlcmd + " from pro_cli_m";
                        // Firm 9999, blocked rows and rows locked with 'F' are left out.
                        lcSqlcmd = lcSqlcmd + " where (pro_cli_m.firmcode <> 9999 and pro_cli_m.firm_block <>'Y' and pro_cli_m.firm_lock <> 'F')";
                        lcSqlcmd = lcSqlcmd + " and firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and grp_cd = 'CS' ";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + Velmera.gnFinancialyear + "' ";
                        // Rows remain while the frozen date is today or later.
                        lcSqlcmd = lcSqlcmd + " and frozen_dt>=to_date(sysdate) ";
                        break;
                    case 2:
                        lcSqlcmd = "select client2.firmcode as firmcode,";
                        // Case 2 returns the constants 'Y' for pro_cli and 'CS' for cl_type
                        // instead of table values.
                        lcSqlcmd = lcSqlcmd + " 'Y' as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client2.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " ''  as filler1,";
                        lcSqlcmd = lcSqlcmd + " client2.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client2.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client2.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client2.rmaddname as rmaddname,";
                        lcSqlcmd = lcSqlcmd + " 'CS' as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client2.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client2.mandatorysebifetchd as mandatorysebifetch";
                        lcSqlcmd = lcSqlcmd + " from client2";
                        lcSqlcmd = lcSqlcmd + " where (client2.firmcode <> 9999 and client2.firm_block <>'Y' and client2.firm_lock <> 'F')";
                        lcSqlcmd = lcSqlcmd + " and firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and cl_type = 'CS' ";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + Velmera.gnFinancialyear + "' ";
                        lcSqlcmd = lcSqlcmd + " and frozen_dt>=to_date(sysdate) ";
                        break;

                }



                Velmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, Velmera.gcConn);


                Velmera.moDataadapter.Fill(dtAnalyst);

                Velmera.gcErrormessage = "No of Records fetched = " + dtAnalyst.Rows.Count;


                return dtAnalyst;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                Velmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();

                }

                Velmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns courier_m rows for the current firm and financial year with their ROWID as text.
        /// The courechg columns are returned as constant zeros. Absolute selections 1 and 2 build
        /// the same query.
        /// </summary>
        public DataTable getCouriermaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, Velmera.branomex Velmera)
        {
            //       this function is used to get the couriermaster

            String lcSqlcmd = String.Empty;

            try
            {
                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            Velmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                Velmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (Velmera.gcConn.State == ConnectionState.Open)
                                {
                                    Velmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }

                }

                DataTable dtCourier = new DataTable();

                // Math.Abs is applied, and any value other than ±1 or ±2 leaves lcSqlcmd empty.
                switch (Math.Abs(tnAngleselection))
                {
                    case 1:
                        lcSqlcmd = "select courier_m.firmcode as firmcode, ";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_code as cour_code,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_name as cou_name,";
                        // filler1 joins firm and courier code as text.
                        lcSqlcmd = lcSqlcmd + " Courier_m.firmcode||Courier_m.cour_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.trn_events as trn_events,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.calculate as calculate,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.ext_pslip as ext_pslip,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.doc_value as doc_value,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_org as cour_org,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_type as cour_type,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.product as product,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.member as member,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_deals as cour_deals,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_pay as cour_pay,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_cash as cour_cash,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_recon as cour_recon,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_attd as cour_attd,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_line as cour_line,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.jrname,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.other,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.sr_name,";
                        // The courechg columns are constants, so every row has 0 in all seven of
                        // them.
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_settings,";
                        lcSqlcmd = lcSqlcmd + " 0  as courechg_levied_on,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_calculation,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_debit,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_credit,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_trn_flag,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_allow,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.frozen_dt,";
                        // ROWID is returned as text under the name rowid.
                        lcSqlcmd = lcSqlcmd + " rowidtochar(Courier_m.rowid) as rowid";
                        lcSqlcmd = lcSqlcmd + " from courier_m";
                        lcSqlcmd = lcSqlcmd + " where courier_m.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + Velmera.gnFinancialyear + "' ";
                        break;
                    case 2:
                        // Case 2 repeats case 1, so both selections return the same rows and
                        // columns.
                        lcSqlcmd = "select courier_m.firmcode as firmcode, ";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_code as cour_code,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_name as cou_name,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.firmcode||Courier_m.cour_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.trn_events as trn_events,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.calculate as calculate,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.ext_pslip as ext_pslip,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.doc_value as doc_value,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_org as cour_org,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_type as cour_type,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.product as product,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.member as member,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_deals as cour_deals,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_pay as cour_pay,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_cash as cour_cash,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_recon as cour_recon,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_attd as cour_attd,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.cour_line as cour_line,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.jrname,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.other,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.sr_name,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_settings,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_levied_on,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_calculation,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_debit,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_credit,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_trn_flag,";
                        lcSqlcmd = lcSqlcmd + " 0 as courechg_allow,";
                        lcSqlcmd = lcSqlcmd + " Courier_m.frozen_dt,";
                        lcSqlcmd = lcSqlcmd + " rowidtochar(Courier_m.rowid) as rowid";
                        lcSqlcmd = lcSqlcmd + " from courier_m";
                        lcSqlcmd = lcSqlcmd + " where courier_m.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + Velmera.gnFinancialyear + "' ";
                        break;
                }

                Velmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, Velmera.gcConn);
                Velmera.moDataadapter.Fill(dtCourier);

                Velmera.gcErrormessage = "No of Records fetched = " + dtCourier.Rows.Count;
                return dtCourier;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                Velmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();

                }

                Velmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }


        }

        /// <summary>
        /// Returns team-leader entries of type 'TL' from pro_cli_m or client1, in a table named
        /// teamleadermaster. tnAngleselection chooses the source and whether firm, year and
        /// frozen-date conditions apply.
        /// </summary>
        public DataTable getTeamleadermaster(Int32 tnAngleselection, Int32 tnDatasessionid, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex Velmera)
        {
            //       This function is used to get Sales Team Leader


            DataTable dtTeamleadermaster = new DataTable();


            // The name is set before Fill, so the returned table carries it, even when it is later
            // added to a DataSet.
            dtTeamleadermaster.TableName = "teamleadermaster";

            String lcSqlcmd = String.Empty;

            try
            {


                if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            Velmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    switch (1)
                    {
                        case 1:
                            if (Environment.Is64BitProcess == false)
                            {
                                Velmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (Velmera.gcConn.State == ConnectionState.Open)
                                {
                                    Velmera.gcConn.Close();

                                }
                                return null;

                            }
                            break;
                    }

                }



                // The raw value is matched, so negative selections build no query.
                switch (tnAngleselection)
                {
                    case 1:
                        // Case 1 reads pro_cli_m group 'TL' without any frozen-date condition.
                        lcSqlcmd = " select pro_cli_m.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.pro_cli as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.sh_name as sh_name,";
                        // filler1 joins firm and code as text.
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.firmcode||pro_cli_m.pro_cli as filler1,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.rmaddname as rmaddname,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " pro_cli_m.mandatorysebifetchd as mandatorysebifetch";
                        lcSqlcmd = lcSqlcmd + " from pro_cli_m";
                        lcSqlcmd = lcSqlcmd + " where pro_cli_m.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and grp_cd='TL' ";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + Velmera.gnFinancialyear + "' ";
                        break;
                    case 2:
                        // Case 2 reads client1 type 'TL' and keeps rows with the fixed-literal
                        // frozen date or a frozen date later than now.
                        lcSqlcmd = "select client1.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client1.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " client1.firmcode||client1.cl_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client1.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client1.rmaddname as rmaddname,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client1.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client1.mandatorysebifetchd as mandatorysebifetch";
                        lcSqlcmd = lcSqlcmd + " from client1";
                        lcSqlcmd = lcSqlcmd + " where client1.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and cl_type = 'TL'";
                        lcSqlcmd = lcSqlcmd + " and  ((frozen_dt <> to_date('2010-01-01','yyyy-mm-dd')  and  frozen_dt > sysdate ) or (frozen_dt = to_date('2010-01-01','yyyy-mm-dd')))";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + Velmera.gnFinancialyear + "' ";
                        break;
                    case 3:
                        // Case 3 matches case 2 apart from leading whitespace.
                        lcSqlcmd = "  select client1.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client1.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " client1.firmcode||client1.cl_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client1.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client1.rmaddname as rmaddname,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client1.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client1.mandatorysebifetchd as mandatorysebifetch";
                        lcSqlcmd = lcSqlcmd + " from client1";
                        lcSqlcmd = lcSqlcmd + " where client1.firmcode=" + Velmera.gcFirmnumber + "";
                        lcSqlcmd = lcSqlcmd + " and cl_type = 'TL'";
                        lcSqlcmd = lcSqlcmd + " and  ((frozen_dt <> to_date('2010-01-01','yyyy-mm-dd')  and  frozen_dt > sysdate ) or (frozen_dt = to_date('2010-01-01','yyyy-mm-dd')))";
                        lcSqlcmd = lcSqlcmd + " and finyear = '" + Velmera.gnFinancialyear + "' ";
                        break;
                    case 4:
                        // Case 4 drops the firm and year conditions and orders the rows by firm,
                        // then by code.
                        lcSqlcmd = lcSqlcmd + " select client1.firmcode as firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code as pro_cli,";
                        lcSqlcmd = lcSqlcmd + " client1.long_name as sh_name,";
                        lcSqlcmd = lcSqlcmd + " client1.firmcode||client1.cl_code as filler1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr1 as addr1,";
                        lcSqlcmd = lcSqlcmd + " client1.addr2 as addr2,";
                        lcSqlcmd = lcSqlcmd + " client1.addr3 as addr3,";
                        lcSqlcmd = lcSqlcmd + " client1.rmaddname as rmaddname,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_type as cl_type,";
                        lcSqlcmd = lcSqlcmd + " client1.base_cat as base_cat,";
                        lcSqlcmd = lcSqlcmd + " client1.mandatorysebifetchd as mandatorysebifetch";
                        lcSqlcmd = lcSqlcmd + " from client1";
                        lcSqlcmd = lcSqlcmd + " where cl_type = 'TL'";
                        lcSqlcmd = lcSqlcmd + " and  ((frozen_dt <> to_date('2010-01-01','yyyy-mm-dd')  and  frozen_dt > sysdate ) or (frozen_dt = to_date('2010-01-01','yyyy-mm-dd')))";
                        lcSqlcmd = lcSqlcmd + " order by  client1.firmcode,";
                        lcSqlcmd = lcSqlcmd + " client1.cl_code";
                        break;

                }

                Velmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, Velmera.gcConn);
                Velmera.moDataadapter.Fill(dtTeamleadermaster);

                Velmera.gcErrormessage = "No of Records fetched = " + dtTeamleadermaster.Rows.Count;
                return dtTeamleadermaster;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    if (Regex.Match(ex.StackTrace, ".cs:").Index > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                Velmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (Velmera.gcConn.State == ConnectionState.Open)
                {
                    Velmera.gcConn.Close();

                }

                Velmera.WriteToErrorLog("ld_classlibrary/getinstrument", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber, Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }

        /// <summary>
        /// Returns one row per underlying symbol for the given expiry, with summed holdings, summed
        /// position limits and their percentage. tcExchfilter can narrow the exchanges, and gcConn
        /// is closed before the table is returned.
        /// </summary>
        public DataTable getderivunderlyingposlimit(Velmera.branomex loVelmera, string tcExchfilter, DateTime tdExpirydate)
        {

            String lcSqlcmd = String.Empty;

            DataTable dtDerisymposlimit = new DataTable();

            // Stays empty, adding no exchange condition, when tcExchfilter is blank.
            string lcExchfilter = string.Empty;
            try
            {


                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    switch (1)
                    {
                        case 1:
                            loVelmera.gcErrormessage = "Connection to the Database could not be established - ERROR:99";
                            return null;
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {

                    if (Environment.Is64BitProcess == false)
                    {
                        switch (1)
                        {
                            case 1:
                                loVelmera.gcErrormessage = "Running the Application in Admin Mode - Error Code 205";
                                if (loVelmera.gcConn.State == ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();

                                }
                                return null;
                        }
                    }

                }
                // A null tcExchfilter makes Trim throw, which the catch turns into a null result.
                if (tcExchfilter.Trim() != String.Empty)
                {
                    // Every "(" is removed from the caller text before it is wrapped. For example,
                    // "'X','Y'" becomes "and exchange in ( 'X','Y' ) ".
                    lcExchfilter = "and exchange in ( " + tcExchfilter.Replace("(", "") + " ) ";
                }


                // Symbols are trimmed and followed by two spaces in the output.
                lcSqlcmd = " select trim(symbol) || '  ' as symbol,";
                lcSqlcmd = lcSqlcmd + " max(round((pan.tot_mtm/area.tot_mtm)*100)) as compinnetper,";
                lcSqlcmd = lcSqlcmd + " SUM(totalholding) as totalholding,";
                lcSqlcmd = lcSqlcmd + " SUM(pos_limit) as pos_limit,";
                // per rounds the ratio of summed limits to summed holdings as a percentage. For
                // example, 250 over 1000 gives 25, followed by two spaces.
                lcSqlcmd = lcSqlcmd + " round(SUM(pos_limit)/SUM(totalholding)*100) || '  ' as per";
                lcSqlcmd = lcSqlcmd + " from (select id_m.underly as symbol,";
                lcSqlcmd = lcSqlcmd + " id_m.ex_dt as ex_dt ";
                lcSqlcmd = lcSqlcmd + " from id_m";
                lcSqlcmd = lcSqlcmd + " where  firmcode=" + loVelmera.gcFirmnumber;
                lcSqlcmd = lcSqlcmd + " and id_m.stl_rflg = 'T' and id_m.remiser = 'T' and id_m.exchange not in ('ACN') and id_m.MEMBERCODE not in ('T') and id_m.LED_CLTYP ='CL' ";
                lcSqlcmd = lcSqlcmd + " and id_m.leg=1 and id_m.TRANS_CAT in ('D','F','M') and id_m.MOVEMENT IN ( '+','-')";
                // Invariant culture keeps the month abbreviation in English whatever the thread
                // culture is, matching the text pattern dd-MMM-yyyy.
                lcSqlcmd = lcSqlcmd + "  and id_m.ex_dt = to_date('" + tdExpirydate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "')";
                lcSqlcmd = lcSqlcmd + "  and id_m.ex_dt >= sysdate)";
                lcSqlcmd = lcSqlcmd + "group by id_m.underly,id_m.ex_dt)";
                lcSqlcmd = lcSqlcmd + " left Join (select id_m.underly ,";
                lcSqlcmd = lcSqlcmd + " id_m.ex_dt,";
                // pos_limit is tot_mtm plus payin minus payout, rounded to two decimals.
                lcSqlcmd = lcSqlcmd + " round(id_m.tot_mtm + id_m.payin_amt - id_m.payout_amt,2) as pos_limit ";
                lcSqlcmd = lcSqlcmd + " from dpd_isin,id_m";
                lcSqlcmd = lcSqlcmd + " where dpd_isin.firmcode=id_m.firmcode";
                lcSqlcmd = lcSqlcmd + " and dpd_isin.id_sqno=id_m.id_sqno";
                lcSqlcmd = lcSqlcmd + " and id_m.stl_rflg ='T'";
                lcSqlcmd = lcSqlcmd + " and id_m.MEMBERCODE not in ('T')";
                lcSqlcmd = lcSqlcmd + " and id_m.TRANS_CAT in ('D','F','M')";
                lcSqlcmd = lcSqlcmd + " and id_m.LED_CLTYP ='CL'";
                lcSqlcmd = lcSqlcmd + " and id_m.leg=1";
                lcSqlcmd = lcSqlcmd + " and id_m.remiser = 'T'";
                lcSqlcmd = lcSqlcmd + " and id_m.exchange not in ('ACN')";
                // The exchange filter is added only inside the pan subquery.
                lcSqlcmd = lcSqlcmd + " and id_m.MOVEMENT IN ( '+','-') and id_m.ex_dt > sysdate " + lcExchfilter;
                // Rows with one fixed expiry literal are excluded from pan.
                lcSqlcmd = lcSqlcmd + " and id_m.ex_dt <> to_date('01-JAN-2020'))pan On area.symbol=pan.underly and area.ex_dt=pan.ex_dt and pan.tot_mtm=compinnetper";
                lcSqlcmd = lcSqlcmd + " group by ";
                lcSqlcmd = lcSqlcmd + " symbol";
                lcSqlcmd = lcSqlcmd + " order by";
                lcSqlcmd = lcSqlcmd + " max(round((pan.tot_mtm/area.tot_mtm)*100)) desc,";
                lcSqlcmd = lcSqlcmd + " symbol ";

                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(dtDerisymposlimit);

                // Closing on success means the caller must reopen gcConn before using it again.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                loVelmera.gcErrormessage = "No of Records fetched = " + dtDerisymposlimit.Rows.Count;
                return dtDerisymposlimit;
            }
            catch (Exception ex)
            {
                Int32 lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @".cs:"))
                {
                    // Conversion.Val of the index is the index itself, so the test is Index > 0.
                    if (Conversion.Val(Regex.Match(ex.StackTrace, ".cs:").Index) > 0)
                    {
                        Int32 lnLineposition = (ex.StackTrace.IndexOf("idm.cs:", 0) + 6);

                        Int32.TryParse(ex.StackTrace.Substring(lnLineposition), out lnLinenumber);
                    }

                }

                loVelmera.gcErrormessage = "Error " + ex.Message + Environment.NewLine + "Method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " line number " + lnLinenumber;

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();

                }

                // The log label is the current method name, taken through reflection.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlcmd);

                return null;
            }

        }
    }
}
