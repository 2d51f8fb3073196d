/*
 * Runs the Oracle stored procedure pkg_fut_demat_processing.PR_TRANSLASTCALL inside a transaction
 * on the shared connection held by lobranomex, and reports the result through
 * lobranomex.gcErrormessage and the Boolean return value. The firm number and financial year come
 * from lobranomex; the other six procedure arguments come from the caller. On success the
 * transaction is committed and true is returned. On any exception the transaction is rolled back
 * if it was started, the shared connection is closed if open, the error is logged, and false is
 * returned.
 */
using System.IO;
using System;
using System.Data;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using System.Reflection;

namespace tranpluspos
{
    public partial class tranposplus
    {
        /// <summary>
        /// Returns true only after the procedure ran and the commit succeeded; every failure path
        /// returns false.
        /// </summary>
        public Boolean CopyTradeFiletoServer(string tcSymbol, Velmera.branomex lobranomex, string tcExchangecode, string tcBooktypecode, Int32 tnVallan, DateTime tdTransactiondate, double tnAdjustFactor)
        {
            OracleTransaction loOratransaction = null;
            OracleCommand loOracommand;
            OracleParameter loFirmnumber, loFinancialyear, loSegmentcode, loBooktypecode, loVallan, loSymbol, loTransactiondate, loAdjustFactor;

            string lcSPName = "pkg_fut_demat_processing.PR_TRANSLASTCALL";

            try
            {
                loOracommand = new OracleCommand();
                loOracommand.CommandText = lcSPName;
                loOracommand.CommandType = CommandType.StoredProcedure;
                loOracommand.Connection = lobranomex.gcConn;
                // BeginTransaction needs gcConn to be open already, so the caller must open it
                // before calling.
                loOratransaction = lobranomex.gcConn.BeginTransaction();
                loOracommand.Transaction = loOratransaction;
                ///parameters -- firmnumber
                loFirmnumber = new OracleParameter("tcFirmnumber", OracleDbType.Char, 10);
                loFirmnumber.Value = lobranomex.gcFirmnumber;
                // OracleCommand binds parameters by position unless BindByName is set, so the
                // order of these Add calls must match the procedure's argument list.
                loOracommand.Parameters.Add(loFirmnumber);

                loFinancialyear = new OracleParameter("tcFinancialyear", OracleDbType.Char, 9);
                loFinancialyear.Value = lobranomex.gcFinancialyear;
                loOracommand.Parameters.Add(loFinancialyear);

                loSegmentcode = new OracleParameter("tcSegmentcode", OracleDbType.Char, 4);
                loSegmentcode.Value = tcExchangecode;
                loOracommand.Parameters.Add(loSegmentcode);

                loBooktypecode = new OracleParameter("tcBooktypecode", OracleDbType.Char, 2);
                loBooktypecode.Value = tcBooktypecode;
                loOracommand.Parameters.Add(loBooktypecode);

                loVallan = new OracleParameter("tnVallan", OracleDbType.Int32, 4);
                loVallan.Value = tnVallan;
                loOracommand.Parameters.Add(loVallan);

                loSymbol = new OracleParameter("tcSymbol", OracleDbType.Char, 10);
                loSymbol.Value = tcSymbol;
                loOracommand.Parameters.Add(loSymbol);

                loTransactiondate = new OracleParameter("tdTransactiondate", OracleDbType.Date, 15);
                // Formats the date as a string of day, three-letter English month abbreviation and
                // four-digit year, with fixed culture so that month names don't depend on the
                // machine's locale.
                loTransactiondate.Value = tdTransactiondate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                loOracommand.Parameters.Add(loTransactiondate);

                loAdjustFactor = new OracleParameter("tnAdjustFactor", OracleDbType.Double);
                loAdjustFactor.Value = tnAdjustFactor;
                loOracommand.Parameters.Add(loAdjustFactor);

                loOracommand.ExecuteNonQuery();
                // Committing here makes the procedure's changes permanent only after
                // ExecuteNonQuery finished without throwing.
                loOratransaction.Commit();

                lobranomex.gcErrormessage = "File Copied successfully.";
                return true;
            }
            catch (OracleException R)
            {
                string lcErrmsg = "Oracle Error While Executing  " + R.ErrorCode + " -- " + R.Message;
                // The transaction is null when the exception came before or from BeginTransaction,
                // so there is nothing to roll back.
                if (loOratransaction != null)
                {
                    loOratransaction.Rollback();
                }
                // Closing the shared connection here means later calls on lobranomex need it
                // reopened.
                if (lobranomex.gcConn.State == ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }

                OracleErrortrap.oraerror.Oraclegenericerror(R.Message, lobranomex);
                lobranomex.WriteToErrorLog("Oracle Error ", R.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcErrmsg);
                return false;
            }
            catch (Exception ex)
            {
                string lcLinenumber = string.Empty;
                if (Regex.IsMatch(ex.StackTrace, @"([⁄:] line [0-9]+)$"))
                {
                    if (Regex.Match(ex.StackTrace, @"([⁄:] line [0-9]+)$").Index > 0)
                    { lcLinenumber = ex.StackTrace.Substring(ex.StackTrace.IndexOf(" line", 0) + 6); }
                }
                // Combines the exception text with this method's name and the extracted line
                // number, which stays empty when no match was found.
                lobranomex.gcErrormessage = "Error in TRANSPLUSPOS / " + ex.Message + Environment.NewLine +
                                                   "C - "
                                                   + MethodBase.GetCurrentMethod().Name
                                                   + ":" + lcLinenumber;

                if (loOratransaction != null)
                {
                    loOratransaction.Rollback();
                }
                if (lobranomex.gcConn.State == ConnectionState.Open)
                {
                    lobranomex.gcConn.Close();
                }
                lobranomex.WriteToErrorLog("Oracle Error ", ex.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, string.Empty); return false;
            }
        }
    }
}
