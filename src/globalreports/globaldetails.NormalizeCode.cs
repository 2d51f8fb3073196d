/*
 * Turns a code string into a new string by dropping its first character and using it to rotate a
 * digit sequence. Every remaining character is uppercased and looked up in a lowercase alphabet
 * string, and any hit is replaced from the rotated sequence. Four single-letter results are then
 * swapped for punctuation. A failure closes the connection held by the branomex argument, logs the
 * error and returns null.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
namespace globalreports
{
    public partial class globaldetails
    {
        /// <summary>
        /// Returns the converted string, or null after logging when str is null or empty, because
        /// Substring(0, 1) throws. A one-character str returns an empty string.
        /// </summary>
        private string NormalizeCode(string str, int Month, Velmera.branomex objclass)
        {
            try
            {
                string SEEDSEA2 = "";
                string SEEDSEA3 = "";
                int PLACEVAL = 0;
                int MAXLEN = 0;
                int LOOPSEA = 0;
                string SEASTR = null;
                int SEACOUNT = 0;
                string SEABULL = null;
                SEEDSEA3 = Convert.ToString("01234567890123456789012345678901234567890123456789012345678");
                SEEDSEA2 = Convert.ToString("abcdefghijklmnopqrstuvwxyzabcd");
                // PLACEVAL is the 1-based position of the first character in the digit sequence,
                // or 0 when it is not a digit; for "3..." it is 4.
                PLACEVAL = Strings.InStr(SEEDSEA3, str.Substring(0, 1));
                // Doubling the sequence lets a 59-character window start at any found position
                // without running past the end; for PLACEVAL 4 the window begins "3456789".
                SEEDSEA3 = SEEDSEA3 + SEEDSEA3;
                if (PLACEVAL > 0)
                {
                    SEEDSEA3 = SEEDSEA3.Substring(PLACEVAL - 1, 59);
                }
                SEASTR = "";
                // MAXLEN is the index of the last character, so the loop visits indexes 1 to Len-1
                // and the first character is never copied to the output.
                MAXLEN = Strings.Len(str) - 1;
                for (LOOPSEA = 1; LOOPSEA <= MAXLEN; LOOPSEA++)
                {
                    SEABULL = Strings.UCase(str.Substring(LOOPSEA, 1));
                    // InStr uses its default binary comparison here and returns the 1-based
                    // position in SEEDSEA2, or 0, which leaves the uppercased character as it is.
                    SEACOUNT = Strings.InStr(SEEDSEA2, SEABULL);
                    if (SEACOUNT != 0)
                    {
                        // A hit at position n takes character n-1 of the rotated window, so the
                        // output depends on both the first character and the matched position.
                        SEABULL = SEEDSEA3.Substring(SEACOUNT - 1, 1);
                    }
                    SEASTR = SEASTR + SEABULL;
                }
                // Trim is used only for the comparison: a result of exactly T, U, V or W, ignoring
                // surrounding spaces, becomes C, -, . or /. For example, "9T" gives "C", and the
                // default returns SEASTR untrimmed.
                switch (Strings.Trim(SEASTR))
                {
                    case "T":
                        {
                            SEASTR = "C";
                            break;
                        }

                    case "U":
                        {
                            SEASTR = "-";
                            break;
                        }

                    case "V":
                        {
                            SEASTR = ".";
                            break;
                        }

                    case "W":
                        {
                            SEASTR = "/";
                            break;
                        }

                    default:
                        {
                            SEASTR = SEASTR ?? "";
                            break;
                        }
                }

                return SEASTR;
            }
            catch (Exception ex)
            {
                int w_line = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @"Line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @"Line").Index > 0)
                    {
                        // Reads the number after "Line " with Conversion.Val; if "Line" is absent
                        // or found at position 0, w_line stays 0.
                        w_line = Convert.ToInt32(Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf("Line", 0) + 5)));
                    }
                }
                objclass.gcErrormessage = "Error Message: " + ex.Message + System.Environment.NewLine + "In Procedure " + System.Reflection.MethodBase.GetCurrentMethod().Name + ", Errorline No: " + Convert.ToString(w_line);
                if (objclass.gcConn.State == System.Data.ConnectionState.Open)
                {
                    objclass.gcConn.Close();
                }
                objclass.WriteToErrorLog("Reports.Ts_global_data.ReturnSea", ex.StackTrace, objclass.gcErrormessage, objclass.gcFirmnumber, objclass.gcUserid + objclass.gcLoginipaddress, "");
                return null;
            }
        }
    }
}
