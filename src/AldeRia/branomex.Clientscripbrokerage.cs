/*
 * Builds report queries by joining strings read from ResourceStringTable, runs them through an
 * OracleDataAdapter on the caller's connection, and returns the filled DataTable. The int arrays
 * hold resource ids in the order their strings are appended. AppendStrings and AppendFirmFilter
 * grow the query, and Clientscripbrokerage picks which arrays to combine from the selection
 * number. Both public methods share state through the passed-in object: they read its open
 * connection and firm number, store the adapter on it, report success or failure as a coded
 * message in gcErrormessage, and close the connection on both paths, so the caller must reopen it
 * before each call. Exceptions inside the try are caught, logged and turned into a null return.
 */
using Brokerage;
using Microsoft.VisualBasic;
using Oracle.DataAccess.Client;
using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Opening resource ids used only for selection 4. Selection 6 puts AngleSixHead in their
        /// place before the same shared parts.
        /// </summary>
        private static readonly int[] AngleFourHead = new int[]
        {
            150949, 1641401, 1641470, 1641543, 1641616
        };

        private static readonly int[] AngleSixHead = new int[]
        {
            1652007, 1652201
        };

        /// <summary>
        /// Ids shared by selections 4 and 6, appended right after the head and before the firm
        /// filter.
        /// </summary>
        private static readonly int[] SharedColumns = new int[]
        {
            1641750, 1641900, 1642046, 1642149, 1642319, 1642434, 1642537, 1642699, 1642806, 1642913,
            1643012, 1643111, 1643267, 1643447, 1643597, 1643775, 1643953, 1644131, 1644254, 1644418,
            1644487, 1644639, 1644791, 1644900, 1645052, 1645204, 1645313, 1645455
        };

        /// <summary>
        /// Appended after the firm filter in selections 4 and 6.
        /// </summary>
        private static readonly int[] SharedTail = new int[]
        {
            1645637, 1645752, 1645910, 1646029
        };

        /// <summary>
        /// Ids for the selection 5 query, which selection 6 also appends in full as its second
        /// part.
        /// </summary>
        private static readonly int[] SettlementParts = new int[]
        {
            1646243, 1646447, 1646574, 1646720, 1646878, 1646991, 1647173, 1647367, 1647601, 1647779,
            1648083, 1648309, 1648599, 1648771, 1649009, 1649149, 1649311, 1649481, 1649651, 1649835,
            1649999, 1650189, 1650349, 1650509, 1650618, 1650778, 1650938, 1651047, 1651197
        };

        /// <summary>
        /// Closes the selection 5 query and, through it, the selection 6 query.
        /// </summary>
        private static readonly int[] SettlementTail = new int[]
        {
            1651392, 1651515, 1651783
        };

        /// <summary>
        /// Appends the string for each id in the given order, and with no ids the query comes back
        /// unchanged. The params form lets callers pass either one of the arrays or loose ids, as
        /// in AppendStrings(query, 1646154).
        /// </summary>
        private static string AppendStrings(string query, params int[] ids)
        {
            foreach (int id in ids)
            {
                query += ResourceStringTable.ReadString(id);
            }
            return query;
        }

        /// <summary>
        /// Splices the caller's firm number between two resource strings, adds the two
        /// caller-supplied fragments verbatim, and ends with the string for id 13298, which the
        /// Clientscripbrokerage error log also receives. For firm "F1" the added text is open
        /// string + "F1" + close string + main + sub + that closing string.
        /// </summary>
        private static string AppendFirmFilter(string query, int openId, int closeId, string firmNumber, string tcMainstring, string tcSubstring)
        {
            return string.Concat(new string[]
            {
                query,
                ResourceStringTable.ReadString(openId),
                firmNumber,
                ResourceStringTable.ReadString(closeId),
                tcMainstring,
                tcSubstring,
                ResourceStringTable.ReadString(13298)
            });
        }

        /// <summary>
        /// Returns the rows for selection 4, 5 or 6, or null with gcErrormessage set. Only the firm
        /// number and the two string fragments shape the query, and the connection must already be
        /// open.
        /// </summary>
        public DataTable Clientscripbrokerage(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, string tcMainstring1, string tcBackend, DateTime tdStartdate, DateTime tdEnddate, Velmera.branomex loVelmera)
        {
            string query = string.Empty;
            DataTable ldt;
            string errorpath;
            DataTable loReturnTable;
            try
            {
                // A closed connection is reported with code 5 before anything else is checked.
                // Nothing is closed here, since the connection is not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "5#SQL connection error.";
                    return null;
                }
                // A 32-bit process on a 64-bit OS is refused, and the connection is closed before
                // returning null.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "ERR#NSA10RPTDLL#You are trying to execute 64-bit assembly from 32-bit client. Please contact your software provider.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                ldt = new DataTable();
                // Any selection other than 4, 5 or 6 leaves the query empty, and that empty text
                // still goes to the adapter.
                switch (tnAngleselection)
                {
                    case 4:
                        query = AppendStrings(query, AngleFourHead);
                        query = AppendStrings(query, SharedColumns);
                        query = AppendFirmFilter(query, 1458147, 1645580, loVelmera.gcFirmnumber, tcMainstring, tcSubstring);
                        query = AppendStrings(query, SharedTail);
                        query = AppendStrings(query, 1646154);
                        break;
                    case 5:
                        query = AppendStrings(query, SettlementParts);
                        query = AppendFirmFilter(query, 1401462, 1651331, loVelmera.gcFirmnumber, tcMainstring, tcSubstring);
                        query = AppendStrings(query, SettlementTail);
                        break;
                    // Selection 6 is the selection 4 sequence with a different head, joined by ids
                    // 1652324 and 120942 to the whole selection 5 sequence. Any change to the
                    // shared arrays therefore affects both of its parts.
                    case 6:
                        query = AppendStrings(query, AngleSixHead);
                        query = AppendStrings(query, SharedColumns);
                        query = AppendFirmFilter(query, 1458147, 1645580, loVelmera.gcFirmnumber, tcMainstring, tcSubstring);
                        query = AppendStrings(query, SharedTail);
                        query = AppendStrings(query, 1652324, 120942);
                        query = AppendStrings(query, SettlementParts);
                        query = AppendFirmFilter(query, 1401462, 1651331, loVelmera.gcFirmnumber, tcMainstring, tcSubstring);
                        query = AppendStrings(query, SettlementTail);
                        break;
                }
                loVelmera.moDataadapter = new OracleDataAdapter(query, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(ldt);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Success is signalled through the same message field, so a fill of 12 rows gives
                // "Rows : 12".
                loVelmera.gcErrormessage = "Rows : " + ldt.Rows.Count.ToString();
                loReturnTable = ldt;
            }
            catch (Exception ex)
            {
                errorpath = string.Empty;
                // Builds a location hint only when the trace contains ":line" after its first
                // character. The hint is the trace text from six characters past its first
                // backslash to the end.
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        errorpath = ex.StackTrace.Substring(ex.StackTrace.IndexOf("\\", 0) + 6);
                    }
                }
                // Code 1 marks an exception. The message carries the method name, a resource
                // string and the hint, and the log call records the query as built so far, which
                // may be partial or empty.
                loVelmera.gcErrormessage = "1#" + ex.Message + Environment.NewLine + "Method:" + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + errorpath;
                loVelmera.WriteToErrorLog("NSA10RPTDLL", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), query);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                loReturnTable = null;
            }
            return loReturnTable;
        }

        /// <summary>
        /// Returns rows for the caller's firm and financial year, restricted by the fixed
        /// conditions and then by the caller's two fragments, or null with gcErrormessage set.
        /// </summary>
        public DataTable getfamilysegactivate(int tnDatasessionid, int tnAngleselection, string tcBackend, string tcDbfalias, string tcMainstring, string tcSubstring, Velmera.branomex loVelmera)
        {
            string query = string.Empty;
            DataTable ldt;
            int lnLinenumber;
            DataTable loReturnTable;
            try
            {
                // Unlike Clientscripbrokerage, this method runs the bitness check before the
                // connection check.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = "ERR#NSA10RPTDLL#You are trying to execute 64-bit assembly from 32-bit client. Please contact your software provider.";
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // A closed connection yields code 5 and a null result through the common return at
                // the end.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "5#SQL connection error.";
                    loReturnTable = null;
                }
                else
                {
                    ldt = new DataTable();
                    // The string for 1652456 starts the query, and the strings for the six
                    // following ids are appended after it.
                    query = AppendStrings(ResourceStringTable.ReadString(1652456), 1652563, 1652660, 1652753, 1652858, 1652975, 1653082);
                    // For firm F1 and year value Y the conditions read WHERE COL_FIRM_NO='F1' AND
                    // COL_Process_isempty!='X' AND col_activecmbrk=1 AND COL_FINCYRFOR='Y'. The
                    // caller fragments follow the closing quote directly, so they need their own
                    // leading space or operator.
                    query = query + "  WHERE COL_FIRM_NO='" + loVelmera.gcFirmnumber;
                    query = query + "' AND COL_Process_isempty!='X'";
                    query = query + " AND col_activecmbrk=1 AND COL_FINCYRFOR='" + loVelmera.gnFinancialyear;
                    query = query + "'";
                    query = query + tcMainstring + tcSubstring;
                    loVelmera.moDataadapter = new OracleDataAdapter(query, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(ldt);
                    loVelmera.gcErrormessage = "Rows : " + ldt.Rows.Count.ToString();
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    loReturnTable = ldt;
                }
            }
            catch (Exception ex)
            {
                // Starts at 0 and stays 0 unless the trace text six characters past the first
                // backslash parses as a whole integer, because int.TryParse leaves it at 0
                // otherwise.
                lnLinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, ":line"))
                {
                    if (Conversion.Val(Regex.Match(ex.StackTrace, ":line").Index) > 0.0)
                    {
                        int.TryParse(ex.StackTrace.Substring(ex.StackTrace.IndexOf("\\", 0) + 6), out lnLinenumber);
                    }
                }
                loVelmera.gcErrormessage = "1#" + ex.Message + Environment.NewLine + "Method:" + MethodBase.GetCurrentMethod().Name + "  Line No. : " + lnLinenumber;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Here logging happens after the connection is closed, and the user id and login
                // address are passed joined with no separator.
                loVelmera.WriteToErrorLog("NSA10RPTDLL", ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, query);
                loReturnTable = null;
            }
            return loReturnTable;
        }
    }
}
