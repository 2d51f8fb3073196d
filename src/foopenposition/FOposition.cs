/*
 * Produces the open F&O position table for one client by chaining calls that each report status
 * through loVelmera.gcErrormessage. It checks the connection and process bitness, then loads the
 * settlement master for the transaction date. Next it confirms the client has an active row, then
 * turns the settlement rows into two clause strings built from resource strings. Finally it passes
 * both strings to tranposplus.cashplusfonetoutstandingposition. After each call the first two
 * characters of gcErrormessage are compared with getMessage(0), and any mismatch returns null.
 */
using Brokerage;
using Velmera;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;

namespace foopenposition
{
    public class FOposition
    {
        public FOposition()
        {


        }

        /// <summary>
        /// tlOnlySummary chooses mode 13 instead of 1 for the position call. Returns null on any
        /// failure, with the reason left in gcErrormessage.
        /// </summary>
        public DataTable geFOOpenposition(DateTime tdTransactiondate, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, string tcClientcode, bool tlOnlySummary)
        {
            string lcSqlcommand = null;
            string lcClientcategory = string.Empty;
            tranpluspos.tranposplus loTranpos = new tranpluspos.tranposplus();

            try
            {
                #region Open Check DB Connection

                // A closed connection returns null at once, with nothing to close.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = loVelmera.getMessage(1);
                    return null;
                }

                // On a 64-bit OS a 32-bit process is rejected after the connection is closed.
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
                DataTable loSettlements = new DataTable();

                // The settlement master is loaded with fixed arguments 1 and 9 for the transaction
                // date. Its table is used only when the status check that follows passes.
                loSettlements = loAldeRia.getSettlementmaster(1, 9, string.Empty, string.Empty, 0, tdTransactiondate, loVelmera);
                if (loVelmera.gcErrormessage.Substring(0, 2) != loVelmera.getMessage(0))
                {
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // No settlement rows for the date means no position can be built, so the
                // connection is closed and null is returned.
                if (loSettlements.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "Settlement not open !!.";
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }





                string lcCategoryfilter;
                string lcCategoryexcept;

                DataTable loClientlist = new DataTable();
                // The client code is quote-doubled and embedded in the WHERE text. A null code
                // becomes an empty string, and only ACTIVE=1 rows count.
                loClientlist = loAldeRia.getClientlisttable(17, 1, string.Empty, string.Empty, " WHERE ACTIVE=1 AND PARTY_CODE = '" + (tcClientcode ?? string.Empty).Replace("'", "''") + "' ", string.Empty, "CLIENT_TYPE", loVelmera);
                if (loVelmera.gcErrormessage.Substring(0, 2) != loVelmera.getMessage(0))
                {
                    return null;
                }
                // No active row yields a message naming the client code.
                if (loClientlist.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "Client : " + tcClientcode + " not Active!.";
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                else
                {
                    //Getting Category
                    lcClientcategory = Convert.ToString(loClientlist.Rows[0]["BRANCH_CODE"]);

                }


                // These flags record whether each string already has a clause. The first clause
                // gets the ReadString(403) prefix and later ones get ReadString(391).
                bool llcategory = false;
                bool llexception = false;
                lcCategoryexcept = string.Empty;
                lcCategoryfilter = string.Empty;
                // Each settlement row goes to exactly one string. PARAMETER2 of "1", "2" or "3"
                // sends it to lcCategoryexcept, and anything else sends it to lcCategoryfilter.
                // For PARAMETER2 values 2, 5 and 1, rows one and three join the except string and
                // row two joins the filter string.
                for (int lnPosition = 0; lnPosition <= loSettlements.Rows.Count - 1; lnPosition++)
                {
                    if (Convert.ToString(loSettlements.Rows[lnPosition]["PARAMETER2"]) == "1" || Convert.ToString(loSettlements.Rows[lnPosition]["PARAMETER2"]) == "2" || Convert.ToString(loSettlements.Rows[lnPosition]["PARAMETER2"]) == "3")
                    {

                        if (llexception == true)
                        {

                            lcCategoryexcept = lcCategoryexcept + ResourceStringTable.ReadString(391);
                        }
                        else
                        {
                            lcCategoryexcept = lcCategoryexcept + ResourceStringTable.ReadString(403);
                        }
                        lcCategoryexcept = lcCategoryexcept + ResourceStringTable.ReadString(2276960) + Convert.ToString(loSettlements.Rows[lnPosition]["PARAMETER1"]) + ResourceStringTable.ReadString(168322);
                        lcCategoryexcept = lcCategoryexcept + ResourceStringTable.ReadString(2277001) + Convert.ToString(loSettlements.Rows[lnPosition]["PARAMETER2"]) + ResourceStringTable.ReadString(168322);
                        lcCategoryexcept = lcCategoryexcept + ResourceStringTable.ReadString(2277036) + Convert.ToString(Convert.ToDouble(loSettlements.Rows[lnPosition][ResourceStringTable.ReadString(167962)])) + ResourceStringTable.ReadString(17334);
                        llexception = true;

                    }
                    else
                    {
                        if (llcategory == true)
                        {

                            lcCategoryfilter = lcCategoryfilter + ResourceStringTable.ReadString(391);
                        }
                        else
                        {
                            lcCategoryfilter = lcCategoryfilter + ResourceStringTable.ReadString(403);
                        }
                        lcCategoryfilter = lcCategoryfilter + ResourceStringTable.ReadString(2277071) + Convert.ToString(loSettlements.Rows[lnPosition]["PARAMETER1"]) + ResourceStringTable.ReadString(168322);
                        lcCategoryfilter = lcCategoryfilter + ResourceStringTable.ReadString(2277108) + Convert.ToString(loSettlements.Rows[lnPosition]["PARAMETER2"]) + ResourceStringTable.ReadString(168322);
                        lcCategoryfilter = lcCategoryfilter + ResourceStringTable.ReadString(2277139) + Convert.ToString(Convert.ToDouble(loSettlements.Rows[lnPosition][ResourceStringTable.ReadString(167962)])) + ResourceStringTable.ReadString(17334);
                        llcategory = true;

                    }

                }

                //To check whether categoty is empty
                if (lcCategoryfilter == string.Empty)
                {
                    // A string with no clauses gets its own default text instead of the
                    // separator-and-clause form.
                    lcCategoryfilter = lcCategoryfilter + ResourceStringTable.ReadString(2277170);
                }

                if (lcCategoryexcept == string.Empty)
                {
                    lcCategoryexcept = lcCategoryexcept + ResourceStringTable.ReadString(2277308);
                }

                // The closing text is appended only when at least one clause was added, so a
                // default string is left as it is.
                if (llexception == true)
                {
                    lcCategoryexcept = lcCategoryexcept + ResourceStringTable.ReadString(17334);
                }

                if (llcategory == true)
                {
                    lcCategoryfilter = lcCategoryfilter + ResourceStringTable.ReadString(17334);
                }

                // The settlement rows are no longer needed once both strings are built.
                loSettlements.Clear();


                DataTable loOpenposition = new DataTable();
                // Only the client code and the two clause strings are passed. The remaining
                // filters are empty, and the final argument is true.
                loOpenposition = loTranpos.cashplusfonetoutstandingposition((tlOnlySummary == true ? 13 : 1), tcClientcode, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, lcCategoryfilter, lcCategoryexcept, loVelmera, string.Empty, true);
                if (loVelmera.gcErrormessage.Substring(0, 2) != loVelmera.getMessage(0))
                {
                    return null;
                }

                // ToTable returns a new DataTable holding the rows as the default view presents
                // them.
                return loOpenposition.DefaultView.ToTable();

            }
            catch (Exception exc)
            {
                string lcLinenumber = string.Empty;
                // The line marker is read only when the stack trace ends in ':line <digits>'. It
                // takes the text after the first ':line ' occurrence.
                if (Regex.IsMatch(exc.StackTrace, @":line (\d+)$"))
                {
                    if (Regex.Match(exc.StackTrace, @":line (\d+)$").Index > 0)
                    {
                        lcLinenumber = exc.StackTrace.Substring(exc.StackTrace.IndexOf(@":line", 0) + 6);
                    }
                }

                loVelmera.gcErrormessage = "Message : " + exc.Message + Environment.NewLine + "Method Name : " + MethodBase.GetCurrentMethod().Name + "[" + lcLinenumber + "]";
                // The error text and stack trace go to the error log under this method's name.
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
