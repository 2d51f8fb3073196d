/*
 * Builds an Oracle query over settlement records and returns the matching rows as a DataTable,
 * reporting its outcome through the error-message field of the passed Velmera.branomex object.
 * getSettlementmaster first adds exchange, book-type, settlement and date conditions to a filter
 * string. It then joins resource-table fragments into the full SQL for the chosen selection mode.
 * The query runs on that object's shared connection, and the mode and the filled inputs decide
 * whether an empty result becomes null or an empty table. The two private helpers do the fragment
 * joining and the quote escaping, and the method never executes SQL built any other way.
 */
namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// This method will return settlement master for given exchangecode, exchangeboardtype, settlementnumber and settlementdate.
        /// </summary>
        /// <param name="tnDatasessionid">datasession id</param>
        /// <param name="loVelmera">velmera class</param>
        /// <returns>Datatable containing list of settlement with opentime, closetime, workdate, start and end times</returns>
        public System.Data.DataTable getSettlementmaster(int tnDatasessionid, int tnAngleselection, string tcExchangecode, string tcBooktypecode, int tnSettlement, System.DateTime tdTransactiondate, Velmera.branomex loVelmera)
        {
            // Only a 32-bit process on a 64-bit OS is refused; on a 32-bit OS the query goes
            // ahead. This return comes before the try block, so the connection state is left as it
            // was.
            if (System.Environment.Is64BitOperatingSystem == true)
            {
                if (System.Environment.Is64BitProcess == false)
                {
                    loVelmera.gcErrormessage = "Program is running on 32 bit mode, it should run on 64 bit mode";
                    return null;
                }
            }
            string lcSql = string.Empty;
            System.Data.DataTable loDatatable = new System.Data.DataTable();
            string lcCustomefilter = string.Empty;
            // These are resource-table ids, read in array order by appendResourcestrings.
            // laSelectcolumns supplies the column list shared by every case except 1, and
            // laClosing supplies the closing text each of those cases appends last.
            int[] laSelectcolumns = { 1614065, 1614138, 1614219, 1614312, 1613588, 1614425, 1614502, 1614565, 1613805, 1614654, 1614723, 1614812, 1614905, 1614994, 1615087, 1615180, 1615269, 1615350, 1615431, 1615512, 1615593, 1615674, 1615743, 1615852, 1615949, 1616046 };
            int[] laClosing = { 96987, 1616542, 1616589, 1616638 };
            try
            {
                // Only a non-empty code adds its condition, so an empty code leaves that column
                // unfiltered. The value goes through escapeSqlliteral because it is spliced
                // straight into the literal.
                if (tcExchangecode != string.Empty)
                {
                    lcCustomefilter = " and em.exchangecode = '" + escapeSqlliteral(tcExchangecode) + "' ";
                }
                if (tcBooktypecode != string.Empty)
                {
                    lcCustomefilter = lcCustomefilter + " and em.booktypecode = '" + escapeSqlliteral(tcBooktypecode) + "' ";
                }
                if (tcExchangecode == string.Empty || tcBooktypecode == string.Empty)
                {
                    if (tnAngleselection == 10)
                    {
                        loVelmera.gcErrormessage = "Please select any BB";
                        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                // Only the modes listed here get settlement or date conditions in the filter.
                // Modes 1, 2, 3, 4 and 10 keep only the code conditions built above.
                if (tnAngleselection == 5 || tnAngleselection == 6 || tnAngleselection == 7 || tnAngleselection == 8 || tnAngleselection == 9 || tnAngleselection == 99 || tnAngleselection == 11 || tnAngleselection == 60 || tnAngleselection == 88 || tnAngleselection == 89 || tnAngleselection == 98 || tnAngleselection == 509)
                {
                    if (tnAngleselection == 5)
                    {
                        if (tcExchangecode != string.Empty)
                        {
                            if (tcBooktypecode != string.Empty)
                            {
                                lcCustomefilter = string.Concat(lcCustomefilter, Brokerage.ResourceStringTable.ReadString(1612632), tnSettlement, Brokerage.ResourceStringTable.ReadString(13298));
                            }
                        }
                    }
                    else
                    {
                        if (tcExchangecode != string.Empty)
                        {
                            if (tcBooktypecode != string.Empty)
                            {
                                // The transaction date is always written as MM/dd/yyyy, so the
                                // resource fragments around it must expect that order whatever the
                                // machine's culture is.
                                lcCustomefilter = lcCustomefilter + Brokerage.ResourceStringTable.ReadString(1612671) + tdTransactiondate.ToString("MM/dd/yyyy") + Brokerage.ResourceStringTable.ReadString(6156);
                            }
                        }
                        if (tnAngleselection == 9 || tnAngleselection == 99 || tnAngleselection == 11 ||  tnAngleselection == 88 ||  tnAngleselection == 89 || tnAngleselection == 98 || tnAngleselection == 509 )
                        {
                            lcCustomefilter = lcCustomefilter + Brokerage.ResourceStringTable.ReadString(1613160) + tdTransactiondate.ToString("MM/dd/yyyy") + Brokerage.ResourceStringTable.ReadString(6156);
                            lcCustomefilter = lcCustomefilter + Brokerage.ResourceStringTable.ReadString(1613227) + tdTransactiondate.ToString("MM/dd/yyyy") + Brokerage.ResourceStringTable.ReadString(6156);
                            lcCustomefilter += Brokerage.ResourceStringTable.ReadString(1613290);
                            lcCustomefilter = lcCustomefilter + Brokerage.ResourceStringTable.ReadString(1613383) + tdTransactiondate.ToString("MM/dd/yyyy") + Brokerage.ResourceStringTable.ReadString(52417);
                        }
                        else 
                        {
                            if (tnAngleselection == 7)
                            {
                                lcCustomefilter += Brokerage.ResourceStringTable.ReadString(1612730);
                                lcCustomefilter = lcCustomefilter + Brokerage.ResourceStringTable.ReadString(1612671) + tdTransactiondate.ToString("MM/dd/yyyy") + Brokerage.ResourceStringTable.ReadString(6156);
                            }
                            else
                            {
                                lcCustomefilter += Brokerage.ResourceStringTable.ReadString(1612950);
                                lcCustomefilter = lcCustomefilter + Brokerage.ResourceStringTable.ReadString(1612671) + tdTransactiondate.ToString("MM/dd/yyyy") + Brokerage.ResourceStringTable.ReadString(6156);
                            }
                        }
                    }
                    if (tcExchangecode == string.Empty || tcBooktypecode == string.Empty)
                    {
                        if (tnAngleselection != 7 && tnAngleselection != 8 && tnAngleselection != 9 && tnAngleselection != 99 && tnAngleselection != 11 && tnAngleselection != 88 && tnAngleselection != 89 && tnAngleselection != 98 && tnAngleselection != 509)
                        {
                            loVelmera.gcErrormessage = "Please select any BB";
                            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                    }
                }
                // The switch uses the absolute value, so a negative selection picks the same query
                // as its positive value. The filter checks above compare the signed value and do
                // not match it. Any other value, such as 0 or 12, matches no case and leaves lcSql
                // empty.
                switch (System.Math.Abs(tnAngleselection))
                {
                    case 1:
                        {
                            // Mode 1 builds its own column list instead of laSelectcolumns and
                            // places the financial-year value directly before the custom filter.
                            lcSql = appendResourcestrings(lcSql, 1613434, 1613515, 1613588, 1613665, 1613740, 1613805, 1613874, 169034);
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1613941), loVelmera.gnFinancialyear, lcCustomefilter);
                            lcSql += Brokerage.ResourceStringTable.ReadString(1614008);
                            break;
                        }

                    // These modes share one query layout: select columns, source fragments, firm
                    // number, financial year, then the custom filter built above. Only mode 11
                    // leaves out the 1614008 fragment.
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 11:
                    case 60:
                        {
                            lcSql = appendResourcestrings(lcSql, laSelectcolumns);
                            lcSql = appendResourcestrings(lcSql, 1616131, 1616218);
                            lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(169458) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1616293), loVelmera.gnFinancialyear, Brokerage.ResourceStringTable.ReadString(13298), lcCustomefilter, Brokerage.ResourceStringTable.ReadString(13298));
                            lcSql = appendResourcestrings(lcSql, 1616360, 1616459);
                            if (tnAngleselection != 11)
                            {
                                lcSql += Brokerage.ResourceStringTable.ReadString(1614008);
                            }
                            lcSql = appendResourcestrings(lcSql, laClosing);
                            break;
                        }

                    case 10:
                        {
                            lcSql = appendResourcestrings(lcSql, laSelectcolumns);
                            lcSql = appendResourcestrings(lcSql, 1616131, 1616218);
                            lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(169458) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1616293), loVelmera.gnFinancialyear, Brokerage.ResourceStringTable.ReadString(13298), lcCustomefilter, Brokerage.ResourceStringTable.ReadString(13298));
                            lcSql = appendResourcestrings(lcSql, 1616360, 1616459);
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1618219), tnSettlement, Brokerage.ResourceStringTable.ReadString(13298));
                            lcSql = appendResourcestrings(lcSql, laClosing);
                            break;
                        }

                    // Mode 509 uses the same financial-year fragment as mode 1 and adds no
                    // firm-number condition.
                    case 509:
                        {
                            lcSql = appendResourcestrings(lcSql, laSelectcolumns);
                            lcSql = appendResourcestrings(lcSql, 1616131, 1616218);
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1613941), loVelmera.gnFinancialyear, Brokerage.ResourceStringTable.ReadString(13298), lcCustomefilter, Brokerage.ResourceStringTable.ReadString(13298));
                            lcSql = appendResourcestrings(lcSql, 1616360, 1616459, 1614008);
                            lcSql = appendResourcestrings(lcSql, laClosing);
                            break;
                        }

                    // Mode 98 uses a different source fragment set and also compares against
                    // gcFinancialyear, the string form, after its extra fragments, besides the
                    // numeric gnFinancialyear.
                    case 98:
                        {
                            lcSql = appendResourcestrings(lcSql, laSelectcolumns);
                            lcSql = appendResourcestrings(lcSql, 1616677, 1616766, 1616898);
                            lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(169458) + loVelmera.gcFirmnumber + "' ";
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1617062), loVelmera.gnFinancialyear, Brokerage.ResourceStringTable.ReadString(13298), lcCustomefilter, Brokerage.ResourceStringTable.ReadString(13298));
                            lcSql = appendResourcestrings(lcSql, 1617137, 1617244, 1617335, 1617400, 1617544);
                            lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(1617688) + loVelmera.gcFinancialyear + "' ";
                            lcSql = appendResourcestrings(lcSql, laClosing);
                            break;
                        }

                    case 88:
                    case 89:
                        {
                            lcSql = appendResourcestrings(lcSql, laSelectcolumns);
                            lcSql = appendResourcestrings(lcSql, 1616131, 1616218);
                            lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(169458) + loVelmera.gcFirmnumber + "' ";
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1446013), loVelmera.gnFinancialyear, Brokerage.ResourceStringTable.ReadString(13298), lcCustomefilter, Brokerage.ResourceStringTable.ReadString(13298));
                            lcSql = appendResourcestrings(lcSql, 1616360, 1616459);
                            if (tnAngleselection == 89)
                            {
                                lcSql += Brokerage.ResourceStringTable.ReadString(1617791);
                            }
                            else
                            {
                                lcSql += Brokerage.ResourceStringTable.ReadString(1618009);
                            }
                            lcSql = appendResourcestrings(lcSql, laClosing);
                            break;
                        }

                    // Mode 99 extends the source part with ten extra fragments and adds four more
                    // before 1614008, around the shared layout.
                    case 99:
                        {
                            lcSql = appendResourcestrings(lcSql, laSelectcolumns);
                            lcSql = appendResourcestrings(lcSql, 1616677, 1618270, 1618385, 1618521, 1618640, 1618780, 1618916, 1619027, 1619150, 1619294, 1619415);
                            lcSql = lcSql + Brokerage.ResourceStringTable.ReadString(169458) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(168322);
                            lcSql = string.Concat(lcSql, Brokerage.ResourceStringTable.ReadString(1616293), loVelmera.gnFinancialyear, Brokerage.ResourceStringTable.ReadString(13298), lcCustomefilter, Brokerage.ResourceStringTable.ReadString(13298));
                            lcSql = appendResourcestrings(lcSql, 1616360, 1616459, 1619553, 1619676, 1619791, 1619916, 1614008);
                            lcSql = appendResourcestrings(lcSql, laClosing);
                            break;
                        }
                }
                // The adapter is stored on loVelmera, so it replaces any adapter that object held
                // before. It runs on the shared connection without opening or closing it here.
                loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter(lcSql, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                // Mode 60 is the one case where no rows is not an error. It returns the empty
                // table with the message "No of records fetched - 0", while every other mode
                // returns null.
                if (loDatatable.Rows.Count == 0 && tnAngleselection != 60)
                {
                    if (tcExchangecode != string.Empty && tcBooktypecode != string.Empty)
                    {
                        // With both codes given, the book type is looked up so the message can
                        // show its stored BOOKTYPECODE. The book type is escaped again because it
                        // is spliced into this lookup's own condition text.
                        System.Data.DataTable loBooktable = this.getbooktypelookup(1, tnDatasessionid, "mm.BOOKTYPECODE BOOKTYPECODE ", Brokerage.ResourceStringTable.ReadString(1620046) + escapeSqlliteral(tcBooktypecode) + "' ", "", Brokerage.ResourceStringTable.ReadString(356258), 1, loVelmera);
                        // This goes on only when the lookup left a message starting with "In";
                        // otherwise null is returned with the lookup's message kept. A message
                        // shorter than two characters makes Substring throw, which sends control
                        // to the catch block.
                        if (loVelmera.gcErrormessage.Substring(0, 2) != "In")
                        {
                            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return null;
                        }
                        // Mode 6 filters by date, so its message names the transaction date. Other
                        // modes name the settlement number instead.
                        if (System.Math.Abs(tnAngleselection) == 6)
                        {
                            loVelmera.gcErrormessage = "Settlement dates does not exist for current financialyear, at " + tcExchangecode + Brokerage.ResourceStringTable.ReadString(13298) + System.Convert.ToString(loBooktable.Rows[0]["BOOKTYPECODE"]).Trim() + Brokerage.ResourceStringTable.ReadString(13298) + tdTransactiondate.ToString() + ".";
                        }
                        else
                        {
                            loVelmera.gcErrormessage = "Settlement dates does not exist for current financialyear, at " + tcExchangecode + Brokerage.ResourceStringTable.ReadString(13298) + System.Convert.ToString(loBooktable.Rows[0]["BOOKTYPECODE"]).Trim() + Brokerage.ResourceStringTable.ReadString(13298) + tnSettlement + ".";
                        }
                    }
                    else
                    {
                        // Modes 9, 88 and 89 get a message quoting the start date used in their
                        // filter; every other mode with a code missing gets "No data found".
                        if (tnAngleselection == 9 || tnAngleselection == 88 || tnAngleselection == 89)
                        {
                            loVelmera.gcErrormessage = "Settlement dates starting from and greater than " + tdTransactiondate.ToString("MM/dd/yyyy");
                        }
                        else
                        {
                            loVelmera.gcErrormessage = "No data found";
                        }
                    }
                    if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                else
                {
                    // When rows are found, the connection is not closed on this path, and the
                    // message holds the row count, for example "No of records fetched - 12".
                    loVelmera.gcErrormessage = "No of records fetched - " + loDatatable.Rows.Count.ToString();
                    return loDatatable;
                }
            }
            catch (System.Exception loException)
            {
                // The line number stays 0 unless the stack trace matches the resource pattern at a
                // position after its start. Val then reads the leading number from the text six
                // characters past the second marker, and gives 0 if there is none.
                int lnLinenumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(loException.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        lnLinenumber = System.Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loException.StackTrace.Substring(loException.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                loVelmera.gcErrormessage = string.Concat(Brokerage.ResourceStringTable.ReadString(16717), loException.Message, System.Environment.NewLine, Brokerage.ResourceStringTable.ReadString(16764), System.Reflection.MethodBase.GetCurrentMethod().Name, Brokerage.ResourceStringTable.ReadString(16783), lnLinenumber);
                // The failing SQL text is written to the log with the stack trace, so an exception
                // thrown by Fill can be traced to the exact query built above.
                loVelmera.WriteToErrorLog(Brokerage.ResourceStringTable.ReadString(1620506), loException.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, Brokerage.ResourceStringTable.ReadString(13298), lcSql);
                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return null;
            }
        }

        /// <summary>
        /// Fragments are appended in argument order. With no ids, the input comes back unchanged,
        /// so the callers can add groups one after another onto lcSql.
        /// </summary>
        private static string appendResourcestrings(string tcText, params int[] taIds)
        {
            foreach (int lnId in taIds)
            {
                tcText += Brokerage.ResourceStringTable.ReadString(lnId);
            }
            return tcText;
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside its SQL string literal; for example
        /// A'B becomes A''B. Null is passed through as null.
        /// </summary>
        private static string escapeSqlliteral(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
