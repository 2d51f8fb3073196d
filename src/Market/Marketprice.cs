/*
 * Reads closing prices from TMARKETRATES into a DataTable, either every row in a settlement-date
 * range or, per ISIN, the row at its latest settlement date. The caller's branomex object supplies
 * the connection and receives the status text in gcErrormessage and the adapter in moDataadapter.
 * The connection must already be open. It is closed after a successful fill and on the failure
 * paths that find it open, so each call needs a freshly opened connection. Rows are limited either
 * to the session firm, bound as a parameter, or to firms outside the list from Getfirmlist, which
 * is spliced into the SQL text.
 */
using Velmera;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;


namespace Market
{
    public class Marketprice
    {
        public Marketprice()
        {

        }
        /// <summary>
        /// tnLatestprice 0 selects the range query, and any other value selects the latest-price
        /// query, which ignores both dates. tnIgnorefirm 1 excludes the firm list, and any other
        /// value restricts rows to gcFirmnumber. Returns null on failure, with the reason in
        /// gcErrormessage.
        /// </summary>
        public DataTable getmarketclprice(Velmera.branomex loVelmera, DateTime tdStartdate, DateTime tdEnddate, string tcFirmFilter, int tnEntirescrip, string tcScipcode, int tnLatestprice, int tnIgnorefirm)
        {
            string lcSqlcommand = string.Empty;
            string lcFirmlist = string.Empty;
            DataTable loTable = new DataTable();
            List<OracleParameter> loParameters = new List<OracleParameter>();
            try
            {

                #region Check Open Connection

                // A closed connection returns null at once, with nothing to close.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.getMessage(1);
                    return null;
                }

                // On a 64-bit OS a 32-bit process is rejected, and the connection is closed before
                // returning.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = loVelmera.getMessage(205);
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                #endregion
                // The list is fetched only in exclude mode. It goes straight into a NOT IN (...)
                // clause after its single quotes are doubled.
                if (tnIgnorefirm == 1)
                {
                    Getfirm.Getfirm lofirm = new Getfirm.Getfirm();
                    lcFirmlist = lofirm.Getfirmlist(loVelmera);

                }
                if (tnLatestprice.Equals(0))
                {
                    lcSqlcommand += " SELECT ISIN_CODE,SETTLEMENTDATE,CLOSEPRICE ";
                    lcSqlcommand += " FROM TMARKETRATES ";
                    lcSqlcommand += " WHERE ";
                    // Invariant culture keeps the month abbreviation in English, such as Mar, so
                    // TO_DATE with DD/MON/YYYY parses it under any thread culture. Both bounds are
                    // inclusive and carry no time of day.
                    lcSqlcommand = lcSqlcommand + " SETTLEMENTDATE >= TO_DATE('" + tdStartdate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD/MON/YYYY') ";
                    lcSqlcommand = lcSqlcommand + " AND SETTLEMENTDATE <= TO_DATE('" + tdEnddate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','DD/MON/YYYY') ";
                    // These two conditions apply only to the range query. The latest-price branch
                    // does not filter on them.
                    lcSqlcommand += " AND MSETOFFLAG = 0 ";
                    lcSqlcommand += " AND SETTLEMENTTYPE = '002' ";

                    // A null, empty or whitespace scrip code leaves out the ISIN condition, so
                    // every ISIN is returned.
                    if (!string.IsNullOrWhiteSpace(tcScipcode))
                    {
                        lcSqlcommand = lcSqlcommand + " AND ISIN_CODE = :ISIN_CODE ";
                        loParameters.Add(new OracleParameter("ISIN_CODE", tcScipcode));
                    }
                    if (tnIgnorefirm == 1)
                    {

                        lcSqlcommand = lcSqlcommand + " AND FIRM_NUMBER not in (" + lcFirmlist.Replace("'", "''") + ") ";

                    }
                    else
                    {
                        lcSqlcommand = lcSqlcommand + " AND FIRM_NUMBER = :FIRM_NUMBER ";
                        // A null firm number is bound as DBNull, and FIRM_NUMBER = NULL matches no
                        // rows in Oracle.
                        loParameters.Add(new OracleParameter("FIRM_NUMBER", (object)loVelmera.gcFirmnumber ?? DBNull.Value));
                    }
                  
                }
                else
                {
                    // The inner query finds MAX(settlementdate) per ISIN under the firm filter.
                    // The outer join matches only on ISIN and that date, so every TMARKETRATES row
                    // on that date is returned.
                    lcSqlcommand += " SELECT A.ISIN_CODE,A.CLOSEPRICE ";
                    lcSqlcommand += " FROM TMARKETRATES A,(";
                    lcSqlcommand += " SELECT ISIN_CODE,MAX(settlementdate) settlementdate ";
                    lcSqlcommand += " FROM TMARKETRATES ";
                    if (tnIgnorefirm == 1)
                    {
                        lcSqlcommand = lcSqlcommand + " WHERE FIRM_NUMBER not in (" + lcFirmlist.Replace("'", "''") + ") ";

                    }
                    else
                    {
                        lcSqlcommand = lcSqlcommand + " WHERE FIRM_NUMBER = :FIRM_NUMBER ";
                        loParameters.Add(new OracleParameter("FIRM_NUMBER", (object)loVelmera.gcFirmnumber ?? DBNull.Value));
                    }

                    // The ISIN condition starts with AND, so it must come after the WHERE added by
                    // the firm branch just above.
                    if (!string.IsNullOrWhiteSpace(tcScipcode))
                        {
                            lcSqlcommand = lcSqlcommand + " AND ISIN_CODE = :ISIN_CODE ";
                            loParameters.Add(new OracleParameter("ISIN_CODE", tcScipcode));
                        }
                    lcSqlcommand += " group by ISIN_CODE) B WHERE A.ISIN_CODE=B.ISIN_CODE AND A.SETTLEMENTDATE=B.SETTLEMENTDATE ";
                }


                // The adapter is stored on the shared object, replacing whatever adapter an
                // earlier call left there.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSqlcommand, loVelmera.gcConn);
                // Parameters are added in a different order in each branch, so name binding is
                // needed to match them to their placeholders.
                loVelmera.moDataadapter.SelectCommand.BindByName = true;
                foreach (OracleParameter loParameter in loParameters)
                {
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add(loParameter);
                }
                loVelmera.moDataadapter.Fill(loTable);
                // On success gcErrormessage holds the row count, not an error.
                loVelmera.gcErrormessage = "Total rows value : " + loTable.Rows.Count.ToString();

                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return loTable;

            }
            catch (Exception exc)
            {
                string lcLinenumber = string.Empty;
                // The line marker is read only when the stack trace ends in ':line <digits>'. It
                // takes everything after the first ':line ' occurrence.
                if (Regex.IsMatch(exc.StackTrace, @":line (\d+)$"))
                {
                    if (Regex.Match(exc.StackTrace, @":line (\d+)$").Index > 0)
                    {
                        lcLinenumber = exc.StackTrace.Substring(exc.StackTrace.IndexOf(@":line", 0) + 6);
                    }
                }


                loVelmera.gcErrormessage = "Message : " + exc.Message + Environment.NewLine + "Method Name : " + MethodBase.GetCurrentMethod().Name + "[" + lcLinenumber + "]";
                // The SQL text built so far is logged with the stack trace.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, exc.StackTrace, loVelmera.gcErrormessage, "", string.Empty, lcSqlcommand);
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }

    }
}
