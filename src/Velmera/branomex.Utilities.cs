/*
 * Holds small helpers for the branomex class: one finds the machine's first DNS address, one
 * checks a date range, one turns semicolon-separated input into SQL condition text, and one maps
 * operation-type codes to category names. The instance methods report problems through the shared
 * gcErrormessage field. datecheck fills that field when a check fails, and getStockexchangecode
 * fills it when its body throws. getStockexchangecode also closes the shared gcConn connection and
 * logs through WriteToErrorLog. Inputstringsplitter returns clause text that a caller appends to a
 * query, starting with either "where" or "and" depending on the selection.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using Oracle.DataAccess.Client;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
namespace Velmera
{
    public partial class branomex
    {
        /// <summary>
        /// Resolves the local host name through DNS and returns the first address in the list,
        /// which may be IPv4 or IPv6 depending on the resolver's order. It is static, so it needs
        /// no instance state. Any exception from Dns.GetHostEntry is not caught here.
        /// </summary>
        public static IPAddress GetLocalAddress()
        {
            IPHostEntry host;
            host = Dns.GetHostEntry(Dns.GetHostName());
            // With no addresses the caller gets null rather than an index exception.
            if (host == null || host.AddressList.Length == 0)
            {
                return null;
            }
            else
            {
                return host.AddressList[0];
            }
        }
        /// <summary>
        /// Returns 1 only when both dates fall inside the inclusive range
        /// tdComparestartdate..tdCompareenddate and the end is not before the start. Otherwise it
        /// returns 0 and writes the reason into gcErrormessage. The checks run in the order start,
        /// end, then ordering, so only the first failure is reported. On success gcErrormessage is
        /// left untouched, so callers should read it only after a 0.
        /// </summary>
        public int datecheck(DateTime tdStartdate, DateTime tdEnddate, DateTime tdComparestartdate, DateTime tdCompareenddate)
        {
            // Strict comparisons make both bounds inclusive, so a start equal to
            // tdComparestartdate passes. A start one day before the range fails here even when the
            // end date is valid.
            if (tdStartdate < tdComparestartdate || tdStartdate > tdCompareenddate)
            {
                gcErrormessage = "Start date is not a valid financial years dates";
                return 0;
            }
            else if (tdEnddate < tdComparestartdate || tdEnddate > tdCompareenddate)
            {
                gcErrormessage = "End date is not a va" + "lid fina" + "nci" + "al years dates";
                return 0;
            }
            else if (tdEnddate < tdStartdate)
            {
                gcErrormessage = "End date should be greater  than or equal to Start date";
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Turns a semicolon-separated list into SQL condition text: each entry becomes one
        /// parenthesised test, and the tests are joined with "or". tnAngleselection picks the
        /// column template. Selections 4 to 7 use only the text before the first comma of each
        /// entry, while the other supported selections need a "first,second" pair. Text after a
        /// second comma is ignored.
        /// </summary>
        public string Inputstringsplitter(string tcInputstring, int tnAngleselection)
        {
            string lcInputstring = string.Empty;
            char[] laDelimiter = { ';' };
            bool llFirsttime = true;
            // Single quotes are doubled before splitting so each value stays inside its SQL string
            // literal, e.g. O'Neil becomes O''Neil. The replacement adds no ';' or ',', so
            // splitting afterwards still sees the same entries.
            foreach (string i in (tcInputstring.Replace("'", "''")).Split(laDelimiter))
            {
                // Blank pieces, such as those from a trailing ';' or from ";;", are skipped
                // without clearing llFirsttime. The first real entry therefore still gets no "or"
                // prefix.
                if (string.IsNullOrWhiteSpace(i))
                {
                    // Do nothing
                }
                else
                {
                    switch (tnAngleselection)
                    {
                        // Pair template: an entry with no comma makes i.Split(',')[1] throw
                        // IndexOutOfRangeException, which this method does not catch.
                        case 1:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("(('{0}', '{1}') ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ('{0}', '{1}') ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 2:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((birth_captital_city = '{0}') and (birth_captital_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((birth_captital_city = '{0}') and (birth_captital_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 3:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((capital_city = '{0}') and (capital_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((capital_city = '{0}') and (capital_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        // Single-value template. Input "A1;B2" builds "(amortizationaccount =
                        // 'A1') or (amortizationaccount = 'B2') ". The final return wraps that as
                        // "where ((amortizationaccount = 'A1') or (amortizationaccount = 'B2') )
                        // ".
                        case 4:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("(amortizationaccount = '{0}') ", i.Split(',')[0]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or (amortizationaccount = '{0}') ", i.Split(',')[0]);
                            }
                            break;
                        case 5:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("(accounting_date = '{0}') ", i.Split(',')[0]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or (accounting_date = '{0}') ", i.Split(',')[0]);
                            }
                            break;
                        case 6:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("(auditors_code = '{0}') ", i.Split(',')[0]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or (auditors_code = '{0}') ", i.Split(',')[0]);
                            }
                            break;
                        case 7:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("(rec_trn_type = '{0}') ", i.Split(',')[0]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or (rec_trn_type = '{0}') ", i.Split(',')[0]);
                            }
                            break;
                        case 8:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((house_city = '{0}') and (house_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((house_city = '{0}') and (house_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 9:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((housepaid_city = '{0}') and (housepaid_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((housepaid_city = '{0}') and (housepaid_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 10:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((independence_city = '{0}') and (independence_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((independence_city = '{0}') and (independence_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 11:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((revolution_city = '{0}') and (revolution_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((revolution_city = '{0}') and (revolution_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 12:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((unification_city = '{0}') and (unification_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((unification_city = '{0}') and (unification_val = '{1}'))", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 20:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((kickoff_city = '{0}') and (kickoff_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((kickoff_city = '{0}') and (kickoff_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 21:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((isin = '{0}') and (cmhf_indicator_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((isin = '{0}') and (cmhf_indicator_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 22:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((bbstang1 = '{0}') and (bbstang1_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((bbstang1 = '{0}') and (bbstang1_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 23:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((ownershiplayer = '{0}') and (ownershiplayer_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((ownershiplayer = '{0}') and (ownershiplayer_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        case 24:
                            if (llFirsttime == true)
                            {
                                lcInputstring += string.Format("((NIMLASSIFICATINO = '{0}') and (cmhf_imps_nielsen_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            else
                            {
                                lcInputstring += string.Format("or ((NIMLASSIFICATINO = '{0}') and (cmhf_imps_nielsen_val = '{1}')) ", i.Split(',')[0], i.Split(',')[1]);
                            }
                            break;
                        // An unsupported selection appends nothing but still clears llFirsttime,
                        // so the method returns "where () ".
                        default:
                            break;
                    }
                    // Set after any non-blank entry, so every later entry is prefixed with "or ".
                    llFirsttime = false;
                }
            }
            // Selections 5, 6 and 7 return an "and" clause, for appending to a query that already
            // has a where clause. All other selections, including unsupported ones, start with
            // "where". Input with no non-blank entries yields "and () " or "where () ".
            if (tnAngleselection == 7)
            {
                return String.Format("and ({0}) ", lcInputstring);
            }
            else if (tnAngleselection == 5)
            {
                return String.Format("and ({0}) ", lcInputstring);
            }
            else if (tnAngleselection == 6)
            {
                return String.Format("and ({0}) ", lcInputstring);
            }
            else
            {
                return String.Format("where ({0}) ", lcInputstring);
            }

        }

        /// <summary>
        /// Trims the operation-type code and maps it to "accountwise", "securities", "accounting",
        /// "others" or "explicit". Matching is case-sensitive, and an unknown code gives an empty
        /// string. null comes back only from the catch path, for example when tcOperationtype is
        /// null and Trim throws NullReferenceException.
        /// </summary>
        public string getStockexchangecode(string tcOperationtype)
        {
            string lcResult;
            int lnlinenumber;
            try
            {
                // Codes share a label by falling through stacked case labels. For example, " TFR3
                // " trims to "TFR3" and yields "securities", while "tfr3" falls to the default and
                // yields "".
                switch (tcOperationtype.Trim())
                {
                    case "VNAV":
                    case "VNV1":
                        lcResult = "accountwise";
                        break;
                    case "TFR1":
                    case "TFR2":
                    case "TFR3":
                    case "TFR4":
                    case "TFR5":
                    case "TFR6":
                        lcResult = "securities";
                        break;
                    case "GENV":
                        lcResult = "accountwise";
                        break;
                    case "RCAM":
                    case "RCAP":
                    case "RCAD":
                    case "RCBD":
                    case "RCFS":
                    case "RCAF":
                    case "RCFF":
                    case "RCRE":
                    case "RCAI":
                        lcResult = "accounting";
                        break;
                    case "EXCV":
                        lcResult = "accountwise";
                        break;
                    case "TXRV":
                    case "TXR2":
                        lcResult = "others";
                        break;
                    case "BANH":
                    case "TFR7":
                    case "TFR8":
                    case "BNKV":
                    case "BNK2":
                        lcResult = "accountwise";
                        break;
                    case "CASH":
                    case "CSH2":
                    case "CSH1":
                    case "DHBS":
                        lcResult = "others";
                        break;
                    case "CSHB":
                        lcResult = "accounting";
                        break;
                    case "CASHCONT":
                        lcResult = "securities";
                        break;
                    case "AGCR":
                    case "IGCR":
                    case "AFCR":
                    case "IFCR":
                    case "AFEE":
                    case "IFEE":
                    case "AGEE":
                        lcResult = "accounting";
                        break;
                    case "BLFD":
                    case "BAFD":
                    case "BLCB":
                        lcResult = "explicit";
                        break;
                    case "CRAP":
                        lcResult = "accountwise";
                        break;
                    default:
                        lcResult = "";
                        break;
                }
                return lcResult;
            }
            catch (Exception ex)
            {
                // The reported line number stays 0 when the stack trace has no ":line N" marker.
                lnlinenumber = 0;
                if (Regex.IsMatch(ex.StackTrace, @":line \d+"))
                {
                    if (Regex.Match(ex.StackTrace, @":line \d+").Index > 0)
                    {
                        lnlinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line", 0) + 6)));
                    }
                }
                // Builds the message from the exception text, the method name taken through
                // reflection, and the extracted line number.
                gcErrormessage = "Error: " + ex.Message + Environment.NewLine + "Function: " + MethodBase.GetCurrentMethod().Name + "Line No: " + lnlinenumber;
                // The shared gcConn connection is closed before logging, so a caller that expects
                // it to stay open must reopen it after a failed lookup.
                if (gcConn.State == ConnectionState.Open)
                { gcConn.Close(); }
                gcConn.Close();
                // Logs the method name, stack trace, message, gcFirmnumber, and gcUserid joined
                // directly to gcLoginipaddress. Returning null lets callers tell a failure apart
                // from an unknown code, which returns "".
                WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, gcErrormessage, gcFirmnumber, gcUserid + gcLoginipaddress, ""); return null;
            }
        }
    }
}
