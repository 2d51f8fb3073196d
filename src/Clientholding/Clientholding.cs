/*
 * Fetches two client-level tables from a brokerage data layer: demat holdings for a transaction
 * date, and demat transactions for a date range. Each public method checks that the caller's
 * connection in loVelmera is open and that the process is 64-bit on a 64-bit OS. When a client
 * code is given, each method then looks it up through loAldeRia. Called methods report status in
 * loVelmera.gcErrormessage rather than by throwing, so each step is followed by a prefix check.
 * Failures, including caught exceptions, set that message, close the connection and return null.
 */
namespace Clientholding
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Text.RegularExpressions;

    public class Clientholding 
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the holding table for one date, or null with loVelmera.gcErrormessage set;
        /// tnEntireExch and tnEntireclient pick all exchanges or clients (1) versus the one named
        /// (0).
        /// </summary>
        public System.Data.DataTable getclientholding(System.DateTime tdTransactiondate, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, int tnEntireclient, string tcClientcode, int tnEntireExch, string tcExchange)
        {
            System.Data.DataTable ldt_Settlementmaster;
            bool isAnd;
            string sqlstring;
            int counter;
            System.Data.DataTable Dematholding;
            int dematflag;
            beneficiaryholding.benholding oDemat;
            string ErrorLine;
            string ErrorReference = null;
            System.Data.DataTable ldt_Clientlist = null;
            string lcClientCmbcode = string.Empty;
            try
            {
                // Nothing below can run without an open connection, and this early return is the
                // only one that does not try to close it.
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1);
                    return null;
                }

                if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null; //try to run this under x64 mode
                }

                // A blank client code skips the lookup, leaving lcClientCmbcode empty; with
                // tnEntireclient 0 that empty value still reaches the filter built further down.
                if (!string.IsNullOrWhiteSpace(tcClientcode))
                {
                    ldt_Clientlist = new System.Data.DataTable();
                    // The escaped client code is wrapped between two resource strings to form the
                    // lookup condition passed to getClientlisttable.
                    ldt_Clientlist = loAldeRia.getClientlisttable(17, 1, Brokerage.ResourceStringTable.ReadString(13298), Brokerage.ResourceStringTable.ReadString(13298), Brokerage.ResourceStringTable.ReadString(1965578) + EscapeSqlText(tcClientcode) + Brokerage.ResourceStringTable.ReadString(386), Brokerage.ResourceStringTable.ReadString(13298), Brokerage.ResourceStringTable.ReadString(356258), loVelmera);
                    // The lookup signals success through the first two characters of
                    // gcErrormessage, so any other prefix means it already wrote its own error
                    // text.
                    if (loVelmera.gcErrormessage.Substring(0,(2)) != Brokerage.ResourceStringTable.ReadString(167779))
                    {
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                    // An unknown client gets its own message naming the code, and the method stops
                    // before any holdings are read.
                    if (ldt_Clientlist.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1965623) + tcClientcode + Brokerage.ResourceStringTable.ReadString(1965654);
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                    // Only the first matching row is used; its value is later added to the client
                    // filter alongside the code itself.
                    lcClientCmbcode = System.Convert.ToString(ldt_Clientlist.Rows[0][Brokerage.ResourceStringTable.ReadString(355584)]);
                }

                #region Settlement Master

                ldt_Settlementmaster = new System.Data.DataTable();
                // Settlement rows for the transaction date supply the exchange, settlement and
                // numeric values that make up the holding filter.
                ldt_Settlementmaster = loAldeRia.getSettlementmaster(1, 9, "", "", 0, tdTransactiondate, loVelmera);
                if (loVelmera.gcErrormessage.Substring(0,(2)) != Brokerage.ResourceStringTable.ReadString(167779))
                {
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                if (ldt_Settlementmaster.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(2276828);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                #endregion Settlement Master
                #region Entire Exchange
                // isAnd records whether any row has been added yet, so the first clause gets a
                // different joining text from later ones.
                isAnd = false;
                sqlstring = string.Empty;
                counter = 0;
                while (counter <= ldt_Settlementmaster.Rows.Count - 1)
                {
                    // Since && binds tighter than ||, a row is used when tnEntireExch is 1, or
                    // when it is 0 and the row's exchange equals tcExchange; any other
                    // tnEntireExch value selects no rows and leaves sqlstring empty.
                    if (tnEntireExch == 0 && System.Convert.ToString(ldt_Settlementmaster.Rows[counter][Brokerage.ResourceStringTable.ReadString(353711)]) == tcExchange || tnEntireExch == 1)
                    {
                        if (isAnd == true)
                        {
                            sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(391);
                        }
                        else
                        {
                            sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(403);
                        }
                    // Each selected row adds one group made of its exchange, settlement field and
                    // numeric value.
                    sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(2743880) + System.Convert.ToString(ldt_Settlementmaster.Rows[counter][Brokerage.ResourceStringTable.ReadString(353711)]) + Brokerage.ResourceStringTable.ReadString(168322);
                    sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(2743917) + System.Convert.ToString(ldt_Settlementmaster.Rows[counter][Brokerage.ResourceStringTable.ReadString(2276941)]) + Brokerage.ResourceStringTable.ReadString(168322);
                    sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(2743950) + System.Convert.ToString(System.Convert.ToDouble(ldt_Settlementmaster.Rows[counter][Brokerage.ResourceStringTable.ReadString(167962)])) + Brokerage.ResourceStringTable.ReadString(17334);
                    isAnd = true;
                    }
                    counter = counter + 1;
                }
                // The closing text and client clause are added only if some row matched; otherwise
                // getDematholding receives an empty filter.
                if (isAnd == true)
                {
                    sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(17334);
                    // With tnEntireclient 0 both the typed code and the looked-up combined code
                    // are added, each escaped.
                    if (tnEntireclient == 0)
                    {
                        sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(16979) + EscapeSqlText(tcClientcode) + Brokerage.ResourceStringTable.ReadString(386);
                        sqlstring = sqlstring + Brokerage.ResourceStringTable.ReadString(2744951) + EscapeSqlText(lcClientCmbcode) + Brokerage.ResourceStringTable.ReadString(1158);
                    }
                }
                #endregion Entire Exchange
                // The settlement rows are no longer needed once their values are copied into
                // sqlstring.
                ldt_Settlementmaster.Clear();

                #region Dematholding Fectching
                Dematholding = new System.Data.DataTable();
                dematflag = 1001;//1001 for call Dematholding (client holding) sp
                oDemat = new beneficiaryholding.benholding();
                // The built filter is passed as text together with the exchange choice and date.
                Dematholding = oDemat.getDematholding(dematflag, tnEntireExch, tcExchange, tdTransactiondate, loVelmera, sqlstring, 1, "", 1, "", 1, "");
                if (Dematholding == null) // getDematholding reports "Clarify - ..." and gives no table when it fails or finds nothing
                {
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                #endregion Dematholding Fectching
                // Returns a new table built from the default view rather than the table
                // getDematholding handed back. Only the failure paths above close the connection;
                // this return leaves it as it is.
                return Dematholding.DefaultView.ToTable();
            }
            catch (Exception e)
            {
                // ErrorLine stays empty unless the stack trace matches the resource pattern at a
                // position past its start.
                ErrorLine = string.Empty;
                if (Regex.IsMatch(e.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)))
                {
                    // The location text starts six characters after the first marker; if that
                    // marker is missing, IndexOf gives -1 and the text starts at offset 5.
                    if (Regex.Match(e.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index > 0)
                        ErrorLine = e.StackTrace.Substring(e.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6);
                }
                // The message combines the exception text, this method's name and the extracted
                // location, and is then passed to the error log.
                loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16717) + e.Message + System.Environment.NewLine + Brokerage.ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + Brokerage.ResourceStringTable.ReadString(629940) + ErrorLine;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, e.StackTrace, loVelmera.gcErrormessage, "", Brokerage.ResourceStringTable.ReadString(13298), ErrorReference);
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns demat transactions between tdStartdate and tdEnddate, optionally for one
        /// exchange and one client, or null with loVelmera.gcErrormessage set.
        /// </summary>
        public System.Data.DataTable getclPledgedata(Velmera.branomex loVelmera, System.DateTime tdStartdate, System.DateTime tdEnddate, AldeRia.branomex loAldeRia, int tnEntireClient, string tcClientcode, int tnEntireExch, string tcExchange)
        {
            #region Variable initialization
            string ErrorReference = null;
            beneficiaryholding.benholding oDemat = new beneficiaryholding.benholding();
            System.Data.DataTable DLtTransaction = null;
            System.Data.DataTable ldt_Clientlist = null;
            int lnDematflag;
            string lcClientCmbcode = string.Empty;
            #endregion Variable initialization

            string ErrorLine;
            try
            {
                if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1);
                    return null;
                }

                // Same 64-bit guard as in getclientholding: a 32-bit process on a 64-bit OS is
                // refused before any data access.
                if (System.Environment.Is64BitOperatingSystem && !System.Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null; //try to run this under x64 mode
                }

                // Here the client lookup only confirms that the code exists; an unknown code stops
                // the method with the same message as in getclientholding.
                if (!string.IsNullOrWhiteSpace(tcClientcode))
                {
                    ldt_Clientlist = new System.Data.DataTable();
                    ldt_Clientlist = loAldeRia.getClientlisttable(17, 1, Brokerage.ResourceStringTable.ReadString(13298), Brokerage.ResourceStringTable.ReadString(13298), Brokerage.ResourceStringTable.ReadString(1965578) + EscapeSqlText(tcClientcode) + Brokerage.ResourceStringTable.ReadString(386), Brokerage.ResourceStringTable.ReadString(13298), Brokerage.ResourceStringTable.ReadString(356258), loVelmera);
                    if (loVelmera.gcErrormessage.Substring(0,(2)) != Brokerage.ResourceStringTable.ReadString(167779))
                    {
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                    if (ldt_Clientlist.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1965623) + tcClientcode + Brokerage.ResourceStringTable.ReadString(1965654);
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                    // Assigned as in getclientholding, but the transaction call below passes the
                    // client code itself, not this value.
                    lcClientCmbcode = System.Convert.ToString(ldt_Clientlist.Rows[0][Brokerage.ResourceStringTable.ReadString(355584)]);
                }

                DLtTransaction = new System.Data.DataTable();
                // Uses the same flag value, 1001, that getclientholding passes to getDematholding.
                lnDematflag = 1001;
                // For one client the escaped code is wrapped in quotes, so AB'C is passed as
                // 'AB''C'; for all clients an empty string is passed.
                DLtTransaction = oDemat.getDematbentransaction(lnDematflag, tnEntireExch, tcExchange, tdStartdate, tdEnddate, loVelmera, "", 0, "", "", tnEntireClient == 1 ? "" : "'" + EscapeSqlText(tcClientcode) + "'", 1, "", 1, "", 1, "");

                // Unlike getclientholding, this method closes the connection on success too, so
                // callers must reopen it before the next call.
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // As in getclientholding, a new table copied from the default view is returned.
                return DLtTransaction.DefaultView.ToTable();
            }
            catch (Exception e)
            {
                // Same error handling as getclientholding: extract a location from the stack
                // trace, write the message and log, close the connection and return null.
                ErrorLine = string.Empty;
                if (Regex.IsMatch(e.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(e.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index > 0)
                        ErrorLine = e.StackTrace.Substring(e.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6);
                }
                loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16717) + e.Message + System.Environment.NewLine + Brokerage.ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + Brokerage.ResourceStringTable.ReadString(629940) + ErrorLine;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, e.StackTrace, loVelmera.gcErrormessage, "", Brokerage.ResourceStringTable.ReadString(13298), ErrorReference);
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }
    }

}
