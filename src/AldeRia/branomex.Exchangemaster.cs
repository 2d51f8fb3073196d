/*
 * Loads exchange lookup data into a DataSet of up to six tables through the Oracle connection held
 * on loVelmera. tnAngleselection chooses both the query text and how many tables are filled.
 * Selections 2 and 3 restrict rows to gcFirmnumber through a :firm_number bind, while other values
 * read across all firms. Only selection 3 adds four more tables after the exchange and sector
 * ones. Tables are added in a fixed order with no names, so callers read them by position. Each
 * query replaces loVelmera.moDataadapter, and gcConn is closed before returning on both success
 * and exception.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;

namespace AldeRia
{
    public partial class branomex
    {

        /// <summary>
        /// Returns null when gcConn is not open, when the process is 32-bit on a 64-bit OS, or when
        /// any query throws. In this method the connection test runs before the platform test.
        /// </summary>
        public DataSet getExchangemaster(int tnDatasessionid, int tnAngleselection, global::Velmera.branomex loVelmera)
        {
            // Receives the filled tables in this order: exchange and sector, then for selection 3
            // only market entry, region, industry and country.
            DataSet loDsData = new DataSet();
            DataTable loDbExchange = new DataTable();
            DataTable loDbSector = new DataTable();
            DataTable loDbIndustry = new DataTable();
            DataTable loDbMarketEntry = new DataTable();
            DataTable loDbRegion = new DataTable();
            DataTable loDbCountry = new DataTable();
            string lcWhereCondition = String.Empty;
            string lcFilter;
            string lcQuery = String.Empty;
            // Filled only inside the catch with the text that follows "line " in the stack trace.
            string lcStackTrace = null;

            try
            {
                // The caller must open gcConn. The message comes from getErrorKeyValues(1), and
                // the connection is left as it is.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.gcErrormessage = loVelmera.getErrorKeyValues(1);
                    return null;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    // A 32-bit process on a 64-bit OS gets a fixed message, gcConn is closed, and
                    // no tables are returned.
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "Please set the Platform Target to x64";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                lcFilter = string.Empty;
                // Only selections 2 and 3 get the firm filter. The next test repeats the same
                // condition to choose the query text.
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcFilter = "AND exchange_master.firm_number = :firm_number";
                }
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcWhereCondition = "";
                    // Selections 2 and 3 read distinct exchange rows that have no removal date,
                    // with the firm filter appended after the removal test, ordered by
                    // description.
                    lcWhereCondition += " SELECT distinct exchange_master.exch_site,exchange_master.sector,exchange_master.description exch_desc,";
                    lcWhereCondition += "                      exchange_master.industry,exchange_master.market_entry";
                    lcWhereCondition += "                      FROM exchange_master ";
                    lcWhereCondition += "                      WHERE exchange_master.removal_date IS NULL  ";
                    lcQuery = lcWhereCondition + lcFilter + " ORDER BY exchange_master.description";
                }
                else
                {
                    // Other selections read without DISTINCT. lcFilter is still empty here, so no
                    // firm condition and no parameter are added.
                    lcQuery = " SELECT exchange_master.exch_site,exchange_master.sector,exchange_master.description exch_desc,";
                    lcQuery = lcQuery + "                      exchange_master.industry,exchange_master.market_entry" + "                      FROM exchange_master " + "                      WHERE exchange_master.removal_date IS NULL  " + lcFilter + "                      ORDER BY exchange_master.description";
                }
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                // A parameter is bound only when the filter text, and with it the single
                // :firm_number placeholder, is present.
                if (lcFilter.Length > 0)
                {
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firm_number", loVelmera.gcFirmnumber));
                }
                // Each table is filled and added before the next query replaces moDataadapter.
                loVelmera.moDataadapter.Fill(loDbExchange);
                loDsData.Tables.Add(loDbExchange);
                // Resets the filter for the sector query. For other selections lcFilter keeps the
                // empty value from before the first query.
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcFilter = " AND exchange_master.firm_number = :firm_number";
                }
                if (tnAngleselection == 2 || tnAngleselection == 3)
                {
                    lcQuery = string.Empty;
                    // For selections 2 and 3, sector names come from a join that keeps only sector
                    // rows without a removal date, linked to this firm's live exchanges. This
                    // query has no ORDER BY.
                    lcQuery = " SELECT DISTINCT exchange_master.sector,sector_tbl.description AS description FROM exchange_master ";
                    lcQuery = lcQuery + " 	INNER JOIN sector_tbl ON exchange_master.sector = sector_tbl.sector AND sector_tbl.removal_date IS NULL " + "                          WHERE exchange_master.removal_date IS NULL " + lcFilter;
                }
                else
                {
                    lcQuery = string.Empty;
                    // Other selections read every live sector straight from sector_tbl, ordered by
                    // description, with no firm condition.
                    lcQuery = " SELECT DISTINCT sector,sector_tbl.description AS description FROM sector_tbl WHERE sector_tbl.removal_date IS NULL ";
                    lcQuery = lcQuery + " ORDER BY description ";
                }
                loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                if (lcFilter.Length > 0)
                {
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firm_number", loVelmera.gcFirmnumber));
                }
                loVelmera.moDataadapter.Fill(loDbSector);
                loDsData.Tables.Add(loDbSector);
                // Selection 3 runs four more queries. Each builds its own adapter and binds
                // gcFirmnumber again, because every adapter gets a fresh SelectCommand.
                if (tnAngleselection == 3)
                {
                    lcFilter = "";
                    lcFilter = " AND exchange_master.firm_number = :firm_number";
                    lcWhereCondition = string.Empty;
                    // Market entry values are read distinct from the firm's live exchanges and
                    // ordered by market_entry.
                    lcWhereCondition += " SELECT distinct";
                    lcWhereCondition += "                      exchange_master.market_entry";
                    lcWhereCondition += "                      FROM exchange_master ";
                    lcWhereCondition += "                      WHERE exchange_master.removal_date IS NULL  ";
                    lcQuery = lcWhereCondition + lcFilter + " ORDER BY exchange_master.market_entry";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firm_number", loVelmera.gcFirmnumber));
                    loVelmera.moDataadapter.Fill(loDbMarketEntry);
                    loDsData.Tables.Add(loDbMarketEntry);
                    lcQuery = string.Empty;
                    lcFilter = " AND exchange_master.firm_number = :firm_number";
                    // The region table is filled with the same sector-join text as the sector
                    // table, so it holds sector and description columns.
                    lcQuery = " SELECT DISTINCT exchange_master.sector,sector_tbl.description AS description FROM exchange_master ";
                    lcQuery = lcQuery + " 	INNER JOIN sector_tbl ON exchange_master.sector = sector_tbl.sector AND sector_tbl.removal_date IS NULL " + "                          WHERE exchange_master.removal_date IS NULL " + lcFilter;
                    loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firm_number", loVelmera.gcFirmnumber));
                    loVelmera.moDataadapter.Fill(loDbRegion);
                    loDsData.Tables.Add(loDbRegion);
                    lcFilter = "";
                    lcFilter = " AND exchange_master.firm_number = :firm_number";
                    lcWhereCondition = string.Empty;
                    // Industry values are read distinct from the firm's live exchanges and ordered
                    // by industry.
                    lcWhereCondition += " SELECT distinct";
                    lcWhereCondition += "                      exchange_master.industry";
                    lcWhereCondition += "                      FROM exchange_master ";
                    lcWhereCondition += "                      WHERE exchange_master.removal_date IS NULL  ";
                    lcQuery = lcWhereCondition + lcFilter + " ORDER BY exchange_master.industry";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firm_number", loVelmera.gcFirmnumber));
                    loVelmera.moDataadapter.Fill(loDbIndustry);
                    loDsData.Tables.Add(loDbIndustry);
                    lcFilter = " AND exchange_master.firm_number = :firm_number";
                    lcQuery = string.Empty;
                    // The country table also runs the sector-join text, apart from whitespace, so
                    // it holds the same columns as the sector table.
                    lcQuery = " SELECT DISTINCT exchange_master.sector,sector_tbl.description AS description FROM exchange_master ";
                    lcQuery = lcQuery + " 	INNER JOIN sector_tbl ON exchange_master.sector = sector_tbl.sector AND sector_tbl.removal_date IS NULL " + "                     WHERE exchange_master.removal_date IS NULL  " + lcFilter;
                    loVelmera.moDataadapter = new OracleDataAdapter(lcQuery, loVelmera.gcConn);
                    loVelmera.moDataadapter.SelectCommand.Parameters.Add(new OracleParameter("firm_number", loVelmera.gcFirmnumber));
                    loVelmera.moDataadapter.Fill(loDbCountry);
                    loDsData.Tables.Add(loDbCountry);
                }
                // "OK" tells the caller the DataSet is complete.
                loVelmera.gcErrormessage = "OK";
                // Closing here means every call must find gcConn reopened by the caller.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return loDsData;
            }
            catch (Exception e)
            {
                lcStackTrace = string.Empty;
                // The trace must contain "line" followed by digits, with the match not at index 0,
                // before any text is taken.
                if (Regex.IsMatch(e.StackTrace, @"line (\d+)"))
                {
                    if (Regex.Match(e.StackTrace, @"line (\d+)").Index > 0)
                    {
                        // Keeps the whole rest of the trace from six characters past the first
                        // "line ", not just the number.
                        lcStackTrace = e.StackTrace.Substring(e.StackTrace.IndexOf("line ", 0) + 6);
                    }
                }
                // lcStackTrace is empty when the pattern tests fail, so the message then ends
                // right after "STACK TRACE: ".
                loVelmera.gcErrormessage = "Error: " + e.Message + Environment.NewLine + "Location: " + MethodBase.GetCurrentMethod().Name + ": STACK TRACE: " + lcStackTrace;
                // The log receives an empty user string. lcQuery holds the last query text
                // assigned, which is the one whose Fill threw.
                loVelmera.WriteToErrorLog("getExchangemaster", e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "", lcQuery);
                // The connection is closed after logging on this path, then null is returned.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }

    }
}
