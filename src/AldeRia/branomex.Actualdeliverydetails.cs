/*
 * Builds Oracle SELECT statements as text for book delivery details and for rights rows. It runs
 * them through an OracleDataAdapter on the shared connection held by the passed branomex object,
 * and returns the rows as a DataTable. Both public methods first require that connection to be
 * open and, on a 64-bit OS, a 64-bit process; otherwise they set gcErrormessage and return null.
 * Filters are concatenated from parameters and session fields on that object, with values placed
 * inside quotes passed through EscapeSqlText, while other parts of each statement are read from
 * ResourceStringTable. On any exception the shared connection is closed, the error is logged with
 * the SQL text built so far, and null is returned.
 */
using System;

using System.Data;
using Oracle.DataAccess.Client;
using Chilkat;

using System.Security.AccessControl;
using Velmera;
using System.Net.Mail;
using Brokerage;

namespace AldeRia
{
    public partial class branomex
    {
        /// <summary>
        /// Returns the rows for the requested book range, or null when the connection check, the
        /// 64-bit check or the query fails, with the reason left in loVelmera.gcErrormessage.
        /// tnAngleselection selects one of three statement shapes: 1 or -1, 1001 or -1001, and
        /// every other value.
        /// </summary>
        public DataTable getActualdeliverydetails(Int32 tnEntireexchange, string tcExchangecode,
                                                   Int32 tnEntirebooktype, string tcBooktypecode,
                                                   Int32 tnStartvallan, Int32 tnEndvallan, Int32 tnAngleselection,
                                                   Int32 tnDatasessionid, string tcBackend, string tcDbfalias,
                                                    string tcMainstring, Velmera.branomex loVelmera)
        {
            // Declared outside the try so the catch can pass the statement built so far to
            // WriteToErrorLog.
            string lcSqlstatement = string.Empty;

            string lcExchangecond, lcBooktypecond, lcRangecond;
            DataTable loDatatable;
            try
            {
            // The connection is not opened here, so a closed one makes this return null at once.
            // That includes a connection closed by an earlier failed call.
            if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection Error:Check The Connection String";
                    return null;
               }
            // A 32-bit OS skips this check. Only a 32-bit process on a 64-bit OS is rejected, and
            // that path also closes the shared connection.
            if ((Environment.Is64BitOperatingSystem))
            {
                if ((Environment.Is64BitProcess==false))
                {
                    loVelmera.gcErrormessage = "Please Run this Application in 64 Bit Mode";
                    if ((loVelmera.gcConn.State == ConnectionState.Open)) { loVelmera.gcConn.Close(); }
                    return null;
                }
            }

                lcExchangecond = string.Empty;
                lcBooktypecond = string.Empty;
                lcRangecond = string.Empty;
                loDatatable = new DataTable();


                // The exchange filter applies only when tnEntireexchange is 0; any other value
                // means all exchanges and yields an empty condition.
                lcExchangecond = ((tnEntireexchange == 0) ? " and Exchtab.Exch_code='" + EscapeSqlText(tcExchangecode) + "'" : "");
                // Compares the concatenated exchange and location codes, and is used only when
                // both "entire" flags are 0. Otherwise the condition is a single space.
                lcBooktypecond = (((tnEntireexchange == 0) && (tnEntirebooktype == 0)) ? " and Bookhdr.Exch_Code||Bookhdr.Location_Code= '" + EscapeSqlText(tcBooktypecode) + "'" : " ");
                lcRangecond = "";

                // Only exactly 1001 uses tcMainstring as the range condition; -1001 still gets a
                // Book_No range here. Example: start 5, end 5 gives " and Bookhdr.Book_No=5 ",
                // while start 5, end 9 gives " and Bookhdr.Book_No between 5 and 9".
                if ((!tnAngleselection.Equals(1001)))
                {
                    if (tnStartvallan == tnEndvallan)
                    {
                       lcRangecond = " and Bookhdr.Book_No=" + tnStartvallan + " ";
                    }
                    else
                    {
                       lcRangecond = " and Bookhdr.Book_No between " + tnStartvallan + " " +
                                      "and " + tnEndvallan;
                    }
                }
                else
                {
                    // tcMainstring is inserted as raw SQL text, so it must already be a complete
                    // condition that begins with its own "and".
                    lcRangecond = tcMainstring;
                }

                string lcNewwherecond = string.Empty;
                // The branch restriction is added only when gcBranchid starts with "8" and is not
                // "8000"; every other branch id gets no extra condition. An empty gcBranchid makes
                // Substring throw, which ends in the catch and a null result.
                if(loVelmera.gcBranchid.Substring(0, 1) == "8")
                {
                    if (loVelmera.gcBranchid != "8000")
                    {
                        if (loVelmera.gnSubho == 1)
                        {
                        Int32 i = 0;

                        // Up to 75 sub-branch codes, or any number under individual login, are
                        // listed inline. Larger sets are restricted instead through a subquery on
                        // firmuserallocations for the current firm and user.
                        if (loVelmera.gaSubbranchho.Length<=75 || loVelmera.gnIndividuallogin==1)
                        {
                            lcNewwherecond = " and  Exchtab.Exch_Code||Company_Code in ( ";
                            i = 0;
                            // Each code is escaped and quoted, and a comma is written only when
                            // the next entry is non-blank. At the first blank entry after a code,
                            // ")" is written and the loop stops, so blank entries mark the end of
                            // the used part of gaSubbranchho. Example: {"A1","B2",""} gives " and
                            // Exchtab.Exch_Code||Company_Code in (  'A1', 'B2')".
                            for (i = 0; i <= loVelmera.gaSubbranchho.Length - 1; i++)
                            {
                                lcNewwherecond = lcNewwherecond + " '" + EscapeSqlText(loVelmera.gaSubbranchho[i]) + "'";
                                if ((i + 1 <= loVelmera.gaSubbranchho.Length - 1))
                                {

                                    if (loVelmera.gaSubbranchho[i+1].Trim() != string.Empty)
                                    {
                                        lcNewwherecond = lcNewwherecond + ",";
                                    }

                                    else
                                    {
                                        lcNewwherecond = lcNewwherecond + ")";
                                        break;
                                    }

                                }
                            }

                        }
                        else
                        {
                            lcNewwherecond = lcNewwherecond + "and Exchtab.Exch_Code in ";
                            lcNewwherecond = lcNewwherecond + "(Select Exch_Code from firmuserallocations where 1=1 ";
                            lcNewwherecond = lcNewwherecond + "and Firm_number='" + EscapeSqlText(loVelmera.gcFirmnumber) + "'";
                            lcNewwherecond = lcNewwherecond + "and User_Id='" + EscapeSqlText(loVelmera.gcUserid) + "')";
                        }
                        }
                        else
                        {
                            // When gnSubho is not 1, the restriction is a resource fragment
                            // completed with the escaped gcBranchcode and a closing quote.
                            lcNewwherecond = ResourceStringTable.ReadString(1422117) + EscapeSqlText(loVelmera.gcBranchcode) + "'";
                        }

                    }
                }

                // 0001 is just 1, so both 1 and -1 take this shape. It uses tcExchangecode,
                // tcBooktypecode and tnStartvallan directly, ignoring the "entire" flags,
                // lcRangecond and tnEndvallan, and then appends the branch restriction and
                // tcMainstring.
                if (Math.Abs(tnAngleselection) == 0001)
                {
                    lcSqlstatement = " SELECT Bookhdr.Exch_Code,";
                    lcSqlstatement = lcSqlstatement + " Bookhdr.Location_Code,";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422304);
                    lcSqlstatement = lcSqlstatement + " Where Exchtab.Exch_Code=Bookhdr.Exch_Code ";
                    lcSqlstatement = lcSqlstatement + " and Bookhdr.Firm_Number='" + EscapeSqlText(loVelmera.gcFirmnumber) + "'";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422497) + EscapeSqlText(tcExchangecode) + "'";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422560) + EscapeSqlText(tcBooktypecode) + "'";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422623) + tnStartvallan + " ";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422680) + lcNewwherecond + tcMainstring;
                }

                else if (Math.Abs(tnAngleselection) == 1001)
                {
                    // Used for 1001 or -1001. It adds Book_No and a constant 'Firm Rights' Remarks
                    // column, then filters only by firm, lcRangecond and the branch restriction;
                    // the exchange and book type conditions are not used here.
                    lcSqlstatement = " SELECT Bookhdr.Exch_Code,";
                    lcSqlstatement = lcSqlstatement + " Bookhdr.Location_Code,";
                    lcSqlstatement = lcSqlstatement + " Bookhdr.Book_No as Book_NO,";
                    lcSqlstatement = lcSqlstatement + " 'Firm Rights' as Remarks,";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422901);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422978);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423047);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423140);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423245);
                    lcSqlstatement = lcSqlstatement + " Where Exchtab.Exch_Code=Bookhdr.Exch_Code ";
                    lcSqlstatement = lcSqlstatement + " and Bookhdr.Firm_Number='" + EscapeSqlText(loVelmera.gcFirmnumber) + "'";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422680) + lcRangecond + lcNewwherecond;
                }

                else
                {
                    // Used for every other value. The leading columns match the 1001 shape, with a
                    // different fragment after them, and every filter piece is appended in order:
                    // exchange, book type, range, branch restriction, then tcMainstring.
                    lcSqlstatement = " SELECT Bookhdr.Exch_Code,";
                    lcSqlstatement = lcSqlstatement + " Bookhdr.Location_Code,";
                    lcSqlstatement = lcSqlstatement + " Bookhdr.Book_No as Book_NO,";
                    lcSqlstatement = lcSqlstatement + " 'Firm Rights' as Remarks,";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422901);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423324);
                    lcSqlstatement = lcSqlstatement + " Where Exchtab.Exch_Code=Bookhdr.Exch_Code ";
                    lcSqlstatement = lcSqlstatement + " and Bookhdr.Firm_Number='" + EscapeSqlText(loVelmera.gcFirmnumber) + "'";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1422680);
                    lcSqlstatement = lcSqlstatement + lcExchangecond + lcBooktypecond + lcRangecond + lcNewwherecond + tcMainstring;
                }

                // The adapter is stored on the shared object, replacing any earlier one. Fill runs
                // on the already-open connection and leaves it open.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDatatable);
                
                // Success also writes to gcErrormessage, for example "RESULTSET:3" for three rows,
                // so callers must read this field as a status and not only as error text.
                loVelmera.gcErrormessage = "RESULTSET:" + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception ex)
            {
                int lnStartindex = 0;
                 
                // Without RegexOptions.Multiline, $ matches only at the end of the trace or before
                // a final newline. So this finds the line number of the last frame, and only when
                // the trace carries line information; otherwise 0 is reported.
                if(System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line (?<line>\d+)$"))
                    {
                        if(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (?<line>\d+)$").Index > 0)
                        {
                            lnStartindex = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (?<line>\d+)$").Groups["line"].Value);
                        }
                    }
                loVelmera.gcErrormessage = "Error" + ex.Message + Environment.NewLine + "Position" +
                System.Reflection.MethodBase.GetCurrentMethod().Name + ":LineNumber:" + lnStartindex;
                // Closing here means every later call through the same object returns the
                // connection error until the caller reopens the connection.
                if ((loVelmera.gcConn.State == ConnectionState.Open)) { loVelmera.gcConn.Close(); }
                loVelmera.WriteToErrorLog("Actualdelivery-getActualdeliverydetails", ex.StackTrace,     loVelmera.gcErrormessage, 
                                          loVelmera.gcFirmnumber, loVelmera.gcUserid+loVelmera.gcLoginipaddress,lcSqlstatement);
                   return null;
            }
            }

        /// <summary>
        /// Returns distinct exchange, location and book number rows from Actrights, or null on the
        /// same connection and 64-bit failures as getActualdeliverydetails. tnAngleselection 1
        /// filters by the session's gcUserid, 2 filters by tcOperator, and any other value uses
        /// neither; tcOperator is read only in case 2.
        /// </summary>
        public DataTable getFirmrights(Int32 tnAngleselection,string tcOperator, Velmera.branomex Velmera )
        {
            DataTable loDatatable = new DataTable();
            string lcSqlstatement = string.Empty;

            try
            {
            if (Velmera.gcConn.State != ConnectionState.Open)
                {
                    Velmera.gcErrormessage = "Connection Error:Check The Connection String";
                    return null;
            }
            if ((Environment.Is64BitOperatingSystem))
            {
                if ((Environment.Is64BitProcess==false))
                {
                    Velmera.gcErrormessage = "Please Run this Application in 64 Bit Mode";
                    if ((Velmera.gcConn.State == ConnectionState.Open)) { Velmera.gcConn.Close(); }
                    return null;
                }
            }

                if (tnAngleselection == 1)
                {
                    lcSqlstatement = "Select Distinct Actrights.Exch_Code," +
                                 "Actrights.Location_Code," +
                                 "Actrights.Book_No ";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423535);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423626);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423762) + EscapeSqlText(Velmera.gcUserid) + "'";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423821);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423888);
                    // Fragment 96987 is shared by cases 1 and 2, and fragment 1423626 by case 1
                    // and the default case, so editing either resource changes more than one
                    // query.
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(96987);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424009);
                }
                else if (tnAngleselection == 2)
                {
                    lcSqlstatement = "Select Distinct Actrights.Exch_Code," +
                                 "Actrights.Location_Code," +
                                 "Actrights.Book_No ";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424074);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424238);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424339);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424428);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424499);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424626) + EscapeSqlText(tcOperator) + "'";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(96987);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424691);

                }
                else
                {
                    lcSqlstatement = "Select Distinct Actrights.Exch_Code," +
                                "Actrights.Location_Code,"+
                                "Actrights.Book_No ";
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424708);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424801);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424886);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1423626);
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(1424969);
                }

                Velmera.moDataadapter = new OracleDataAdapter(lcSqlstatement, Velmera.gcConn);
                Velmera.moDataadapter.Fill(loDatatable);
                Velmera.gcErrormessage = "RESULTSET:" + loDatatable.Rows.Count.ToString();
                return loDatatable;
            }
            catch (Exception ex)
            {
                string lcLinenumber = string.Empty;
                if(System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line (?<line>\d+)$"))
                    {
                        if(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (?<line>\d+)$").Index > 0)
                        {
                            lcLinenumber = (ex.StackTrace.Substring(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (?<line>\d+)$").Index + 6));
                        }
                    }
                Velmera.gcErrormessage = "Error" + ex.Message + Environment.NewLine + "Position" +
                System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber;
                if ((Velmera.gcConn.State == ConnectionState.Open)) { Velmera.gcConn.Close(); }
                Velmera.WriteToErrorLog("Actualdelivery-getFirmrights", ex.StackTrace, Velmera.gcErrormessage, 
                                        Velmera.gcFirmnumber,
                                        Velmera.gcUserid + Velmera.gcLoginipaddress, lcSqlstatement);
                 return null;
            }
        }
        
        /// <summary>
        /// Rewrites lcbookstatus one character at a time. Its first character selects a rotation of
        /// the first table and is dropped; each later character is looked up in the second table
        /// and replaced by the character at the same position in the rotated first table. Any
        /// failure, including empty or null input, is logged, closes the shared connection and
        /// returns null.
        /// </summary>
        private string TranslateCode(string lcbookstatus, Int32 lnAngleselection, Velmera.branomex Velmera)
        {
            
            try
            {
                String lcBookstring, lcAgainstbookstring, lcActualfound;
                int lnWherecond, lnStrlen, lnJ;
                string lcSubstr;
                Int32 lnPosition;
                string lcUppersubstr;
                
               lcBookstring = null;
               lcAgainstbookstring = null;
               lnWherecond = 0;
               lnStrlen = 0;
               lnJ = 0;
               lcSubstr = null;
               lnPosition = 0;
               lcActualfound = null;
               lcUppersubstr = null;

                lcBookstring = "Aa AaAaAaA  --_9090*conkqerAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAaAA";
                lcAgainstbookstring = "8WKQFESJ7D6NLVTHCY5PA3RZ9MUO4GI20BX1-_  * AB";
                // InStr is 1-based and returns 0 when the character is absent, and the Binary
                // comparison makes the lookup case-sensitive.
                lnWherecond = Microsoft.VisualBasic.Strings.InStr(lcBookstring, lcbookstatus.Substring(0, 1),
                              Microsoft.VisualBasic.CompareMethod.Binary);

                // Doubling the table lets the 59-character slice below wrap past the end instead
                // of running out. If the first character is not found, the slice is skipped and
                // the whole doubled table is used without rotation.
                lcBookstring = lcBookstring + lcBookstring;
                

	            if ((lnWherecond>0)){
		            // Example: a first character found at position 3 yields a key that starts at
		            // the table's third character, so key position 1 corresponds to original
		            // position 3.
		            lcBookstring = lcBookstring.Substring((lnWherecond-1), 59);
	
	            }

            lcSubstr = "";

            // Len minus 1 counts the characters after the first one, and the loop reads indices 1
            // through that count. A one-character input therefore gives an empty result.
            lnStrlen = Microsoft.VisualBasic.Strings.Len(lcbookstatus) - 1;

            lnJ = 1;

            for(lnJ=1; lnJ<=lnStrlen; lnJ++){
	            // Each character is uppercased before lookup, and characters not found in the
	            // second table pass through uppercased. Example: a character at position 10 of the
	            // second table becomes character 10 of the rotated key.
	            lcUppersubstr = Microsoft.VisualBasic.Strings.UCase(lcbookstatus.Substring(lnJ,1));
	            lnPosition = Microsoft.VisualBasic.Strings.InStr(lcAgainstbookstring, lcUppersubstr,Microsoft.VisualBasic.CompareMethod.Binary);
	            	            
	            if ((lnPosition != 0)){
		            lcActualfound = lcBookstring.Substring(lnPosition -1, 1);
	            }
	            else{
		            lcActualfound = lcUppersubstr;
	            }
	            lcSubstr = lcSubstr + lcActualfound;
            }

            
            // The comparison uses the trimmed result, but a result outside these four words is
            // returned untrimmed.
            if (Microsoft.VisualBasic.Strings.Trim(lcSubstr) == "Issued" ||
                Microsoft.VisualBasic.Strings.Trim(lcSubstr) == "Returned" ||
                Microsoft.VisualBasic.Strings.Trim(lcSubstr) == "Used" ||
                Microsoft.VisualBasic.Strings.Trim(lcSubstr) == "Cancelled")
            {
                
                // The four exact, case-sensitive results are replaced by fixed display texts
                // before being returned.
                switch (lcSubstr.Trim())
                {
                    case "Issued":
                        lcSubstr = "Not Issued";
                        break;
                    case "Returned":
                        lcSubstr = "Not Returned";
                        break;
                    case "Used":
                        lcSubstr = "Active";
                        break;
                    case "Cancelled":
                        lcSubstr = "Not Canceled";
                        break;
                    default:
                        lcSubstr = lcSubstr ?? "";
                        break;
                }
            }
            else
            {
                return lcSubstr;
            }
          return lcSubstr;
                
           }
                catch (Exception ex)
                {
                    Int32 lnErrordata = 0;
                     if(System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, @":line (?<line>\d+)$"))
                        {
                            if(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (?<line>\d+)$").Index > 0)
                            {
                                lnErrordata = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, @":line (?<line>\d+)$").Groups["line"].Value);
                            }
                        }
                    Velmera.gcErrormessage = "Error" + ex.Message + Environment.NewLine + "Position" +
                    System.Reflection.MethodBase.GetCurrentMethod().Name + ":LineNumber:" + lnErrordata;
                    // Closing the shared connection here means a failure in this helper also makes
                    // later queries through the same object return the connection error.
                    if ((Velmera.gcConn.State == ConnectionState.Open)) { Velmera.gcConn.Close(); }
                    Velmera.WriteToErrorLog("Upload-fetchinvertedrights", ex.StackTrace, Velmera.gcErrormessage, Velmera.gcFirmnumber,
                                             Velmera.gcUserid + Velmera.gcLoginipaddress, "");
                    return null;
                }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a '...' SQL literal; for example,
        /// O'Neil becomes O''Neil. Null returns null, which C# concatenation treats as empty, so
        /// the literal becomes ''.
        /// </summary>
        private static string EscapeSqlText(string tcValue)
        {
            return tcValue == null ? null : tcValue.Replace("'", "''");
        }
    }
}
