/*
 * Reads the shortage rows of the current financial year, limited by branch and sub-branch filters,
 * and writes them into export files, one file for each run of consecutive rows that share a
 * CODENO. The method first checks the connection, the process bitness and the internal filter. It
 * then builds parameterized branch filter fragments through the AddParameter closure and resolves
 * the output folder. It loads the DGLITE_CONNECTION table, which also collects the path of each
 * file written, and runs the main query before writing the lines. Each exit after the first check
 * closes the shared connection if it is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Shortage
{
    public partial class Shortdelivery
    {
        /// <summary>
        /// Returns a new table of the fetched rows, or null on any failure, with the reason left in
        /// loVelmera.gcErrormessage. tnIncludeinternalshort chooses between external-only short
        /// weight and external plus internal. tdAuctiondate supplies every date written into the
        /// files.
        /// </summary>
        public DataTable ShortageTradefile(int tnAngleselection, string tcMainstring, string tcSubstring, string tcFilepath, string tcInternalfilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, out DataTable tblImportfile, int tnIncludeinternalshort, DateTime tdAuctiondate)
        {
            
            // The out table must be assigned before any return, so it starts as null and stays
            // null on every failure path; it is set only at the end of a successful run.
            tblImportfile = null;
            String lcsqlcmd = null, lcBranchcode, lcSubbranch, lcPath, lcFile;
            StreamWriter loWriter = null;
            int lnI;
            DataTable tblConndetails, dtaOutput;
            int lnDown;
            String lcGeneratefile, IsReverse;
            int lnRow;
            

            DataRow loRow;
            double lnQty;
            String lcLinenumber;

            List<OracleParameter> loParameters = new List<OracleParameter>();
            // Each call adds a new parameter named from the running count and returns its
            // placeholder. For example, the first call returns ":P0" and the second ":P1", so a
            // value used twice gets two parameters.
            Func<object, string> AddParameter = loValue =>
            {
                string lcName = "P" + loParameters.Count;
                loParameters.Add(new OracleParameter(lcName, loValue));
                return ":" + lcName;
            };

            try
            {
                // No close is needed here, since the connection is already not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Connection with the server is lost. please reopen the application.";
                    return null;
                }

                //For 64 bit OS 
                if (Environment.Is64BitOperatingSystem & !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "please rebuild the application for Any CPU";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // The filter is appended verbatim right after the other WHERE conditions, so it
                // has to carry its own leading conjunction.
                if (String.IsNullOrEmpty(tcInternalfilter))
                {
                    loVelmera.gcErrormessage = "Please send Internal server filter";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }


                lcBranchcode = "";
                lcSubbranch = "";


                // Only ids starting with "B" get branch conditions. For a bare "B" or any other
                // prefix, both fragments stay empty and the query is not limited by branch.
                if (loVelmera.gcBranchid.Substring(0, 1) == "B")     //B means branch sihgn in branchcode
                {

                    
                    if (loVelmera.gcBranchid != "B")
                    {
                        // The IN list stops at the first blank entry after the current one. For
                        // example, ["01","02",""] gives " AND (M.Branchcode IN (:P0, :P1)) ".
                        if (loVelmera.gnSubho == 1)  // 1 Means selected branch is additional ho
                        {
                            lnI = 1;
                            lcBranchcode = " AND (M.Branchcode IN (";
                            for (lnI = 0; lnI <= loVelmera.gaSubbranchho.Length - 1; lnI++)
                            {
                                lcBranchcode = lcBranchcode + AddParameter(loVelmera.gaSubbranchho[lnI]);

                                if (lnI + 1 <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    if (loVelmera.gaSubbranchho[lnI + 1].Trim() != "")
                                    {
                                        lcBranchcode = lcBranchcode + ", ";
                                    }
                                    else
                                    {
                                        lcBranchcode = lcBranchcode + ")) ";
                                        break;
                                    }
                                }
                            }

                            // The OR group is built only when at least one filter flag is set. For
                            // each code, the first matching flag in this if/else order decides the
                            // condition. The relationship flag can open the group but has no
                            // branch of its own, so it falls through to M.BRANCHCODE.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                lnI = 0;

                                lcSubbranch = lcSubbranch + " AND (";
                                for (lnI = 0; lnI <= loVelmera.gaSubbranchcode.Length - 1; lnI++)
                                {

                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        // Takes the part of F.codestr after the first '/' and
                                        // checks that it contains the family master's code for the
                                        // given number.
                                        lcSubbranch = lcSubbranch + "(Substr(F.codestr,InStr(F.codestr,'/',1,1) + 1,LENGTH(F.codestr))) LIKE '%'||(SELECT TRIM(codestr) FROM FAMILYMASTER WHERE FIRMNO=FIRM_GETNO AND CODENO=" + AddParameter(loVelmera.gaSubbranchcode[lnI]) + ")||'%'";
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        // Same pattern as the family filter, but matching the text
                                        // after the second '/' against the sub-family master.
                                        lcSubbranch = lcSubbranch + "(Substr(F.codestr,InStr(F.codestr,'/',1,2) + 1,LENGTH(F.codestr))) LIKE '%'||(SELECT TRIM(codestr) FROM SUBFAMILYMASTER WHERE FIRMNO=FIRM_GETNO AND CODENO=" + AddParameter(loVelmera.gaSubbranchcode[lnI]) + ")||'%'";
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubbranch = lcSubbranch + "M.dealerno=" + AddParameter(loVelmera.gaSubbranchcode[lnI]);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        lcSubbranch = lcSubbranch + " M.CURRENTDEALERNO=" + AddParameter(loVelmera.gaSubbranchcode[lnI]);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The same code is bound twice, as two separate
                                        // parameters, so it can match both dealer columns.
                                        lcSubbranch = lcSubbranch + "dealerno=" + AddParameter(loVelmera.gaSubbranchcode[lnI]) + " AND CURRENTDEALERNO=" + AddParameter(loVelmera.gaSubbranchcode[lnI]);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubbranch = lcSubbranch + "TL.codeno=" + AddParameter(loVelmera.gaSubbranchcode[lnI]);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubbranch = lcSubbranch + "INTR.codeno=" + AddParameter(loVelmera.gaSubbranchcode[lnI]);
                                    }
                                    else
                                    {
                                        lcSubbranch = lcSubbranch + "M.BRANCHCODE=" + AddParameter(loVelmera.gaSubbranchcode[lnI]);
                                    }

                                    // Conditions are joined with OR, and the group closes at the
                                    // first blank entry. For example, the dealer filter with
                                    // ["5","7",""] gives " AND (M.dealerno=:Pn OR M.dealerno=:Pm)
                                    // ".
                                    if (lnI + 1 <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[lnI + 1].Trim() != "")
                                        {
                                            lcSubbranch = lcSubbranch + " OR ";
                                        }
                                        else
                                        {
                                            lcSubbranch = lcSubbranch + ") ";
                                            break;
                                        }

                                    }
                                }

                            }

                        }
                        else
                        {
                            // Without the additional head-office flag, only the user's own branch
                            // code is allowed.
                            lcBranchcode = " AND (M.Branchcode IN (" + AddParameter(loVelmera.gcBranchcode) + ")) ";
                        }
                    }
                }

                


                // A blank path sends the files to the user's temp folder.
                if (tcFilepath.Trim() == "")
                {
                    lcPath = System.IO.Path.GetTempPath();
                }
                else
                {
                    lcPath = tcFilepath.Trim();
                }

                // A folder that cannot be created ends the run with a logged message and a null
                // result, before any query runs.
                if (!System.IO.Directory.Exists(lcPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(lcPath);

                    }
                    catch (Exception exc_sub)
                    {
                        String trace = string.Empty;
                        if (Regex.IsMatch(exc_sub.StackTrace, @"(?<=\().+?(?=\))"))
                        {
                            if (Regex.Match(exc_sub.StackTrace, @"(?<=\().+?(?=\))").Index > 0)
                            {
                                trace = Convert.ToString(exc_sub.StackTrace.Substring(exc_sub.StackTrace.IndexOf("line", 0) + 6));
                            }
                        }

                        loVelmera.gcErrormessage = "Unable to create path (" + lcPath + ") Please check rights of the drive.";
                        loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, exc_sub.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "System", lcsqlcmd);

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }

                }
                

                // Rows are added to this table later with a PATHNAME value, so the table needs a
                // PATHNAME column; without one, the assignment throws into the outer catch.
                tblConndetails = new DataTable();
                lcsqlcmd = "SELECT * FROM DGLITE_CONNECTION";
                loVelmera.moDataadapter = new OracleDataAdapter(lcsqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(tblConndetails);
                

                dtaOutput = new DataTable();

                lcsqlcmd = "";
                // The empty and NULL columns are placeholders. TORECCODE and TORECVALUE are
                // therefore written as empty fields in "X" lines.
                lcsqlcmd += "SELECT '' AS ERRORLOG,'' SEGMENTCODE,T.FIRMNO,T.EREJECT_FLAG, ";
                lcsqlcmd += "M.INTERNALFILTER AS ICODENO,C.DGLITECODE AS CODENO,LOANIDWITHOUTSEG,T.COMPANY_ID,M.CASENO,M.COMPANYREFNO,T.ROWID AS ROW_ID, ";
                lcsqlcmd += "AUCTIONREMARKS,RECEIPTSLIPNO,BOOKNO,LOANTYPE,CURRENTDEALERCODE,DEALERCODE,TEAMLEADERCODE,INTRODUCERCODE,APPRAISERCODE,RELATIONSHIP,";
                // With 0, the closing weight is only SHORTWT and type 'I' rows are excluded. With
                // any other value, it is SHORTWT plus INTERNALSHORTWT over types 'E' and 'I'.
                if (tnIncludeinternalshort == 0)
                {
                    lcsqlcmd += "T.SHORTWT AS CLOSINGWT,";
                }
                else
                {
                    lcsqlcmd += "(T.SHORTWT + T.INTERNALSHORTWT) AS CLOSINGWT,";
                }
                lcsqlcmd += "FAMILYCODE,SUBFAMILYCODE,PLEDGED_POUCH,TOREVNO,NULL AS PATHNAME,NULL AS TORECCODE,NULL AS TORECVALUE,NULL AS TOCASENO,T.SETTFLAG AS REGISTERFLAGACT ,NULL AS TORECVALUEBEFORE ";
                lcsqlcmd += "FROM TRANSIT_REVOKE T ";
                lcsqlcmd += "INNER JOIN SCHEMEMASTER C ON T.CASENO=C.CASENO AND T.REVOKEDRECID = C.CASERECCODE AND T.FIRMNO=" + AddParameter(loVelmera.gcFirmnumber) + " ";
                lcsqlcmd += "INNER JOIN LOANMASTER M ON C.CASENO=M.CASENO AND C.COMPANY_ID=M.COMPANY_ID ";
                lcsqlcmd += "INNER JOIN BRANCHMASTER B ON M.BRANCHCODE=B.CODENO AND M.FIRMNO=B.FIRMNO ";
                // The short-type condition sits in the ON clause of an inner join, so it still
                // removes non-matching rows just as a WHERE condition would.
                if (tnIncludeinternalshort == 0)
                {
                    lcsqlcmd += "AND T.SHORTTYPE<>'I' ";
                }
                else
                {
                    lcsqlcmd += "AND T.SHORTTYPE IN ('E','I') ";
                }

                lcsqlcmd += "WHERE T.FINYEAR=" + AddParameter(loVelmera.gnFinancialyear) + "  ";
                lcsqlcmd += "AND T.FINYEAR=" + AddParameter(loVelmera.gnFinancialyear) + " ";
                lcsqlcmd += "AND M.FINYEAR=" + AddParameter(loVelmera.gnFinancialyear);
                // The fragments go in this order: head-office IN list, sub-branch OR group, then
                // the caller's filter.
                lcsqlcmd += lcBranchcode + lcSubbranch + tcInternalfilter + " ";
                lcsqlcmd += "ORDER BY M.BRANCHCODE ,T.COMPANY_ID";

                OracleDataAdapter loAdapter = new OracleDataAdapter(lcsqlcmd, loVelmera.gcConn);
                // Binding by name lets the parameters match their placeholders even though the
                // branch parameters were created before the firm and year parameters, which come
                // earlier in the SQL text.
                loAdapter.SelectCommand.BindByName = true;
                loAdapter.SelectCommand.Parameters.AddRange(loParameters.ToArray());
                loVelmera.moDataadapter = loAdapter;
                loVelmera.moDataadapter.Fill(dtaOutput);

                // An empty result leaves tblImportfile null and writes no file.
                if (dtaOutput.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "No data found to export";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // lnDown is the serial number inside one file. It restarts at 1 for each new file
                // and only advances when a line is written.
                lnDown = 1;
                IsReverse = "RHC";


                lcGeneratefile = string.Empty;



                for (lnRow = 0; lnRow <= dtaOutput.Rows.Count - 1; lnRow++)
                {
                    // Rows whose flag equals this marker are still returned, but they are not
                    // written.
                    if (Convert.ToString(dtaOutput.Rows[lnRow]["EREJECT_FLAG"]) != "XXXX")
                    {
                        // A new file starts whenever CODENO differs from that of the last written
                        // row. Because rows are sorted by branch and company, grouping only
                        // follows consecutive equal codes.
                        if (lcGeneratefile != Convert.ToString(dtaOutput.Rows[lnRow]["CODENO"]))
                        {
                            if (loWriter != null)
                            {
                                loWriter.Close();
                            }

                            // The name is CODENO, FIRMNO, COMPANY_ID, "_" and the user id, with
                            // .txt for loan type D and .csv otherwise. For example, "AB", "1", 25,
                            // "u1" and type D give "AB125_u1.txt". Each path is recorded in
                            // tblConndetails.
                            lcFile = lcPath + "//" + Convert.ToString(dtaOutput.Rows[lnRow]["CODENO"]).Trim() + Convert.ToString(dtaOutput.Rows[lnRow]["FIRMNO"]).Trim() + Convert.ToInt64(dtaOutput.Rows[lnRow]["COMPANY_ID"]).ToString().Trim() + "_" + loVelmera.gcUserid.Trim() + (Convert.ToString(dtaOutput.Rows[lnRow]["LOANTYPE"]).Trim() == "D" ? ".txt" : ".csv");
                            loWriter = new StreamWriter(lcFile);
                            lcGeneratefile = Convert.ToString(dtaOutput.Rows[lnRow]["CODENO"]);
                            lnDown = 1;
                            loRow = tblConndetails.NewRow();
                            loRow["PATHNAME"] = lcFile;
                            tblConndetails.Rows.Add(loRow);
                        }

                        // Only types D and X produce lines, so a file opened for another type
                        // stays empty.
                        switch (Convert.ToString(dtaOutput.Rows[lnRow]["LOANTYPE"]).Trim())
                        {
                            case "D":

                              
                                    // The weight is scaled by 10000, so 1.2345 becomes 12345.
                                    lnQty = Convert.ToDouble(dtaOutput.Rows[lnRow]["CLOSINGWT"])* 10000;
                                    // The "dd/MM/yyyy," format puts the comma in as a literal,
                                    // while "/" is replaced by the current culture's date
                                    // separator. The Y/N flag and the absolute TOREVNO both come
                                    // from the sign and size of TOREVNO.
                                    loWriter.WriteLine(Convert.ToString(dtaOutput.Rows[lnRow]["CASENO"]).Trim() + "," + Convert.ToString(dtaOutput.Rows[lnRow]["COMPANYREFNO"]).Trim() + "," + tdAuctiondate.ToString("dd/MM/yyyy,") + lnDown.ToString().Trim() + "," + lnQty.ToString().Trim() + "," + Convert.ToString(Math.Abs(Convert.ToDouble(dtaOutput.Rows[lnRow]["TOREVNO"]))).Trim() + "," + tdAuctiondate.ToString("dd/MM/yyyy") + "," + Convert.ToString(dtaOutput.Rows[lnRow]["PLEDGED_POUCH"]).Trim() + "," + (Convert.ToDouble(dtaOutput.Rows[lnRow]["TOREVNO"]) > 0 ? "Y" : "N") + "," + tdAuctiondate.ToString("dd/MM/yyyy,") + lnDown.ToString().Trim() + "," + Convert.ToString(dtaOutput.Rows[lnRow]["REGISTERFLAGACT"]));
                                    lnDown++;
                               
                                break;
                            case "X":
                                
               
                               
                                // The serial is padded to seven digits, so 12 becomes "0000012".
                                // REV or MAT depends on whether TOREVNO is positive. Each time
                                // field calls DateTime.Now separately.
                                loWriter.WriteLine(tdAuctiondate.ToString("dd/MM/yyyy,") + lnDown.ToString().PadLeft(7, '0') + "," + Convert.ToString(dtaOutput.Rows[lnRow]["CASENO"]) + "," + Convert.ToString(dtaOutput.Rows[lnRow]["LOANIDWITHOUTSEG"]) + "," + Convert.ToString(dtaOutput.Rows[lnRow]["COMPANYREFNO"]) + "," + IsReverse + "," + (Convert.ToDouble(dtaOutput.Rows[lnRow]["TOREVNO"]) > 0 ? "REV" : "MAT") + "," + Convert.ToString(Math.Abs(Convert.ToDouble(dtaOutput.Rows[lnRow]["TOREVNO"]))).Trim() + "," + Convert.ToString(dtaOutput.Rows[lnRow]["TORECCODE"]).Trim() + "," + Convert.ToString(dtaOutput.Rows[lnRow]["PLEDGED_POUCH"]).Trim() + "," + Convert.ToString(dtaOutput.Rows[lnRow]["TORECVALUE"]).Trim() + "," + tdAuctiondate.ToString("dd/MM/yyyy") + "," + System.DateTime.Now.ToString("HH:mm:ss") + "," + tdAuctiondate.ToString("dd/MM/yyyy") + "," + System.DateTime.Now.ToString("HH:mm:ss") + "," + tdAuctiondate.ToString("dd/MM/yyyy,") + lnDown.ToString().PadLeft(7, '0') + "," + tdAuctiondate.ToString("dd/MM/yyyy") + "," + System.DateTime.Now.ToString("HH:mm:ss") + "," + Convert.ToString(dtaOutput.Rows[lnRow]["REGISTERFLAGACT"]));
                                lnDown++;
                                
                                break;
                        }
                    }
                }

                // Closing the last writer flushes the final file, since earlier writers are closed
                // only when the code changes.
                if (loWriter != null)
                {
                    loWriter.Close();
                }

                // The caller gets the DGLITE_CONNECTION rows followed by one PATHNAME row for each
                // file written.
                tblImportfile = tblConndetails;


                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }



                // Returns a new table with every fetched row, including the rows that were skipped
                // when writing.
                return dtaOutput.DefaultView.ToTable();

            }
            catch (Exception exc)
            {

                // If the stack trace has parenthesized text after its start, the text from six
                // characters past the first "line" is kept as the location. The message is logged
                // together with the last SQL text, then the open writer and the connection are
                // closed.
                lcLinenumber = String.Empty;

                if (Regex.IsMatch(exc.StackTrace, @"(?<=\().+?(?=\))"))
                {
                    if (Regex.Match(exc.StackTrace, @"(?<=\().+?(?=\))").Index > 0)
                    {
                        lcLinenumber = exc.StackTrace.Substring(exc.StackTrace.IndexOf("line", 0) + 6);
                    }
                }


                loVelmera.gcErrormessage = "Error No: " + exc.Message + "" + Environment.NewLine + "Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error In Line: " + lcLinenumber + "";
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, exc.StackTrace, loVelmera.gcErrormessage, "",  "System", lcsqlcmd);

                if (loWriter != null)
                {
                    loWriter.Close();
                }
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                return null;
            }


        }

    }
}
