/*
 * Imports an MVM margin CSV for one exchange and book type. After connection, architecture, file
 * and operation checks, it loads the credit margin view keyed by CUSTOM_FILE and the contract
 * master rows in the same contract-id range. It appends each file line as a row and matches rows
 * to the view by CUSTOM_FILE. Matched contract ids and amounts are array-bound into one MERGE that
 * inserts only missing MM_CNTMARGINTRAN rows inside a single transaction. Failure paths return
 * false, with the reason in gcErrormessage, and close the shared connection; success returns the
 * built table and leaves it open.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Oracle.DataAccess.Client;
using System.Data;
using System.Runtime.InteropServices;
using Velmera;
using Cytarel;
using AldeRia;


namespace spanmargin
{

    public partial class exchangemargin
    {
        /// <summary>
        /// Returns true with tblDermvm holding the contract master rows plus the file rows, matched
        /// ones marked MVM, or false with tblDermvm null.
        /// </summary>
        public bool ImportMvmmargin(Velmera.branomex loVelmeRa, string tcExchangecode,
                string tcBooktypecode, string tcExchangeOperation, DateTime tdTransactiondate, 
                string tcExchMvmfile, AldeRia.branomex loAldeRia, Cytarel.branomex loCytarel,out DataTable tblDermvm )
        {

            // The out parameter is set first so every early return leaves it null.
            tblDermvm = null;

            // An unopened connection returns false without any attempt to close it.
            if (loVelmeRa.gcConn.State != ConnectionState.Open)
            {
                loVelmeRa.gcErrormessage = "lnFromOci Connection failed. please check the Database Connection";
                return false;
            }

            // A 32-bit process on a 64-bit OS is rejected; on a 32-bit OS the check is skipped.
            if (Environment.Is64BitOperatingSystem == true)
            {
                if (Environment.Is64BitProcess == false)
                {
                    loVelmeRa.gcErrormessage = "Architecture Mismatch, Cant Continue Import Operations...! To resolve this issue, go to the 'options' and tick on 'Prefer 32bit' or see if there are two shortcuts for same application, if yes,use the appropriate link according Operating system.";
                    if (loVelmeRa.gcConn.State == ConnectionState.Open)
                    {
                        loVelmeRa.gcConn.Close();
                    }
                    return false;
                }
            }

            string lcSql = string.Empty;
            // The command is created before the try so the MERGE can reuse it. The transaction
            // stays null until matches exist, which the catch relies on to decide whether to roll
            // back.
            OracleCommand loCmdlocal = loVelmeRa.gcConn.CreateCommand();
            OracleTransaction loOraTransaction = null;
            DataTable tblExcmvm;
            StreamReader lsr = null;
            List<string> larrMvmcontractid;
            List<double> larrNetPremium;
            DataTable tblForreturn;


            try
            {
                if (String.IsNullOrEmpty(tcExchMvmfile))
                {
                    loVelmeRa.gcErrormessage = "Upload MVM File";
                    if (loVelmeRa.gcConn.State == ConnectionState.Open)
                    {
                        loVelmeRa.gcConn.Close();
                    }
                    return false;
                }

                if (File.Exists(tcExchMvmfile) == false)
                {
                    loVelmeRa.gcErrormessage = "Margin SPAN file does not exist at the specified location, Cant Continue! path is:" + tcExchMvmfile + ", Aborting";
                    if (loVelmeRa.gcConn.State == ConnectionState.Open)
                    {
                        loVelmeRa.gcConn.Close();
                    }
                    return false;
                }

                // Trim accepts " A " as well as "A"; any other code, including M and D, stops the
                // import.
                if (tcExchangeOperation.Trim() != "A")
                {
                    loVelmeRa.gcErrormessage = "Only Addition Operation is accepted for SPAN margin, 'M' And 'D' Operations are not supported. Can't Continue! Aborting";
                    if (loVelmeRa.gcConn.State == ConnectionState.Open)
                    {
                        loVelmeRa.gcConn.Close();
                    }
                    return false;
                }



                tblExcmvm = new DataTable();
                lcSql = string.Empty;
                lcSql = "SELECT PERIOD_VALUE, DRCR, CONTRACTID, MARGINCODE, CUSTOM_FILE ";
                lcSql = lcSql + "FROM MM_EXCMARGINVIEW WHERE FIRMNUMBER = :lcFirmnumber";
                lcSql = lcSql + " AND EXCHANGECODE = :lcExchangecode AND BOOKTYPEID = :lcBooktypecode";
                // Both queries apply the same range to the first six characters of CONTRACTID,
                // compared as strings, with the bounds inlined from ClassConstants rather than
                // bound as parameters.
                lcSql = lcSql + " AND SUBSTR(CONTRACTID, 1, 6) BETWEEN '" + ClassConstants.InstrumentTypeOption + "' AND '" + ClassConstants.InstrumentTypeFuture + "'";
                lcSql = lcSql + " AND DRCR = 'C' ";
                // The adapter is stored on loVelmeRa.moDataadapter and replaced by the next query,
                // so that field ends up holding the contract master adapter.
                loVelmeRa.moDataadapter = new OracleDataAdapter(lcSql, loVelmeRa.gcConn);
                // BindByName matches the :names by name rather than by the order the parameters
                // are added.
                loVelmeRa.moDataadapter.SelectCommand.BindByName = true;
                loVelmeRa.moDataadapter.SelectCommand.Parameters.Add("lcFirmnumber", OracleDbType.Varchar2).Value = loVelmeRa.gcFirmnumber;
                loVelmeRa.moDataadapter.SelectCommand.Parameters.Add("lcExchangecode", OracleDbType.Varchar2).Value = tcExchangecode;
                loVelmeRa.moDataadapter.SelectCommand.Parameters.Add("lcBooktypecode", OracleDbType.Varchar2).Value = tcBooktypecode;
                loVelmeRa.moDataadapter.Fill(tblExcmvm);
                // CUSTOM_FILE becomes the primary key so Rows.Find can look rows up; duplicate or
                // null CUSTOM_FILE values in the view make this assignment throw, which ends in
                // the catch.
                tblExcmvm.PrimaryKey=new DataColumn []{ tblExcmvm.Columns["CUSTOM_FILE"]} ; 

                larrMvmcontractid=new List<string>();
                larrNetPremium=new List<double>();
                tblForreturn= new DataTable();
                
                lcSql = "SELECT CONTRACTID,PRODUCTTYPE, EXPIRYDATE, OPTIONTYPE, EXERCISEPRICE, UNDERLYINGCODE,custom_file  FROM MD_CONTRACTMASTER  WHERE ";
                lcSql = lcSql + " SUBSTR(CONTRACTID, 1, 6) BETWEEN '" + ClassConstants.InstrumentTypeOption + "' AND '" + ClassConstants.InstrumentTypeFuture + "'";
                loVelmeRa.moDataadapter = new OracleDataAdapter(lcSql, loVelmeRa.gcConn);
                // tblForreturn starts with the contract master rows and the file rows are appended
                // to it, so both the returned table and the match loop cover both kinds of row.
                loVelmeRa.moDataadapter.Fill(tblForreturn);
                
                lsr = File.OpenText(tcExchMvmfile);
                // The first line is discarded as a header; a file holding only that line adds no
                // rows.
                lsr.ReadLine();
                string[] stRowvalues;
                while (lsr.Peek() != -1)
                {
                    string lcline = lsr.ReadLine();
                    // Each line is split on commas with no quoting and must give exactly three
                    // fields, e.g. "125.5,K1,3000"; a blank line splits into one field and aborts
                    // the import.
                    stRowvalues = lcline.Split(',');
                    if (stRowvalues.Length != 3)
                    {
                        if (lsr != null)
                        {
                            lsr.Close();
                        }
                        loVelmeRa.gcErrormessage = "Incorrect data format in the margin MVM file" + tcExchangecode.Trim() + ", Cant Continue, Aborting!";
                        if (loVelmeRa.gcConn.State == ConnectionState.Open)
                        {
                            loVelmeRa.gcConn.Close();
                        }
                        return false;
                    }
                    DataRow dr = tblForreturn.NewRow();
                    double lnParsedvalue = 0;
                    // Field 0 must parse as a double under the current culture, but the original
                    // text, not the parsed value, is stored in EXERCISEPRICE.
                    if(double.TryParse(stRowvalues[0],out lnParsedvalue))
                        {
                        dr["EXERCISEPRICE"] = stRowvalues[0];
                    }
                    else
                    {
                        // The message quotes field 1, the CUSTOM_FILE key, and the rejected field
                        // 0.
                        loVelmeRa.gcErrormessage = "Error While Reading Data for: " + tcExchangecode.Trim() +
                            ", Exercise price is not a valid value: " + stRowvalues[1] +
                            ", has Exercise price: "+stRowvalues[0];
                        if (loVelmeRa.gcConn.State == ConnectionState.Open)
                        {
                            loVelmeRa.gcConn.Close();
                        }
                        if (lsr != null)
                        {
                            lsr.Close();
                        }
                        return false;
                    }
                    // Field 1 is the key later matched against the view's CUSTOM_FILE.
                    dr["CUSTOM_FILE"] = stRowvalues[1];
                    if (double.TryParse(stRowvalues[2], out lnParsedvalue))
                    {
                        // Field 2 is stored in EXPIRYDATE as a number; the match loop reads it
                        // back as the MVM amount.
                        dr["EXPIRYDATE"] = Convert.ToDouble(stRowvalues[2]);
                    }
                    else
                    {
                        loVelmeRa.gcErrormessage = "Error While Reading Data for: " + tcExchangecode.Trim() +
                            ", Expiry Date is not a valid value: " + stRowvalues[1] +
                            ", has Exercise price: " + stRowvalues[2];
                        if (loVelmeRa.gcConn.State == ConnectionState.Open)
                        {
                            loVelmeRa.gcConn.Close();
                        }
                        if (lsr != null)
                        {
                            lsr.Close();
                        }
                        return false;
                    }
                    
                    tblForreturn.Rows.Add(dr);
                }

                if (lsr != null)
                {
                    lsr.Close();
                }
                
                
                // Every row of tblForreturn is tried, contract master rows included, and a row
                // whose CUSTOM_FILE has no view entry is skipped. Each hit adds one contract id
                // and one amount at the same index, so the two lists stay aligned for array
                // binding.
                for (int lincnt = 0; lincnt <= tblForreturn.Rows.Count - 1; lincnt++)
                {
                    DataRow lDrow = tblExcmvm.Rows.Find(tblForreturn.Rows[lincnt]["CUSTOM_FILE"]);
                    if (lDrow != null)
                    {
                        larrMvmcontractid.Add(Convert.ToString(lDrow["CONTRACTID"]));
                        // The amount is whatever EXPIRYDATE holds, e.g. 3000 from the file line
                        // "125.5,K1,3000".
                        larrNetPremium.Add(Convert.ToDouble(tblForreturn.Rows[lincnt]["EXPIRYDATE"]));
                        // Matched rows are tagged with the MVM product type in the returned table.
                        tblForreturn.Rows[lincnt]["PRODUCTTYPE"] = spanmargin.ClassConstants.upcmargin;
                    }
                }

                // With no matches nothing is written and no transaction is opened; gcErrormessage
                // is left unchanged and the method still returns true.
                if (larrMvmcontractid.Count > 0)
                {
                    loOraTransaction = loVelmeRa.gcConn.BeginTransaction();
                    loCmdlocal.Transaction = loOraTransaction;
                    lcSql = string.Empty;
                    lcSql += "Merge Into MM_CNTMARGINTRAN DATA ";
                    lcSql += "Using(Select :lcFirmnumbertable Firmnumber, :lcExchangecodetable Exchangecode, ";
                    lcSql += "'MGNMVM' Subsegmentcode, ";
                    // The transaction date is inlined as dd/MM/yyyy text and parsed back by
                    // TO_DATE with the matching DD/MM/YYYY mask; the other USING columns are fixed
                    // literals.
                    lcSql += "TO_DATE('" + tdTransactiondate.ToString(ClassConstants.DateFormat) + "', '" + ClassConstants.DateFormatForDateFunction + "') Transactiondate, ";
                    lcSql += ":lcInstrreccodetable Instrreccode,";
                    lcSql += ":lcMvmamounttable Dramount, ";
                    lcSql += " 16 Yearno,";
                    lcSql += "0 Callputind,";
                    lcSql += "0 Eodrandom, ";
                    lcSql += "0 Callputexerciseprice,";
                    lcSql += "'0' Cpvalue From Dual ) Mvmdata ";
                    lcSql += "On ";
                    // NVL replaces NULLs on both sides before comparing. A key that already exists
                    // is left unchanged, because only WHEN NOT MATCHED inserts.
                    lcSql += "(DATA.FIRMNUMBER =Mvmdata.Firmnumber AND DATA.EXCHANGECODE =Mvmdata.Exchangecode AND DATA.SUBSEGMENTCODE=Mvmdata.Subsegmentcode  And DATA.TRANSACTIONDATE=Mvmdata.Transactiondate AND DATA.INSTRRECCODE =Mvmdata.Instrreccode AND  NVL(DATA.CALLPUTIND,0) = NVL(Mvmdata.CALLPUTIND,0) AND NVL(DATA.EODRANDOM,'0') = NVL(Mvmdata.EODRANDOM,'0') AND  NVL(DATA.CALLPUTEXERCISEPRICE,0) = NVL(Mvmdata.CALLPUTEXERCISEPRICE,0) AND NVL(DATA.CPVALUE,' ') = NVL(Mvmdata.CPVALUE,' ')  AND DATA.YEARNO=Mvmdata.YEARNO )   ";
                    lcSql += "WHEN NOT MATCHED THEN ";
                    lcSql += "INSERT ";
                    lcSql += "(FIRMNUMBER, EXCHANGECODE, SUBSEGMENTCODE, TRANSACTIONDATE, INSTRRECCODE, DRAMOUNT, YEARNO, CALLPUTIND, EODRANDOM, CALLPUTEXERCISEPRICE, CPVALUE) ";
                    lcSql += "VALUES (Mvmdata.Firmnumber, Mvmdata.Exchangecode, Mvmdata.Subsegmentcode, Mvmdata.Transactiondate, Mvmdata.Instrreccode, Mvmdata.Dramount, Mvmdata.Yearno, Mvmdata.Callputind, Mvmdata.Eodrandom, Mvmdata.Callputexerciseprice, Mvmdata.Cpvalue)";


                    loCmdlocal.CommandText = lcSql;
                    loCmdlocal.CommandType = CommandType.Text;
                    loCmdlocal.BindByName = true;
                    // ArrayBindCount runs the MERGE once per list element in a single call.
                    // Convert.ToInt16 throws beyond 32767 matches, which the catch turns into a
                    // rollback and false.
                    loCmdlocal.ArrayBindCount = Convert.ToInt16(larrMvmcontractid.Count);
                    OracleParameter loOrainstrreccd = new OracleParameter("lcInstrreccodetable", OracleDbType.Char, 10, ParameterDirection.Input);
                    OracleParameter loOraMvmamt = new OracleParameter("lcMvmamounttable", OracleDbType.Double, 1, ParameterDirection.Input);
                    // Firm number and exchange code are repeated once per element because each
                    // array-bound parameter must supply ArrayBindCount values.
                    OracleParameter loOraFirmnumber = new OracleParameter("lcFirmnumbertable", OracleDbType.Varchar2, Enumerable.Repeat(loVelmeRa.gcFirmnumber, larrMvmcontractid.Count).ToArray(), ParameterDirection.Input);
                    OracleParameter loOraExchangecode = new OracleParameter("lcExchangecodetable", OracleDbType.Varchar2, Enumerable.Repeat(tcExchangecode, larrMvmcontractid.Count).ToArray(), ParameterDirection.Input);
                    loOrainstrreccd.Value = larrMvmcontractid.ToArray();
                    loOraMvmamt.Value = larrNetPremium.ToArray();
                    loCmdlocal.Parameters.Clear();
                    loCmdlocal.Parameters.Add(loOrainstrreccd);
                    loCmdlocal.Parameters.Add(loOraMvmamt);
                    loCmdlocal.Parameters.Add(loOraFirmnumber);
                    loCmdlocal.Parameters.Add(loOraExchangecode);
                    loCmdlocal.ExecuteNonQuery();

                    // The reported total is tblForreturn's row count, contract master rows and
                    // file rows together.
                    loVelmeRa.gcErrormessage = "Import Successfully Completed, Total Rows Imported: " + tblForreturn.Rows.Count.ToString();
                   
                    // Commit follows the message; on this path the connection stays open
                    // afterwards.
                    loOraTransaction.Commit();
                    }
                tblDermvm = tblForreturn;
                return true;
            }
            catch (Exception loe)
            {
                int lnErrorLineNumber = 0;
                // The number after the first ":line " is taken with ^\d+; if no digits follow,
                // lnErrorLineNumber stays 0.
                if (System.Text.RegularExpressions.Regex.IsMatch(loe.StackTrace, "line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(loe.StackTrace, "line").Index > 0)
                    {
                        string lcLinetext = loe.StackTrace.Substring(loe.StackTrace.IndexOf(":line", 0) + 6);
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(lcLinetext, "^\\d+").Value, out lnErrorLineNumber);
                    }
                }

                loVelmeRa.gcErrormessage = "Error while Importing File; Error Message: " + loe.Message + Environment.NewLine + "Error Location: method:" + System.Reflection.MethodBase.GetCurrentMethod().Name + ";Error Lineno:" + lnErrorLineNumber;
                // lcSql holds the last statement assigned, so the log shows the query built most
                // recently before the error.
                loVelmeRa.WriteToErrorLog(ClassConstants.spanexchmarginSource, loe.StackTrace, loVelmeRa.gcErrormessage, loVelmeRa.gcFirmnumber, loVelmeRa.gcUserid, lcSql);
               
                if (lsr != null)
                {
                    lsr.Close();
                }
                // Rollback runs only when a transaction was begun, which happens only when matches
                // existed.
                if (loOraTransaction != null)
                {
                    loOraTransaction.Rollback();
                }
                if (loVelmeRa.gcConn.State == ConnectionState.Open)
                {
                    loVelmeRa.gcConn.Close();
                }
                tblDermvm = null;
                return false;
            }

        }
    }
}
