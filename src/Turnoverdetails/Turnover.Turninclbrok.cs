/*
 * Builds a filtered, grouped Oracle query from the caller's exchange, book type, settlement range,
 * firm and date range, runs it on the connection held by the branomex object, and keeps the rows
 * in fourthTable. Results reach the caller through loVelmera.gcErrormessage, not a return value or
 * a thrown exception: it holds a row-count message on success or a detail message on failure. The
 * connection must already be open before the call. All fixed SQL text comes from
 * ResourceStringTable.
 */
namespace Turnoverdetails
{
    using Brokerage;
    using Velmera;
    using System;
    using System.Data;
    using System.Reflection;
    using System.Text.RegularExpressions;

    public partial class Turnover
    {
        /// <summary>
        /// Holds the last successfully filled result; a rejected or failed call leaves the previous
        /// table in place.
        /// </summary>
        private DataTable fourthTable;

        /// <summary>
        /// Returns nothing, so callers read loVelmera.gcErrormessage and fourthTable afterwards.
        /// tcMainstring and tcSubstring are spliced into the query as given, so they must already
        /// be complete SQL fragments.
        /// </summary>
        public void getTurninclbrok(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, string tcFirmnumber, branomex loVelmera)
        {
            // Declared outside the try so the catch block can log whatever query text had been
            // built when the failure happened, or the empty string if it failed before building
            // started.
            string lcSql = string.Empty;
            try
            {
                // The method never opens the connection itself; it rejects the call instead.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return;
                }
                // On a 64-bit OS a 32-bit process is refused, and the open connection is closed
                // before returning.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return;
                    }
                }
                string lcExchangestring = "";
                string lcBooktypestring = "";
                string lcSettlementstring = "";
                string lcColumns = "";
                string lcGroupby = "";
                string lcFirmstring = "";
                DataTable loDatatable = new DataTable();
                // Each filter is empty when its "entire" flag is nonzero. Otherwise single quotes
                // in the value are doubled, so O'Brien becomes O''Brien, before it is placed
                // between resource fragments. The book type filter also requires tnEntireexchange
                // to be 0.
                lcExchangestring = (tnEntireexchange == 0) ? (ResourceStringTable.ReadString(2541198) + (tcExchangecode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386)) : "";
                lcBooktypestring = ((tnEntireexchange == 0) && (tnEntirebooktype == 0)) ? (ResourceStringTable.ReadString(2541271) + (tcBooktypecode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386)) : "";
                lcSettlementstring = "";
                // Settlement filtering applies only when both exchange and book type are narrowed.
                // Equal bounds such as 12 and 12 give a single-value fragment, while 12 and 15
                // give a two-bound fragment closed by resource 13298.
                if ((tnEntireexchange == 0) && (tnEntirebooktype == 0))
                {
                    if (tnStartsettlement == tnEndSettlement)
                    {
                        lcSettlementstring = ResourceStringTable.ReadString(295673) + tnStartsettlement;
                    }
                    else
                    {
                        lcSettlementstring = ResourceStringTable.ReadString(295980) + tnStartsettlement + ResourceStringTable.ReadString(296049) + tnEndSettlement + ResourceStringTable.ReadString(13298);
                    }
                }
                lcFirmstring = (tnIgnorefirmnumber == 0) ? (ResourceStringTable.ReadString(296686) + (tcFirmnumber ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386)) : "";
                // Only a match above position 0 triggers the replacement, so a match at the very
                // start of tcMainstring does not.
                if (tcMainstring.IndexOf(ResourceStringTable.ReadString(353032)) > 0)
                {
                    tcMainstring = tcMainstring.Replace(ResourceStringTable.ReadString(2541352), ResourceStringTable.ReadString(2541367));
                }

                // Math.Abs makes -17 behave like 17. Any value other than 7, 207, 17 or 217 leaves
                // lcColumns and lcGroupby empty and falls to the default query shape below.
                switch (Math.Abs(tnAngleselection))
                {
                    case 7:
                    case 207:
                        lcColumns = ResourceStringTable.ReadString(2541410);
                        lcGroupby = ResourceStringTable.ReadString(2541572);
                        break;

                    case 17:
                    case 217:
                        lcColumns = ResourceStringTable.ReadString(2541689);
                        lcGroupby = ResourceStringTable.ReadString(2541847);
                        break;
                }
                // Cases 17 and 217 use different source and date fragments from the default path.
                // Both paths end with the main and sub strings, resource 13298 and the group-by
                // text.
                switch (Math.Abs(tnAngleselection))
                {
                    case 17:
                    case 217:
                        {
                            lcSql = ResourceStringTable.ReadString(150949) + lcColumns;
                            lcSql = lcSql + ResourceStringTable.ReadString(369333);
                            lcSql = lcSql + ResourceStringTable.ReadString(371957);
                            // Dates are formatted with the invariant culture, so the query text
                            // does not change with the thread's culture settings.
                            lcSql = lcSql + ResourceStringTable.ReadString(368702) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                            lcSql = lcSql + ResourceStringTable.ReadString(330922) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2541960);
                            lcSql = lcSql + ResourceStringTable.ReadString(372908) + lcExchangestring + lcBooktypestring;
                            lcSql = lcSql + lcSettlementstring + lcFirmstring + tcMainstring + tcSubstring + ResourceStringTable.ReadString(13298) + lcGroupby;
                            break;
                        }

                    case 7:
                    case 207:
                    default:
                        lcSql = lcSql + ResourceStringTable.ReadString(150949) + lcColumns;
                        lcSql = lcSql + ResourceStringTable.ReadString(369333);
                        lcSql = lcSql + ResourceStringTable.ReadString(2542104) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
                        lcSql = lcSql + ResourceStringTable.ReadString(368142) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2542318);
                        lcSql = lcSql + ResourceStringTable.ReadString(369664) + lcExchangestring + lcBooktypestring;
                        lcSql = lcSql + lcSettlementstring + lcFirmstring + tcMainstring + tcSubstring + ResourceStringTable.ReadString(13298) + lcGroupby;
                        break;
                }
                // The adapter is stored on loVelmera and replaces any earlier one.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                this.fourthTable = loDatatable;
                // This line runs only after Fill succeeds, so the message carries the real row
                // count, for example 0 for an empty result.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + loDatatable.Rows.Count;
            }
            catch (Exception exception)
            {
                int lnLinenumber = 0;
                // Takes a line number from the stack trace text. Val reads the leading digits
                // found six characters past the marker located by IndexOf. If the pattern is
                // absent or matches at position 0, the number stays 0.
                if (Regex.IsMatch(exception.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    Match match = Regex.Match(exception.StackTrace, ResourceStringTable.ReadString(16693));
                    if (match.Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(exception.StackTrace.Substring(exception.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + exception.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLinenumber;
                // The query text, whether partly or fully built, is logged with the stack trace so
                // the failing query can be reproduced.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(373256), exception.StackTrace, loVelmera.gcErrormessage, tcFirmnumber, ResourceStringTable.ReadString(13298), lcSql);
            }
        }
    }
}
