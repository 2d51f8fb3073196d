/*
 * Builds a bill summary table for one transaction date. It reads the settlement master for that
 * date and can resolve a single client code. The settlements that pass the exchange filter become
 * a filter string that AldeRia.branomex.Billsummary takes. The Velmera.branomex object carries the
 * shared state: gcConn must already be open, and gcErrormessage holds both the status each AldeRia
 * call leaves and the messages set here. Failures return null, and gcConn is closed if it is open;
 * the success path closes it too.
 */
using System;
using System.Data;
using Brokerage;

namespace Clientbill
{
    public class Clientbill
    {


        public Clientbill()
        {


        }


        /// <summary>
        /// Returns null on failure, or on success a new table copied from the bill data's default
        /// view. When tnEntireExchange is 1, all exchanges are kept. Otherwise a settlement is kept
        /// only if its exchange column equals tcExchange, ignoring case and surrounding spaces. A
        /// null or blank tcClientcode adds no client condition.
        /// </summary>
        public DataTable getclientbill( DateTime tdTransactiondate,  Velmera.branomex loVelmera,
        AldeRia.branomex loAldeRia,Cytarel.branomex Ldmaster, int tnEntireclient, string tcClientcode,
int tnEntireExchange, string tcExchange)
        {
          
            // Stays null; it is only handed to the error log in the catch block.
            string lcRowData = null;

            DataTable ldtBilldata=new DataTable();
            

            
            try
            {
                // The caller must open gcConn beforehand, because nothing here opens it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected, and the connection is closed before
                // returning.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    if (Environment.Is64BitProcess == false)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                }

                DataTable ldtSettlementmaster = new DataTable(), ldtClientdetail;
                ldtSettlementmaster = loAldeRia.getSettlementmaster(1, 9, "", "", 0, tdTransactiondate, loVelmera);
                // The same status test follows every data call: the first two characters of
                // gcErrormessage must equal resource string 167779. If they don't, the callee's
                // message is left in place for the caller.
                if (loVelmera.gcErrormessage.Substring(0, 2) != ResourceStringTable.ReadString(167779))
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                // An empty settlement master for the date counts as a failure, with its own
                // message.
                if (ldtSettlementmaster.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2276828);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }

                string lcClientcode = String.Empty;
                if (tcClientcode != null)
                {
                    // Single quotes in the code are doubled before it is embedded in the lookup
                    // condition text.
                    if (tcClientcode.Trim().Length > 0)
                    {
                        ldtClientdetail = new DataTable();
                        ldtClientdetail = loAldeRia.getClientlisttable(17, 1, ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(1965578) + tcClientcode.Replace("'", "''") + ResourceStringTable.ReadString(386), ResourceStringTable.ReadString(13298), ResourceStringTable.ReadString(356258), loVelmera);
                        if (loVelmera.gcErrormessage.Substring(0, 2) != ResourceStringTable.ReadString(167779))
                        {
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                                loVelmera.gcConn.Close();
                            return null;
                        }
                        if (ldtClientdetail.Rows.Count == 0)
                        {
                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(1965623) + tcClientcode + ResourceStringTable.ReadString(1965654);
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                                loVelmera.gcConn.Close();
                            return null;
                        }
                        // The code read from the first row of the lookup result, not tcClientcode,
                        // is the one later added to the filter.
                        lcClientcode = Convert.ToString(ldtClientdetail.Rows[0][ResourceStringTable.ReadString(355584)]);
                    }
                }

                // llFirst records whether any settlement has been appended. It chooses which
                // resource text opens each segment, and it gates both the closing text and the
                // client condition.
                bool llFirst = false;
                string lcInclause = string.Empty;
                int lnI;
                for (lnI = 0; lnI <= ldtSettlementmaster.Rows.Count - 1; lnI++)
                {
                    // For example, a tcExchange of " abc " matches a row whose exchange column
                    // holds "ABC".
                    if (tnEntireExchange != 1 && !string.Equals(Convert.ToString(ldtSettlementmaster.Rows[lnI][ResourceStringTable.ReadString(353711)]).Trim(), (tcExchange ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (llFirst)
                    {
                        lcInclause = lcInclause + ResourceStringTable.ReadString(391);
                    }
                    else
                    {
                        lcInclause = lcInclause + ResourceStringTable.ReadString(403);
                    }


                    // Each segment wraps three column values of the row in resource text. The
                    // third value is parsed to double and written back, so a stored 12.50 appears
                    // as 12.5 where the culture uses a dot decimal separator.
                    lcInclause = lcInclause + ResourceStringTable.ReadString(2744836) + Convert.ToString(ldtSettlementmaster.Rows[lnI][ResourceStringTable.ReadString(353711)]) + ResourceStringTable.ReadString(168322);
                    lcInclause = lcInclause + ResourceStringTable.ReadString(2744877) + Convert.ToString(ldtSettlementmaster.Rows[lnI][ResourceStringTable.ReadString(2276941)]) + ResourceStringTable.ReadString(168322);
                    lcInclause = lcInclause + ResourceStringTable.ReadString(2744914) + Convert.ToString(Convert.ToDouble(ldtSettlementmaster.Rows[lnI][ResourceStringTable.ReadString(167962)])) + ResourceStringTable.ReadString(17334);
                    llFirst = true;
                }

                // The closing text is added only when at least one segment exists; with none,
                // lcInclause stays empty.
                if (llFirst)
                {
                    lcInclause = lcInclause + ResourceStringTable.ReadString(17334);
                }

                // If no settlement matched, the client condition is dropped as well, because it
                // depends on llFirst.
                if (llFirst && lcClientcode.Trim().Length > 0)
                    lcInclause = lcInclause + " and b.clientcode = '" + lcClientcode + ResourceStringTable.ReadString(386);

                ldtSettlementmaster.Clear();

                int lnAngleselection = 1;


                // The three replacements run in order, so each one acts on the result of the
                // previous one. Billsummary receives both the unaltered lcInclause and this
                // altered copy.
                string lcInclausetmp = lcInclause.Replace(ResourceStringTable.ReadString(167839), ResourceStringTable.ReadString(773235));

                lcInclausetmp = lcInclausetmp.Replace(ResourceStringTable.ReadString(353711), ResourceStringTable.ReadString(167811));
                lcInclausetmp = lcInclausetmp.Replace(ResourceStringTable.ReadString(353662), ResourceStringTable.ReadString(167762));


                ldtBilldata = loAldeRia.Billsummary(String.Empty, 0, String.Empty, 0, lnAngleselection, lcInclause, lcInclausetmp, tdTransactiondate, loVelmera);
                if (loVelmera.gcErrormessage.Substring(0, 2) != ResourceStringTable.ReadString(167779))
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                // On success, gcErrormessage becomes a resource prefix followed by the row count.
                // For example, 42 rows give the prefix then "42".
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16686) + Convert.ToString(ldtBilldata.Rows.Count);
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();




                return ldtBilldata.DefaultView.ToTable();

            }
            catch (Exception ex)
            {
                // Marker text in the stack trace is located with a resource pattern. Index > 0
                // requires that the match not sit at the very start of the trace; otherwise
                // lcLinenumber stays empty.
                string lcLinenumber = String.Empty;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // The substring starts six characters past the beginning of the found
                        // marker.
                        lcLinenumber = ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }
                }
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber;
                // The composed message is logged, then the connection is closed and null is
                // returned.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, string.Empty, ResourceStringTable.ReadString(13298), lcRowData);

                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                return null;
            }
        }
    }
}
