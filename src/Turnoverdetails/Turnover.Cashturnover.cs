/*
 * Builds an Oracle SQL query for cash turnover from resource-table fragments and the caller's
 * filter arguments, runs it through a new adapter on the connection held by loVelmera, and keeps
 * the rows in cashTurnoverTable. The filter strings are prepared first, then the fragments for the
 * angle selection are chosen, and then everything is joined in a fixed order. The outcome goes
 * back only through shared state: the table field, loVelmera.moDataadapter and
 * loVelmera.gcErrormessage. Exceptions are caught and logged rather than rethrown, so callers see
 * failure only in gcErrormessage.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.Sql;
using System.Reflection;
using Oracle.DataAccess.Client;
using Velmera;
using Brokerage;

namespace Turnoverdetails
{
    public partial class Turnover
    {
        /// <summary>
        /// Holds the result of the last successful fill; it is assigned only after Fill returns, so
        /// a failed call leaves the previous table (or null) in place.
        /// </summary>
        private DataTable cashTurnoverTable;

        public void getCashturnover(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, string tcFirmnumber, Velmera.branomex loVelmera)
        {
            // Declared outside the try so the catch block can pass the SQL built up to the point
            // of failure to the error log.
            string lcSql = string.Empty;
            try
            {
                // lcAlias is placed before each filtered column below, and lcSubpart is repeated
                // into several subqueries of the statement.
                string lcAlias = ResourceStringTable.ReadString(387804);
                string lcSubpart = ResourceStringTable.ReadString(171951);
                string lcFirstpart = ResourceStringTable.ReadString(387830);
                string lcSecondpart = ResourceStringTable.ReadString(387835);
                string lcSelectpart = null, lcColumnpart = null, lcTailpart = null, lcGrouppart = null;
                string lcHeadpart, lcJoinpart;
                DataTable loResult = new DataTable();

                string lccodestring = "", lcsettstring = "", lcdatestring = "";
                string lcbooktypestring = "", lcothercond = "", lcbranchstring = "";

                // The exchange filter is added only when the whole exchange is not requested;
                // single quotes are doubled so the code sits inside a SQL literal, e.g. O'X
                // becomes O''X, and a null code becomes empty.
                if (tnEntireexchange == 0)
                    lccodestring = ResourceStringTable.ReadString(287664) + lcAlias + ResourceStringTable.ReadString(387861) + (tcExchangecode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                // The book type filter needs both flags to be zero, so asking for the entire
                // exchange drops it even when tnEntirebooktype is 0.
                if ((tnEntireexchange == 0) && (tnEntirebooktype == 0))
                    lcbooktypestring = ResourceStringTable.ReadString(287664) + lcAlias + ResourceStringTable.ReadString(387895) + (tcBooktypecode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);

                lcothercond = "";
                // The settlement filter also needs the angle selection not to be 11, and not 9 or
                // 5009, and not ±6 or ±206; only 6 and 206 are checked by absolute value, so -9
                // still gets a settlement filter.
                if ((tnEntireexchange == 0) && (tnEntirebooktype == 0) && ((tnAngleselection != 11)))
                {
                    if ((Math.Abs(tnAngleselection) != 6) && (tnAngleselection != 9) && (tnAngleselection != 5009) && (Math.Abs(tnAngleselection) != 206))
                    {
                        // Both zero means no settlement filter; equal values give a single-value
                        // fragment, e.g. 5 and 5 embed 5 once; otherwise a range is built from
                        // start to end.
                        if ((tnStartsettlement == 0) && (tnEndSettlement == 0))
                            lcothercond = "";
                        else if (tnStartsettlement == tnEndSettlement)
                            lcothercond = ResourceStringTable.ReadString(287664) + lcAlias + ResourceStringTable.ReadString(387914) + tnStartsettlement + ResourceStringTable.ReadString(13298);
                        else
                            lcothercond = ResourceStringTable.ReadString(287664) + lcAlias + ResourceStringTable.ReadString(387931) + tnStartsettlement +
                                          ResourceStringTable.ReadString(287664) + lcAlias + ResourceStringTable.ReadString(387950) + tnEndSettlement +
                                          ResourceStringTable.ReadString(13298);
                    }
                }
                else
                    lcothercond = "";

                lcdatestring = "";
                if (Convert.ToString(tdStartdate) != null && Convert.ToString(tdEnddate) != null)
                {
                    // The same start and end date give a single-date condition, otherwise a range;
                    // dates use the format from the resource table with the invariant culture, so
                    // the text does not change with the machine's culture.
                    if (tdStartdate == tdEnddate)
                        lcdatestring = ResourceStringTable.ReadString(13298) + lcAlias + ResourceStringTable.ReadString(387969) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);

                    else
                        lcdatestring = ResourceStringTable.ReadString(13298) + lcAlias + ResourceStringTable.ReadString(388008) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) +
                                       ResourceStringTable.ReadString(388049) + lcAlias + ResourceStringTable.ReadString(388090) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) +
                                       ResourceStringTable.ReadString(314563);
                }
                // The firm filter is added unless tnIgnorefirmnumber is nonzero, with the same
                // quote doubling and null handling as the exchange code.
                if (tnIgnorefirmnumber == 0)
                    lcbranchstring = ResourceStringTable.ReadString(287664) + lcAlias + ResourceStringTable.ReadString(388131) + (tcFirmnumber ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
                else
                    lcbranchstring = "";

                lcsettstring = "";
                // The join condition references the alias twice and is appended near the end of
                // the statement.
                lcJoinpart = ResourceStringTable.ReadString(287664) + lcAlias + ResourceStringTable.ReadString(388158) + lcAlias + ResourceStringTable.ReadString(388207);

                // The sign of the angle selection is ignored, so -7 behaves like 7; values other
                // than 7, 207, 17 and 217 leave the four parts null, which string concatenation
                // treats as empty.
                switch (Math.Abs(tnAngleselection))
                {
                    case 7:
                    case 207:
                        lcColumnpart = ResourceStringTable.ReadString(1835663);
                        lcColumnpart += ResourceStringTable.ReadString(2533814);
                        lcTailpart = ResourceStringTable.ReadString(2533899);
                        lcSelectpart = ResourceStringTable.ReadString(388548);
                        lcGrouppart = ResourceStringTable.ReadString(2533962);
                        break;
                    case 17:
                    case 217:
                        lcColumnpart = ResourceStringTable.ReadString(2534112);
                        lcTailpart = ResourceStringTable.ReadString(2534237);
                        lcSelectpart = ResourceStringTable.ReadString(2534300);
                        lcGrouppart = ResourceStringTable.ReadString(2534329);
                        break;
                }

                // Only 7 and 207 (either sign) use the first head part; 17, 217 and every other
                // value use the second.
                if (Math.Abs(tnAngleselection) == 7 || Math.Abs(tnAngleselection) == 207)
                    lcHeadpart = ResourceStringTable.ReadString(390143);
                else
                    lcHeadpart = ResourceStringTable.ReadString(390228);

                // The statement is assembled in a fixed order, and lcSubpart is inserted at
                // several points, so reordering these lines changes the SQL structure.
                lcSql += ResourceStringTable.ReadString(150949) + lcHeadpart + ResourceStringTable.ReadString(13298) + lcColumnpart;
                lcSql += ResourceStringTable.ReadString(2534479) + lcSubpart + ResourceStringTable.ReadString(2534586);
                lcSql += ResourceStringTable.ReadString(2534599);
                lcSql += ResourceStringTable.ReadString(2534755) + lcSubpart + ResourceStringTable.ReadString(2534586);
                lcSql += ResourceStringTable.ReadString(2534862);
                lcSql += ResourceStringTable.ReadString(2535018) + lcSubpart + ResourceStringTable.ReadString(2535075);
                lcSql += ResourceStringTable.ReadString(2535138);
                lcSql += ResourceStringTable.ReadString(2535018) + lcSubpart + ResourceStringTable.ReadString(2535235);
                lcSql += ResourceStringTable.ReadString(2535298);
                lcSql += ResourceStringTable.ReadString(2535415);
                lcSql += ResourceStringTable.ReadString(2535573) + lcSubpart + ResourceStringTable.ReadString(2535682);
                lcSql += ResourceStringTable.ReadString(2535785) + lcSubpart + ResourceStringTable.ReadString(2535931);
                lcSql += ResourceStringTable.ReadString(2536034);
                lcSql += ResourceStringTable.ReadString(2536212);
                lcSql += ResourceStringTable.ReadString(2536366);
                lcSql += ResourceStringTable.ReadString(2536506) + lcSelectpart + ResourceStringTable.ReadString(13298);
                // Filters are appended in the order date, exchange, book type, settlement, firm;
                // tcMainstring and tcSubstring follow exactly as given, so they must already be
                // valid SQL fragments.
                lcSql += ResourceStringTable.ReadString(387132) + lcdatestring + lccodestring;
                lcSql += lcbooktypestring + lcothercond + lcbranchstring;
                lcSql += tcMainstring + tcSubstring + lcsettstring + lcGrouppart + ResourceStringTable.ReadString(396462);
                lcSql += ResourceStringTable.ReadString(2536609) + lcFirstpart + ResourceStringTable.ReadString(427126);
                lcSql += ResourceStringTable.ReadString(2536831) + lcSecondpart + ResourceStringTable.ReadString(394812) + lcJoinpart +
                                ResourceStringTable.ReadString(343987) + lcTailpart;

                // Each call replaces loVelmera.moDataadapter with a new adapter built on the
                // shared connection gcConn.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loResult);
                cashTurnoverTable = loResult;

                // On success the message is a fixed prefix followed by the row count, e.g. 42 rows
                // gives the prefix followed by 42.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loResult.Rows.Count.ToString();
            }
            catch (Exception loe)
            {
                // Stays null unless the pattern is found past the start of the stack trace; a null
                // value adds nothing when concatenated into the message below.
                string lcLinenum = null;
                if (Regex.IsMatch(loe.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(loe.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // Takes everything from six characters after the first occurrence of the
                        // marker string to the end of the trace.
                        lcLinenum = loe.StackTrace.Substring(loe.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }
                }
                // The message combines a prefix, the exception text, a newline, the current
                // method's name and any text taken from the stack trace.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + loe.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) +
                                            MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenum;

                // Logs the stack trace, the message, the firm number and the partial SQL; the
                // exception is not rethrown, so callers must check gcErrormessage to detect
                // failure.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2536868), loe.StackTrace, loVelmera.gcErrormessage,
                                           tcFirmnumber, ResourceStringTable.ReadString(13298), lcSql);
            }
        }
    }
}
