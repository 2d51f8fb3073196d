/*
 * Fetches trade records for one client on a transaction date. It reads the settlement master for
 * that date and splits it into two filter strings. Rows whose type column equals one of three
 * resource strings go into lcExclause, and all other rows go into lcInclause. Both strings,
 * together with tcClientcode, are passed to tranposplus.cashplusfotransaction. Velmera.branomex
 * supplies gcConn, which must be open on entry, and gcErrormessage, whose first two characters are
 * checked after each call.
 */
using System;
using System.Data;
using Brokerage;

namespace tradeconfirm
{
    public class confirmation
    {


        public confirmation( )
        {


        }


        /// <summary>
        /// Returns null on failure, otherwise a new table copied from the trade data's default
        /// view. Unlike the bill method, the client lookup here runs even for a null code, which
        /// becomes an empty string in the condition.
        /// </summary>
        public DataTable Tradedetails( DateTime tdTransactiondate,  Velmera.branomex loVelmera,
        AldeRia.branomex loAldeRia ,string tcClientcode)
        {
          
            string lcRowData = null;


              // loTrans is created before the try block, so an exception from its constructor is
              // not handled by the catch below.
              tranpluspos.tranposplus loTrans = new tranpluspos.tranposplus();

              DataTable loSettlements, loClientdetail;
              bool llEquity, llFo;
              string lcInclause, lcExclause;
              int lvI;
              DataTable loTradedata;
              string lcLinenumber;
            try
            {
                // A closed connection is a precondition failure, and the method returns null at
                // once.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess==false)
                    {
                          loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                }

                loSettlements = new DataTable();
                loSettlements = loAldeRia.getSettlementmaster(1, 9, "", "", 0, tdTransactiondate, loVelmera);
                // The first two characters of gcErrormessage must match resource string 167779;
                // otherwise the method stops.
                if (loVelmera.gcErrormessage.Substring(0, 2) != ResourceStringTable.ReadString(167779))
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                // A date with no settlements is treated as a failure.
                if (loSettlements.Rows.Count == 0)
                {
                      loVelmera.gcErrormessage =ResourceStringTable.ReadString(2276828);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                loClientdetail = new DataTable();
                loClientdetail = loAldeRia.getClientlisttable(17, 1, ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(1965578) + (tcClientcode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386), ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(356258), loVelmera);
                if (loVelmera.gcErrormessage.Substring(0, 2) != ResourceStringTable.ReadString(167779))
                {
                    return null;
                }
                // If no client row is found, the message built around the raw tcClientcode is
                // reported.
                if (loClientdetail.Rows.Count == 0)
                {
                     loVelmera.gcErrormessage = ResourceStringTable.ReadString(1965623) + tcClientcode + ResourceStringTable.ReadString(1965654);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                string lcClientcode = Convert.ToString(loClientdetail.Rows[0][ResourceStringTable.ReadString(355584)]);
                // The two flags record whether lcExclause and lcInclause have received a segment
                // yet. Each flag picks the opening text for the next segment and later gates the
                // closing text.
                llEquity = false;
                llFo = false;
                lcInclause = String.Empty;
                lcExclause = String.Empty;
                for (lvI = 0; lvI <= loSettlements.Rows.Count - 1; lvI++)
                {

                    // Each row goes into exactly one of the two strings. For example, three rows
                    // typed A, B, A, where A matches a listed string, give lcExclause two segments
                    // and lcInclause one.
                    if (Convert.ToString(loSettlements.Rows[lvI][ResourceStringTable.ReadString(2276941)]) == ResourceStringTable.ReadString(167891) || Convert.ToString(loSettlements.Rows[lvI][ResourceStringTable.ReadString(2276941)]) == ResourceStringTable.ReadString(285604) || Convert.ToString(loSettlements.Rows[lvI][ResourceStringTable.ReadString(2276941)]) == ResourceStringTable.ReadString(285609))
                    {
                        if (llEquity)
                        {
                            lcExclause = lcExclause + ResourceStringTable.ReadString(391);
                        }
                        else
                        {
                            lcExclause = lcExclause + ResourceStringTable.ReadString(403);
                        }

                        // The segment carries exchange, type and a number normalised through
                        // double. Its wrapper texts come from resource ids that differ from the
                        // other branch's, so the two strings are worded differently.
                        lcExclause = lcExclause + ResourceStringTable.ReadString(2276960) + Convert.ToString(loSettlements.Rows[lvI][ResourceStringTable.ReadString(353711)]) + ResourceStringTable.ReadString(168322);
                        lcExclause = lcExclause + ResourceStringTable.ReadString(2277001) + Convert.ToString(loSettlements.Rows[lvI][ResourceStringTable.ReadString(2276941)]) + ResourceStringTable.ReadString(168322);
                        lcExclause = lcExclause + ResourceStringTable.ReadString(2277036) + Convert.ToString(Convert.ToDouble(loSettlements.Rows[lvI][ResourceStringTable.ReadString(167962)])) + ResourceStringTable.ReadString(17334);
                        llEquity = true;
                    }
                    else
                    {
                        if (llFo)
                        {
                            lcInclause = lcInclause + ResourceStringTable.ReadString(391);
                        }
                        else
                        {
                            lcInclause = lcInclause + ResourceStringTable.ReadString(403);
                        }


                        lcInclause = lcInclause + ResourceStringTable.ReadString(2277071) + Convert.ToString(loSettlements.Rows[lvI][ResourceStringTable.ReadString(353711)]) + ResourceStringTable.ReadString(168322);
                        lcInclause = lcInclause + ResourceStringTable.ReadString(2277108) + Convert.ToString(loSettlements.Rows[lvI][ResourceStringTable.ReadString(2276941)]) + ResourceStringTable.ReadString(168322);
                        lcInclause = lcInclause + ResourceStringTable.ReadString(2277139) + Convert.ToString(Convert.ToDouble(loSettlements.Rows[lvI][ResourceStringTable.ReadString(167962)]))+ ResourceStringTable.ReadString(17334);
                        llFo = true;
                    }
                    
                }
                			
				// An empty string is replaced by fallback resource text, so the callee is never
				// given an empty filter. A string is empty only when its flag is false, so the
				// fallback never receives the closing text.
				if (lcInclause == String.Empty) {
                    lcInclause += ResourceStringTable.ReadString(2277170);
				}
				
				if (lcExclause == String.Empty) {
                    lcExclause += ResourceStringTable.ReadString(2277308);
				}
				
				// The closing text is appended only to strings that actually hold segments.
				if (llEquity) {
					lcExclause = lcExclause + ResourceStringTable.ReadString(17334);
				}
				
				if (llFo) {
					lcInclause = lcInclause + ResourceStringTable.ReadString(17334);
				}

                // The settlement rows are emptied once both strings have been built.
                loSettlements.Clear();

                loTradedata = new DataTable();
                // The first argument is fixed at 1. tcClientcode is passed through as received,
                // and the two filter strings fill the include and exclude slots.
                loTradedata = loTrans.cashplusfotransaction(1, tcClientcode, ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(13298), String.Empty, String.Empty, lcInclause, lcExclause, loVelmera, 0, ResourceStringTable.ReadString(13298), 1,String.Empty,String.Empty,String.Empty,String.Empty);
                // The trade call's status is checked the same way as the earlier calls.
                if (loVelmera.gcErrormessage.Substring(0, 2) != ResourceStringTable.ReadString(167779))
                {
                    return null;
                }

             return      loTradedata.DefaultView.ToTable();
           


            }
            catch (Exception ex)
            {
                // The error handling mirrors the bill method: it extracts text following a
                // stack-trace marker when one is found past the start of the trace.
                lcLinenumber = String.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // The substring starts six characters after the position where the marker
                        // begins.
                        lcLinenumber = ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }
                }

                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber;
                
                
               // After logging, the connection is closed if it is open, and null is returned.
               loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, string.Empty, ResourceStringTable.ReadString(13298), lcRowData);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return null;
            }

        }

    }
}
