/*
 * Builds an Oracle query that selects client bill rows for a digital-delivery report, then turns
 * each row into a report row that records the expected PDF path and whether that file exists on
 * disk. It first checks the shared connection held by the branomex object, the process bitness and
 * the bill filter, then builds WHERE fragments from client code and name ranges, the caller's
 * client filter and, for some branch ids, sub-branch or code lists. Most SQL text comes from
 * ResourceStringTable by number and is joined with these fragments. Results and errors come back
 * through the return value and gcErrormessage, and each path that finds the connection open closes
 * it before returning.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using System.IO;
using Brokerage;

namespace Billdetails
{
    public partial class clientbill
    {
        /// <summary>
        /// Returns null on any failure, with the reason left in loVelmera.gcErrormessage; on
        /// success it returns a copy of the report table. It uses the caller's connection as it is
        /// and never opens it, so each call needs a freshly opened gcConn.
        /// </summary>
        public DataTable Billdetaildigfilter(int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria,
            string tcBillfilter, string tcBackend, Velmera.branomex loVelmera, string tcStartclientcode, 
            string tcEndclientcode, string tcStartclientname, string tcEndclientname, string tcClientfilter, 
            int tnPrintbouncedcontract, int tnOnlyfailures, string tcDigitalfilter,string tcFilepath, DateTime tdTransactiondate)
        {
            // Set before the try so the catch block can log whatever command text was last built;
            // a failure before the first query is built logs an empty string.
            var lcSQLCommand = string.Empty;
            string lcClientfilter, lcSearchString, lcSubbranchfilter, lcSubbranchcodefilter,lcImage,lcFilepath;
            DataRow loDr;
            DataTable loDt,loDtreport;
            int lnSubbranchfilter, lnSubbranchcodefilter, lnI;
            try
            {
                #region Validate Oracle Connection
                // The connection must already be open. This early return leaves the connection as
                // it was, while the later early returns close it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Oracle Connection Status - Closed";
                    return null;
                }
                // A 32-bit process on a 64-bit Windows is rejected before any query runs, and the
                // connection is closed, so the caller must reopen it before trying again.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "To Operate this option Windows Desktop application should be compiled with Any CPU or x64. Please contact Technical Team";
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }
                // tcBillfilter is appended unchanged to the first query's WHERE clause at the end
                // of the filter chain, so an empty value stops the call here.
                if(string.IsNullOrEmpty(tcBillfilter))
                {
                    loVelmera.gcErrormessage = "Bill Filter Cannot Be Empty";
                    if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                    return null;
                }
                #endregion

                #region assign filter value
                lcClientfilter = string.Empty;
                // tcClientfilter must not be null: Trim on null throws, which lands in the catch
                // block and returns null.
                if (tcClientfilter.Trim() != string.Empty)
                {
                    // The word Client is replaced with the qualified column, so "Client = 'A1'"
                    // becomes "zsubscri.zsubscri = 'A1'" followed by resource fragment 1158.
                    lcClientfilter += " AND " + tcClientfilter.Replace("Client", "zsubscri.zsubscri") + ResourceStringTable.ReadString(1158);
                }

                // A range is added only when both ends are given; one bound alone is ignored.
                // Single quotes are doubled, so A'B is written as 'A''B'.
                if (!string.IsNullOrEmpty(tcStartclientcode) && !string.IsNullOrEmpty(tcEndclientcode))
                {
                    lcClientfilter += " AND zsubscri.zsubscri BETWEEN '" + tcStartclientcode.Replace("'", "''") + "' AND '" + tcEndclientcode.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(tcStartclientname) && !string.IsNullOrEmpty(tcEndclientname))
                {
                    // Only the column is uppercased; the bounds are compared exactly as passed in.
                    lcClientfilter += " AND UPPER(zsubscri.zcompname) BETWEEN '" + tcStartclientname.Replace("'", "''") + "' AND '" + tcEndclientname.Replace("'", "''") + "'";
                }
                #endregion

                #region Dataread
                loDt = new DataTable();

                lcSubbranchfilter = string.Empty;
                lcSubbranchcodefilter = string.Empty;

                // Only branch ids starting with H, other than "H-O", get branch restrictions. Any
                // other id adds none. An empty or null id makes Substring throw, which ends in the
                // catch block.
                if (loVelmera.gcBranchid.Substring(0, 1) == "H" && loVelmera.gcBranchid != "H-O")
                {
                    // With gnSubho set, the sub-branch list and possibly a code list are built;
                    // otherwise the rows are limited to the single dealer code gcBranchcode.
                    if (loVelmera.gnSubho == 1)
                    {
                        lnSubbranchfilter = 0;
                        lcSubbranchfilter = " AND (";
                        // Entries are joined with OR, and the next entry is checked first: a blank
                        // one closes the parenthesis and ends the loop. For ["B1","B2",""] this
                        // gives " AND (" + fragment + "B1'" + " OR " + fragment + "B2'" + ")".
                        for (lnSubbranchfilter = 0; lnSubbranchfilter <= loVelmera.gaSubbranchho.Length - 1; lnSubbranchfilter++)
                        {
                            lcSubbranchfilter = lcSubbranchfilter + ResourceStringTable.ReadString(286626) + loVelmera.gaSubbranchho[lnSubbranchfilter] + "'";
                            if ((lnSubbranchfilter + 1) <= loVelmera.gaSubbranchho.Length - 1)
                            {
                                if (loVelmera.gaSubbranchho[lnSubbranchfilter + 1].Trim() != string.Empty)
                                {
                                    lcSubbranchfilter = lcSubbranchfilter + " OR ";
                                }
                                else
                                {
                                    lcSubbranchfilter = lcSubbranchfilter + ")";
                                    break;
                                }
                            }
                        }

                        // Any one of these eight flags turns on the code list. The column compared
                        // is picked by the first flag set, in this order: family, sub-family,
                        // dealer, current dealer, cross dealer, team leader, introducer. The
                        // relationship flag alone falls through to zsubscri.curbranch.
                        if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 ||
                            loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 ||
                            loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 ||
                            loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                        {
                            lnSubbranchcodefilter = 0;
                            lcSubbranchcodefilter = lcSubbranchcodefilter + " AND (";
                            // The entries are joined by the same look-ahead rule as the sub-branch
                            // list: OR when the next entry is non-blank, and a closing parenthesis
                            // with a stop when it is blank.
                            for (lnSubbranchcodefilter = 0; lnSubbranchcodefilter <= loVelmera.gaSubbranchcode.Length - 1; lnSubbranchcodefilter++)
                            {
                                if (loVelmera.gnFamilyfilter == 1)
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zbilltyp.family = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "'";
                                }
                                else if (loVelmera.gnSubFamilyfilter == 1)
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zbilltyp.subfmly = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "'";
                                }
                                else if (loVelmera.gnDealerfilter == 1)
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zdealmbr.ecode = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "'";
                                }
                                else if (loVelmera.gnCurDealerfilter == 1)
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zsubscri.curch = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "'";
                                }
                                else if (loVelmera.gnCrossdealerfilter == 1)
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zdealmbr.ecode = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "' OR ( zdealmbr.ecode = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "')";
                                }
                                else if (loVelmera.gnTeamleaderfilter == 1)
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zdealmbr.faname = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "'";
                                }
                                else if (loVelmera.gnIntroducerfilter == 1)
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zsubscri.inbranch = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "'";
                                }
                                else
                                {
                                    lcSubbranchcodefilter = lcSubbranchcodefilter + " zsubscri.curbranch = '" + loVelmera.gaSubbranchcode[lnSubbranchcodefilter] + "'";
                                }

                                if (lnSubbranchcodefilter + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchcode[lnSubbranchcodefilter + 1].Trim() != string.Empty)
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + " OR ";
                                    }
                                    else
                                    {
                                        lcSubbranchcodefilter = lcSubbranchcodefilter + ")";
                                        break;
                                    }
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        lcSubbranchfilter = lcSubbranchfilter + " AND zdealmbr.ecode = '" + loVelmera.gcBranchcode + "'";
                    }

                }
                // The first query is built only when the absolute value of tnAngleselection is 1
                // or 4. For any other value lcSQLCommand stays empty when it reaches the adapter
                // below.
                if (Math.Abs(tnAngleselection) == 1 || Math.Abs(tnAngleselection) == 4)
                {                      
                    lcSearchString = string.Empty;

                    // Option -> Bounced Contract
                    if (tnPrintbouncedcontract == 1)
                    {
                        // lcImage uses the raw tcClientfilter with Client replaced by resource
                        // column 286779, not the zsubscri version built above. The bounced branch
                        // inserts it twice and the failures branch once.
                        lcImage = ResourceStringTable.ReadString(286704) + tcClientfilter.Replace("Client", ResourceStringTable.ReadString(286779)) + ResourceStringTable.ReadString(1158);

                        #region searchstring query
                        lcSearchString = lcSearchString + ResourceStringTable.ReadString(286852);
                        // The firm number is written straight into the text, as are
                        // tcDigitalfilter on the lines below and the firm number and financial
                        // year in the common query.
                        lcSearchString = lcSearchString + " AND zsubscri.campcd ='" + loVelmera.gcFirmnumber + "'";
                        lcSearchString = lcSearchString + ResourceStringTable.ReadString(287107)
                                                        + ResourceStringTable.ReadString(287182);
                        lcSearchString = lcSearchString + tcDigitalfilter + ResourceStringTable.ReadString(13298) + lcImage;
                        lcSearchString = lcSearchString + ResourceStringTable.ReadString(287318)
                                                        + ResourceStringTable.ReadString(287333);
                        lcSearchString = lcSearchString + ResourceStringTable.ReadString(287523) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287588);
                        lcSearchString = lcSearchString + tcDigitalfilter + ResourceStringTable.ReadString(13298) + lcImage;
                        lcSearchString = lcSearchString + ResourceStringTable.ReadString(17334);
                        #endregion

                    }
                    else if(tnOnlyfailures ==  1)
                    {
                        lcImage = ResourceStringTable.ReadString(286704) + tcClientfilter.Replace("Client", ResourceStringTable.ReadString(286779)) + ResourceStringTable.ReadString(1158);
                        #region searchstring query
                        lcSearchString = lcSearchString + ResourceStringTable.ReadString(286852);
                        lcSearchString = lcSearchString + " AND zsubscri.campcd ='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(287657);
                        lcSearchString = lcSearchString + tcDigitalfilter + ResourceStringTable.ReadString(287664);
                        lcSearchString = lcSearchString + ResourceStringTable.ReadString(287675) + lcImage + ResourceStringTable.ReadString(17334);
                        #endregion
                    }
                       

                    //Common Query
                    lcSQLCommand = ResourceStringTable.ReadString(287815) + ResourceStringTable.ReadString(290962)
                        + ResourceStringTable.ReadString(291039) + ResourceStringTable.ReadString(291128)
                        + ResourceStringTable.ReadString(291203) + ResourceStringTable.ReadString(291282)
                        + ResourceStringTable.ReadString(291357) + ResourceStringTable.ReadString(291432)
                        + ResourceStringTable.ReadString(288065) + ResourceStringTable.ReadString(288128)
                        + ResourceStringTable.ReadString(288203) + ResourceStringTable.ReadString(288270)
                        + ResourceStringTable.ReadString(288345) + ResourceStringTable.ReadString(288424)
                        + ResourceStringTable.ReadString(288523) + ResourceStringTable.ReadString(288606)
                        + ResourceStringTable.ReadString(291505) + ResourceStringTable.ReadString(288832)
                        + ResourceStringTable.ReadString(291610) + ResourceStringTable.ReadString(291725)
                        + ResourceStringTable.ReadString(291818) + ResourceStringTable.ReadString(291909);
                    // This is an exact comparison, so -4 passes the absolute check above but gets
                    // none of the angle-4 fragments; it builds the same query as 1.
                    if (tnAngleselection == 4)
                    {
                        lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(289373);
                    }
                    // The numeric gnFinancialyear is used in the query, while the report row below
                    // stores the string gcFinancialyear.
                    lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(289412) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
                    lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(289475) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(287664);
                    lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(289544) + ResourceStringTable.ReadString(289663)
                        + ResourceStringTable.ReadString(289774) + ResourceStringTable.ReadString(292153)
                        + ResourceStringTable.ReadString(292262) + ResourceStringTable.ReadString(292355)
                        + ResourceStringTable.ReadString(289910) + ResourceStringTable.ReadString(290044)
                        + ResourceStringTable.ReadString(290169) + ResourceStringTable.ReadString(290319);
                    lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(290426) + lcClientfilter;
                    // Again only exactly 4 adds the extra fragments, after the client filter and
                    // before the search condition.
                    if (tnAngleselection == 4)
                    {
                        lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(290509) + ResourceStringTable.ReadString(290596)
                            + ResourceStringTable.ReadString(290675);
                    }
                    // This is the same condition that filled lcSearchString, so the search
                    // fragment is added only when it holds text.
                    if (tnOnlyfailures == 1 || tnPrintbouncedcontract == 1)
                    {
                        lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(290744) + lcSearchString;
                    }
                    // The order is bill filter, then sub-branch list, then code list. The last two
                    // begin with " AND", and each is empty when its branch rule did not apply.
                    lcSQLCommand = lcSQLCommand + tcBillfilter + lcSubbranchfilter + lcSubbranchcodefilter;
                    lcSQLCommand = lcSQLCommand + ResourceStringTable.ReadString(290793);

                    // The match is exact and case-sensitive. Any other text, including null, takes
                    // the default ordering from the resource table.
                    switch (tcOrdercriteria)
                    {
                        case "Client Code":
                            lcSQLCommand += " zsubscri.zsubscri";
                            break;
                        case "Client Name":
                            lcSQLCommand += " zsubscri.zcompname";
                            break;
                        default:
                            lcSQLCommand += ResourceStringTable.ReadString(290866);
                            break;
                    }
                    
                }

                // The adapter is stored on loVelmera and replaced again by the report query, so it
                // holds only the last query run.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSQLCommand, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDt);

                #region report datatable query
                // The report query uses none of the filters. Any rows it returns stay in the table
                // ahead of the rows added below, and its columns set the names the loop writes to.
                loDtreport = new DataTable();
                //Bill Details
                lcSQLCommand = ResourceStringTable.ReadString(292454) + ResourceStringTable.ReadString(292519)
                    + ResourceStringTable.ReadString(292582) + ResourceStringTable.ReadString(292647)
                    + ResourceStringTable.ReadString(292712) + ResourceStringTable.ReadString(292779)
                    + ResourceStringTable.ReadString(292848) + ResourceStringTable.ReadString(292913)
                    + ResourceStringTable.ReadString(292980) + ResourceStringTable.ReadString(293049)
                    + ResourceStringTable.ReadString(293116) + ResourceStringTable.ReadString(293177)
                    + ResourceStringTable.ReadString(293244) + ResourceStringTable.ReadString(293307)
                    + ResourceStringTable.ReadString(293374) + ResourceStringTable.ReadString(293443)
                    + ResourceStringTable.ReadString(293488) + ResourceStringTable.ReadString(293549)
                    + ResourceStringTable.ReadString(293610) + ResourceStringTable.ReadString(293681)
                    + ResourceStringTable.ReadString(285542) + ResourceStringTable.ReadString(293742);

                loVelmera.moDataadapter = new OracleDataAdapter(lcSQLCommand, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loDtreport);
                #endregion

                // Each row of the first query adds one report row. Lookups by name such as
                // "ZSUBSCRI" and "zcompname" rely on DataTable column names falling back to
                // case-insensitive matching.
                for (lnI = 0; lnI <= loDt.Rows.Count - 1; lnI++)
                {
                    lcFilepath = string.Empty;
                    lcFilepath = tcFilepath ;
                    // For folder "out", client C001, name "ABC LTD", bill 55 and response "Y ",
                    // the path is out\C001_ABC LTD_55_<yyyy-MM-dd>_Y.pdf. Only the response value
                    // is trimmed, and DBNull values become empty text.
                    lcFilepath = lcFilepath + "\\"+ Convert.ToString(loDt.Rows[lnI]["ZSUBSCRI"]) + "_"+ Convert.ToString(loDt.Rows[lnI]["ZCOMPNAME"]) +"_"+ Convert.ToString(loDt.Rows[lnI]["ZRAWBILL"]) 
                                                + "_" + tdTransactiondate.ToString("yyyy-MM-dd") + "_" + Convert.ToString(loDt.Rows[lnI]["RESPONSE_RECEIVED"]).Trim()+".pdf";
                  
                    // The row's columns come from the report query, so every name written here
                    // must exist in that result or the indexer throws into the catch block.
                    loDr = loDtreport.NewRow();
                    loDr["campcd"] =(loVelmera.gcFirmnumber);
                    loDr["zfyear"] = (loVelmera.gcFinancialyear);
                    loDr["response_received"] =(loDt.Rows[lnI]["RESPONSE_RECEIVED"]);
                    loDr["billdata"] = (loDt.Rows[lnI]["billdata"]);
                    loDr[ResourceStringTable.ReadString(293891)] = (ResourceStringTable.ReadString(293910));
                    loDr["dbilldt"] = (tdTransactiondate);
                    loDr["zsubscri"] = (loDt.Rows[lnI]["ZSUBSCRI"]);
                    loDr["zcompname"] = (loDt.Rows[lnI]["zcompname"]);
                    loDr["ZRAWBILL"] = (loDt.Rows[lnI]["ZRAWBILL"]);
                    loDr["filename"] = (lcFilepath);
                    // These columns are given a single space and msproc is set to 0 rather than
                    // being read from the bill row.
                    loDr["filelink"] = (" ");
                    loDr[ResourceStringTable.ReadString(293989)] = (" ");
                    loDr["inbranch"] = (loDt.Rows[lnI]["inbranch"]);
                    loDr["curbranch"] = (loDt.Rows[lnI][ResourceStringTable.ReadString(294044)]);
                    loDr["curch"] = (loDt.Rows[lnI]["curch"]);
                    loDr["msproc"] = (0);
                    loDr["cursmn"] = (loDt.Rows[lnI][ResourceStringTable.ReadString(294106)]);
                    loDr["cfamsmn"] = (loDt.Rows[lnI][ResourceStringTable.ReadString(294136)]);
                    loDr["zbilltyp"] = (loDt.Rows[lnI]["zbilltyp"]);

                    // File.Exists also returns false for a path it cannot read or check, so "File
                    // Not Founded" covers those cases as well as a missing file.
                    if (File.Exists(lcFilepath))
                    {
                        loDr["filestatus"] = ("File Founded");
                    }
                    else
                    {
                        loDr["filestatus"] = ("File Not Founded");
                    }
                    loDtreport.Rows.Add(loDr);

                }
                // The connection is closed even when the call succeeds, so the next call needs it
                // reopened.
                if (loVelmera.gcConn.State == ConnectionState.Open){ loVelmera.gcConn.Close(); } 

                // The count is taken from the first query's rows, not from the report table, which
                // may also hold rows loaded by the report query.
                loVelmera.gcErrormessage = "Total Count: " + loDt.Rows.Count.ToString();
                // DefaultView.ToTable gives the caller a new table. No sort or filter is set on
                // the view, so the rows keep their order.
                return loDtreport.DefaultView.ToTable();
                #endregion
            }
            #region Catch Exception
            catch (Exception ex)
            {
                // The line number stays 0 unless the stack trace contains the marker at a position
                // past the start. Val then reads the leading number found six characters after the
                // resource marker.
                int lnErrorLine = 0;
                if (Regex.IsMatch(ex.StackTrace, "SourceCodeLine"))
                {
                    if (Regex.Match(ex.StackTrace, "SourceCodeLine").Index > 0)
                    {
                        lnErrorLine = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                // The message holds the exception text, this method's name and the parsed line
                // number, and it replaces any earlier gcErrormessage.
                loVelmera.gcErrormessage = "Database Error: " + ex.Message + Environment.NewLine + "Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name + ",SourceCodeLine " + lnErrorLine;
                if (loVelmera.gcConn.State == ConnectionState.Open) { loVelmera.gcConn.Close(); }
                // The log gets the last SQL text built before the failure, which may be the bill
                // query or the report query, plus the user id joined directly to the login IP.
                loVelmera.WriteToErrorLog("DBError in "+ System.Reflection.MethodBase.GetCurrentMethod().Name,ex.StackTrace, loVelmera.gcErrormessage,loVelmera.gcFirmnumber,loVelmera.gcUserid+loVelmera.gcLoginipaddress,lcSQLCommand);
                // Every failure, including nulls and bad column names, ends here with null, so
                // callers have to check the return value and read gcErrormessage.
                return null;
            }
            #endregion
        }
    }
}
