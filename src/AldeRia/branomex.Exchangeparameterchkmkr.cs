/*
 * Reads rows of a table of check and order figures from Oracle into a DataTable for one firm and
 * financial year, through a connection, adapter and status message held on the passed-in
 * Velmera.branomex object. CreateChkmkrAdapter binds the shared parameters;
 * getExchangeparameterchkmkr picks a query by the absolute value of the angle selection, fills the
 * table and reports through gcErrormessage. The caller must open gcConn before each call, because
 * every exit that finds it open closes it. The exit that finds it not open returns at once.
 * Failures come back as null plus a message in gcErrormessage and an error-log entry that includes
 * the SQL in use.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;

namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Builds a data adapter whose select command runs tcSql on loVelmera's connection. The
        /// firm number and financial year are always bound from loVelmera. The exchange code is
        /// bound only when tcExchangecode is not null, so a query without an :exchangecode
        /// placeholder should pass null.
        /// </summary>
        private static OracleDataAdapter CreateChkmkrAdapter(string tcSql, Velmera.branomex loVelmera, string tcExchangecode)
        {
            OracleCommand loCmd = new OracleCommand(tcSql, loVelmera.gcConn);
            // Binding by name is required here. The table-count query uses its placeholders in the
            // order firmnumber, exchangecode, financialyear, while the parameters are added as
            // firmnumber, financialyear, exchangecode. Positional binding would therefore swap the
            // year and exchange values.
            loCmd.BindByName = true;
            loCmd.Parameters.Add("firmnumber", loVelmera.gcFirmnumber);
            loCmd.Parameters.Add("financialyear", loVelmera.gcFinancialyear);
            if (tcExchangecode != null)
            {
                loCmd.Parameters.Add("exchangecode", tcExchangecode);
            }
            // The adapter owns the command, and the caller stores it in loVelmera.moDataadapter,
            // replacing any earlier adapter there.
            return new OracleDataAdapter(loCmd);
        }
        /// <summary>
        /// Returns the rows for the firm and year held on loVelmera, or null on failure. The
        /// absolute value of tnAngleselection picks the mode: 1 filters by exchange code and adds a
        /// placeholder row when nothing matches, and 2 takes every exchange code but treats no rows
        /// as an error. Any other value skips both queries and returns an empty table with no
        /// columns. tcOperation is used only in the placeholder row. gcErrormessage is overwritten
        /// on every path except the first early return.
        /// </summary>
        public DataTable getExchangeparameterchkmkr(int tnAngleselection, int tnDatasessionid, string tcMainstring, string tcSubstring, string tcBackend, string tcDbfalias, string tcExchangecode, string tcOperation, Velmera.branomex loVelmera)
        {
            // Declared outside the try so the catch block can write the last query built into the
            // error log. It stays empty if the failure came before any query was built.
            string vcSqlstring = string.Empty;
            DataTable loDt = default(DataTable);
            try
            {
                // The connection is not opened here, so a closed or broken connection ends the
                // call with null and a message. This is the one exit that leaves the connection as
                // it was found.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Db connection is not open.";
                    return null;
                }

                // A 32-bit process on a 64-bit system is refused. The connection is closed before
                // returning null, like the other failure exits.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "Please provide 64 bit operating system to proceed";

                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // A null exchange code becomes an empty string, so modes 1 and 2 both bind or
                // store a non-null value.
                string vcExchangecode = tcExchangecode ?? string.Empty;
                loDt = new DataTable();
                // Negative selections act like positive ones, so -1 runs the same code as 1.
                // Math.Abs(int.MinValue) throws OverflowException, which lands in the catch and
                // returns null.
                Int32 vnAngle = Math.Abs(tnAngleselection);

                switch (vnAngle)
                {
                    case 1:
                        DataTable loDttemp;
                        loDttemp = new DataTable();
                        vcSqlstring = string.Empty;
                        // Counts Oracle's catalogue entries for a table owned by EDS whose name is
                        // built from the firm number and exchange code. For example, firm 12 and
                        // code A give L12_ECHKMKRA.
                        vcSqlstring = "select count(*) as count from all_tables where owner ='EDS'";
                        vcSqlstring = vcSqlstring + " and table_name ='L' || :firmnumber || '_ECHKMKR' || :exchangecode";
                        // Characters 1–4 and 6–7 of the text form of LAST_ANALYZED are joined and
                        // must equal the financial-year parameter. The match therefore depends on
                        // how the session renders that date as text.
                        vcSqlstring = vcSqlstring + " AND SUBSTR(LAST_ANALYZED,1,4)||SUBSTR(LAST_ANALYZED,6,2) = :financialyear";
                        loVelmera.moDataadapter = CreateChkmkrAdapter(vcSqlstring, loVelmera, vcExchangecode);
                        // count(*) always returns exactly one row, so Rows[0] below always exists.
                        loVelmera.moDataadapter.Fill(loDttemp);

                        // The branch chosen by the count only changes how the next query text is
                        // laid out. Either way it selects the same columns from ADMN$ECHKMKR,
                        // filtered by firm, year and exchange code.
                        if (Convert.ToInt32(loDttemp.Rows[0]["count"])!= 0)
                        {
                            vcSqlstring = string.Empty;

                            vcSqlstring = vcSqlstring + "select" + System.Environment.NewLine;

                            vcSqlstring = vcSqlstring + "cheq_num," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cheq_refn," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cond_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cpar_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ntrx_ordt," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cplace_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cclient_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ntrx_orderqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_rate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_proceeds," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseownqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseclientqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseproqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseownqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseclientqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseproqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ntrx_mktrate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseavgrate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseavgrate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "mmisc_rmks," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cslip_no," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ccheque_no," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdraw_at," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdd_no," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nword_balqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdpid," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdpname," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nreceipt_qty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdelivery_ind," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cbank," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "dclearing_dt," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "dtyp_date," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "dmod_date," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_surqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_surrat," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ctrx_surind," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ccpm_id," + System.Environment.NewLine;
                            // The last select line carries the session, exchange, operation and
                            // source columns. The placeholder row below fills these by name.
                            vcSqlstring = vcSqlstring + "cgrp_id,cclg_clg_id,datasessionid,cexchange_cd,coperation,mainstring,substring,year,backend,dbfalias ";
                            vcSqlstring = vcSqlstring + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "FROM ADMN$ECHKMKR ";
                            vcSqlstring = vcSqlstring + System.Environment.NewLine;
                            // cclg_clg_id is compared with the firm number, and year with the
                            // financial-year parameter.
                            vcSqlstring = vcSqlstring + "WHERE cclg_clg_id = :firmnumber ";
                            vcSqlstring = vcSqlstring + "AND year = :financialyear AND cexchange_cd = :exchangecode ";
                        }
                        else
                        {

                            // The else branch gives the same select list and filters as the branch
                            // above, so results do not depend on the count.
                            vcSqlstring = string.Empty;
                            vcSqlstring = vcSqlstring + "select" + System.Environment.NewLine;

                            vcSqlstring = vcSqlstring + "cheq_num," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cheq_refn," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cond_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cpar_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ntrx_ordt," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cplace_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cclient_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ntrx_orderqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_rate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_proceeds," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseownqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseclientqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseproqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseownqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseclientqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseproqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ntrx_mktrate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_nseavgrate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_bseavgrate," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "mmisc_rmks," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cslip_no," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ccheque_no," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdraw_at," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdd_no," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nword_balqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdpid," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdpname," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nreceipt_qty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cdelivery_ind," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cbank," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "dclearing_dt," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "dtyp_date," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "dmod_date," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_surqty," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "nchk_surrat," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ctrx_surind," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "ccpm_id," + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "cgrp_id,cclg_clg_id,datasessionid,cexchange_cd,coperation,mainstring,substring,year,backend,dbfalias ";
                            vcSqlstring = vcSqlstring + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "FROM ADMN$ECHKMKR ";
                            vcSqlstring = vcSqlstring + System.Environment.NewLine;
                            vcSqlstring = vcSqlstring + "WHERE cclg_clg_id = :firmnumber ";
                            vcSqlstring = vcSqlstring + "AND year = :financialyear ";
                            vcSqlstring = vcSqlstring + "AND cexchange_cd = :exchangecode ";
                        }

                        // Builds a fresh adapter for the data query with the exchange code bound,
                        // replacing the one used for the count.
                        loVelmera.moDataadapter = CreateChkmkrAdapter(vcSqlstring, loVelmera, vcExchangecode);
                        // Fill adds the result's columns to loDt even when no rows come back, so
                        // the named columns used below exist in either case.
                        loVelmera.moDataadapter.Fill(loDt);
                        // In mode 1 an empty result is not an error: one placeholder row is added,
                        // so the caller receives a single row.
                        if (loDt.Rows.Count == 0)
                        {
                            // NewRow takes the table's schema but is not part of the table until
                            // Rows.Add below.
                            DataRow loDr = loDt.NewRow();
                            // String values such as "0" are converted to each column's type on
                            // assignment. A value that cannot be converted throws, and the catch
                            // returns null.
                            loDr["datasessionid"] = "0";
                            // The stored exchange code is the normalised one, so a null input
                            // becomes an empty string here.
                            loDr["cexchange_cd"] = vcExchangecode;
                            loDr["coperation"] = tcOperation;
                            loDr["mainstring"] = "";
                            loDr["substring"] = "";
                            // The placeholder row keeps the real financial year and operation. Its
                            // cclg_clg_id is "0", not the firm number.
                            loDr["year"] = loVelmera.gcFinancialyear;
                            // backend and dbfalias are set to the fixed text ORACLE in the
                            // placeholder row, not taken from tcBackend or tcDbfalias.
                            loDr["backend"] = "ORACLE";
                            loDr["dbfalias"] = "ORACLE";
                            loDr["cheq_num"] = "0";
                            loDr["cheq_refn"] = "0";
                            loDr["cond_id"] = "0";
                            loDr["cpar_id"] = "0";
                            loDr["ntrx_ordt"] = 0;
                            loDr["cplace_id"] = 0;
                            loDr["cclient_id"] = 0;
                            loDr["ntrx_orderqty"] = 0;
                            loDr["nchk_rate"] = "0";
                            loDr["nchk_proceeds"] = "0";
                            loDr["nchk_nseownqty"] = "0";
                            loDr["nchk_nseclientqty"] = "0";
                            loDr["nchk_nseproqty"] = "0";
                            loDr["nchk_bseownqty"] = "0";
                            loDr["nchk_bseclientqty"] = "0";
                            loDr["nchk_bseproqty"] = "0";
                            loDr["ntrx_mktrate"] = "0";
                            loDr["nchk_nseavgrate"] = "0";
                            loDr["nchk_bseavgrate"] = "0";
                            loDr["mmisc_rmks"] = "";
                            loDr["cslip_no"] = "0";
                            loDr["ccheque_no"] = "";
                            loDr["cdraw_at"] = "";
                            loDr["cdd_no"] = "0";
                            loDr["nword_balqty"] = "0";
                            loDr["cdpid"] = "0";
                            loDr["cdpname"] = "";
                            loDr["nreceipt_qty"] = "0";
                            loDr["cdelivery_ind"] = "";
                            loDr["cbank"] = "";
                            loDr["dclearing_dt"] = "0";
                            loDr["dtyp_date"] = "0";
                            loDr["dmod_date"] = "0";
                            loDr["nchk_surqty"] = "0";
                            loDr["nchk_surrat"] = "0";
                            loDr["ctrx_surind"] = "";
                            loDr["ccpm_id"] = "0";
                            loDr["cgrp_id"] = "0";
                            loDr["cclg_clg_id"] = "0";

                            // Only after this Add does the placeholder count in Rows.Count, so the
                            // status message below reports 1.
                            loDt.Rows.Add(loDr);
                        }
                        break;

                    // Mode 2 reads the same columns for the firm and year across every exchange
                    // code.
                    case 2:
                        vcSqlstring = string.Empty;
                        vcSqlstring = vcSqlstring + "select" + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cheq_num," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cheq_refn," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cond_id," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cpar_id," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "ntrx_ordt," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cplace_id," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cclient_id," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "ntrx_orderqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_rate," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_proceeds," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_nseownqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_nseclientqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_nseproqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_bseownqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_bseclientqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_bseproqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "ntrx_mktrate," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_nseavgrate," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_bseavgrate," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "mmisc_rmks," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cslip_no," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "ccheque_no," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cdraw_at," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cdd_no," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nword_balqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cdpid," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cdpname," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nreceipt_qty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cdelivery_ind," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cbank," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "dclearing_dt," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "dtyp_date," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "dmod_date," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_surqty," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "nchk_surrat," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "ctrx_surind," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "ccpm_id," + System.Environment.NewLine;
                        vcSqlstring = vcSqlstring + "cgrp_id,cclg_clg_id,datasessionid,cexchange_cd,coperation,mainstring,substring,year,backend,dbfalias ";
                        vcSqlstring = vcSqlstring + System.Environment.NewLine;

                        vcSqlstring = vcSqlstring + "FROM ADMN$ECHKMKR ";
                        vcSqlstring = vcSqlstring + System.Environment.NewLine;

                        // This query has no :exchangecode placeholder, so null is passed below and
                        // no exchange-code parameter is bound.
                        vcSqlstring = vcSqlstring + "WHERE cclg_clg_id = :firmnumber ";
                        vcSqlstring = vcSqlstring + "AND year = :financialyear ";

                        loVelmera.moDataadapter = CreateChkmkrAdapter(vcSqlstring, loVelmera, null);
                        loVelmera.moDataadapter.Fill(loDt);
                        // Unlike mode 1, an empty result here is a failure: the message is set,
                        // the connection is closed and null is returned instead of an empty table.
                        if (loDt.Rows.Count == 0)
                        {
                            loVelmera.gcErrormessage = "No Data Found!";
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                        break;
                }
                // gcErrormessage also carries status on success, so callers that only check it for
                // text will see this row-count message. For example, mode 1 with no matching data
                // reports 1.
                loVelmera.gcErrormessage = "Total Rows In DataTable: " + loDt.Rows.Count.ToString();
                // The connection is closed even on success, so the caller must reopen it before
                // the next call.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The returned table is detached from the adapter, which stays in
                // loVelmera.moDataadapter until the next call replaces it.
                return loDt;
            }
            catch (Exception oex)
            {
                // Defaults to 0 when the stack trace carries no line numbers.
                int vnLineNo = 0;
                // Checks for ":line " followed by a digit, which appears when line information is
                // present in the trace. A match at index 0 is not used.
                if (Regex.IsMatch(oex.StackTrace, @":line \d"))
                {
                    if (Regex.Match(oex.StackTrace, @":line \d").Index > 0)
                    {
                        vnLineNo = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(oex.StackTrace.Substring(oex.StackTrace.IndexOf(":line ", 0) + 6)));
                    }
                }
                // The message joins the exception text, the current method's name and the line
                // found. "Program Name" and ":line" are joined with no spaces between them.
                loVelmera.gcErrormessage = "Program Error " + oex.Message + Environment.NewLine + "Program Name" + System.Reflection.MethodBase.GetCurrentMethod().Name + ":line" + vnLineNo;
                // Logs the method name, full stack trace, message, firm number and the SQL text
                // held when the failure happened. That SQL is the count query if the count step
                // failed, otherwise the data query.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, oex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", vcSqlstring);

                // Closes the connection on failure as well, matching the success path, so after
                // this method the connection is never left open.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Every failure inside the try comes back as null. The reason is only in
                // gcErrormessage and the error log.
                return null;
            }
        }
    }
}
