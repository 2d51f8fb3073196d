/*
 * Merges two comma-separated position files into one table and hands a derived rate on to
 * CopyTradeFiletoServer. AutoStrikemodification first checks the caller's open Oracle connection,
 * the process bitness and both file paths. It then fills a table from a query built out of
 * resource strings. Rows from the existing position file are appended to that table, and rows from
 * the adjusted position file go into a keyed copy of its schema. Matching adjusted rows overwrite
 * several values on existing rows, and each row gets a ratio column. The last non-zero ratio goes
 * to CopyTradeFiletoServer, and on success the merged table is returned through the out parameter.
 * loVelmera is shared state throughout: its gcConn is closed on every exit after the first check,
 * and gcErrormessage carries either the failure text or, on success, the final row count.
 */
using System;
using System.Text.RegularExpressions;
using System.IO; /* For file operations */
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using Velmera;
using Chilkat; /* For FTP purpose*/
using AldeRia;/* for common ldclass methods*/
using System.Data.SqlClient;
using System.Reflection;
using Oracle.DataAccess.Client;/*for oracle connection*/
using Brokerage;


namespace tranpluspos
{
    public partial class tranposplus
    {

        /// <summary>
        /// Returns true only when both files parse, every line carries tdTransactiondate and
        /// CopyTradeFiletoServer succeeds. tblFinalexistpos stays null on every false return. The
        /// caller must open loVelmera.gcConn beforehand and reopen it for any later work, because
        /// it is closed on the way out.
        /// </summary>
        public bool AutoStrikemodification(Velmera.branomex loVelmera, DateTime tdTransactiondate, string tcExistingpositionfile, string tcAdjustedpositionfile, AldeRia.branomex loAldeRia, string tcSymbol, string tcExchangecode, string tcBooktypecode, int tnSettlement, out DataTable tblFinalexistpos)
        {
            string lcSqlquery = string.Empty;                                                        /* SQL quesry empty initialize */
            // Declared so the rollback checks further down compile, but nothing in this method
            // assigns it, so it stays null.
            OracleTransaction loTransaction = null;
            // Kept at method scope rather than only inside the using blocks so the catch block can
            // still reach and close whichever file reader was last opened.
            StreamReader lsRead = null;
            // The out parameter is assigned first so that every early return leaves it defined as
            // null.
            tblFinalexistpos = null;
            DataTable tbladdpos = null;
            DataTable ltbladdpos = null;

            try
            {
                // This is the only failure path that does not close the connection, since it is
                // already not open.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "The connection is not open";
                    return false;
                }

                // A 32-bit process on a 64-bit OS is rejected with a resource message. A 32-bit OS
                // passes this check unchanged.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return false;
                    }
                }

                // Both paths are checked for being empty and for existing before any database
                // work, so a bad path costs no query.
                if (string.IsNullOrEmpty(tcExistingpositionfile))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2523966) + tcExistingpositionfile.Trim() + ResourceStringTable.ReadString(2523993);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return false;
                }
                if (!File.Exists(tcExistingpositionfile))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2523966) + tcExistingpositionfile.Trim() + ResourceStringTable.ReadString(1924851);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return false;
                }
                if (string.IsNullOrEmpty(tcAdjustedpositionfile))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2524038) + tcAdjustedpositionfile + ResourceStringTable.ReadString(2523993);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return false;
                }
                if (!File.Exists(tcAdjustedpositionfile))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2524038) + tcAdjustedpositionfile.Trim() + ResourceStringTable.ReadString(1924851);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return false;
                }

                // tbladdpos receives the query rows plus the existing-file rows. ltbladdpos later
                // gets only the schema, not the data.
                tbladdpos = new DataTable();
                ltbladdpos = new DataTable();

                // The SQL text is assembled from many resource entries in this order, and the same
                // text is written to the error log if anything throws.
                lcSqlquery = ResourceStringTable.ReadString(2531141)
                + ResourceStringTable.ReadString(2531218)
                + ResourceStringTable.ReadString(2531283)
                + ResourceStringTable.ReadString(2531348)
                + ResourceStringTable.ReadString(2531415)
                + ResourceStringTable.ReadString(2531480)
                + ResourceStringTable.ReadString(2531555)
                + ResourceStringTable.ReadString(2531628)
                + ResourceStringTable.ReadString(2531703)
                + ResourceStringTable.ReadString(2143435)
                + ResourceStringTable.ReadString(2528322)
                + ResourceStringTable.ReadString(803833)
                + ResourceStringTable.ReadString(2528393)
                + ResourceStringTable.ReadString(2531774)
                + ResourceStringTable.ReadString(2531819)
                + ResourceStringTable.ReadString(2531874)
                + ResourceStringTable.ReadString(2531923)
                + ResourceStringTable.ReadString(2531980)
                + ResourceStringTable.ReadString(2532031)
                + ResourceStringTable.ReadString(2532088)
                + ResourceStringTable.ReadString(2532139)
                + ResourceStringTable.ReadString(2532198)
                + ResourceStringTable.ReadString(2532251)
                + ResourceStringTable.ReadString(2532298)
                + ResourceStringTable.ReadString(2529616)
                + ResourceStringTable.ReadString(293742);


                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlquery, loVelmera.gcConn);
                // Fill supplies both the column schema and any rows the query returns. Those
                // database rows sit in tbladdpos alongside the file rows and also pass through the
                // ratio loop below.
                loVelmera.moDataadapter.Fill(tbladdpos);

                // Clone copies columns and constraints but no rows. Both tables therefore share
                // the column names assigned below; a name missing from the query result makes the
                // assignment throw ArgumentException, which the catch block handles.
                ltbladdpos = tbladdpos.Clone();



                using (lsRead = File.OpenText(tcExistingpositionfile))                     /* read each line of the existing position file */
                {

                    // Peek returns -1 only at end of stream, so an empty file adds no rows and is
                    // not an error.
                    while (lsRead.Peek() != -1)
                    {
                        string lcLine = lsRead.ReadLine();
                        string[] laFields;
                        laFields = lcLine.Split(',');

                        // Each line must split into exactly 22 fields. A blank line splits into
                        // one field and fails here, and a quoted value containing a comma also
                        // changes the count.
                        if (laFields.Length != 22)
                        {
                            lsRead.Close();
                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(2136645) + tcExchangecode.Trim() + "的‘ExistPos文件’結構無效.";
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return false;
                        }

                        DataRow row = tbladdpos.NewRow();

                        // Field 0 must parse with Convert.ToDateTime, and its result must equal
                        // tdTransactiondate exactly, time part included. An unparsable date throws
                        // FormatException into the catch block.
                        if (Convert.ToDateTime(laFields[0]) != tdTransactiondate)  /* tranasaction date. */
                        {
                            lsRead.Close();
                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(1620119) + tcExchangecode.Trim() + " has a different Date." + tdTransactiondate.ToString();
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return false;
                        }

                        // Fields are stored as strings. The DataRow converts each to the column's
                        // type, so a non-numeric value in a numeric column throws and is handled
                        // by the catch block.
                        row["Dtdate"] = laFields[0];                                             //dtdate
                        row["Centerid"] = laFields[1];                                          //centerid
                        row["partycode"] = laFields[2];                                       //partycode
                        row["BranchCode"] = laFields[3];                                         //branchcode
                        row["Booktypecode"] = laFields[4];                                       //booktypecode
                        row["Contractcode"] = laFields[5];                                    //contractcode
                        row["ExercisePrice"] = laFields[6];                                      //exercise price
                        row["Opttype"] = laFields[7];                                            //opttype
                        row["Symbol"] = laFields[8];                                          //symbol
                        row["netbalance"] = laFields[9];
                        row["Settlementlots"] = laFields[10];
                        row["Exercised"] = laFields[11];                                     //exercised
                        row["expired"] = laFields[12];                                       //expired
                        row["Assigned"] = laFields[13];                                      //assigned
                        row["CarryForward"] = laFields[14];                                  //carryforward
                        row["Closingvalue"] = laFields[15];                                   //closingvalue
                        row["Closingrate"] = laFields[16];                                    //closingrate
                        row["Systemvalue"] = laFields[17];                                    //system value
                        row["DevelopmentValue"] = laFields[18];
                        row["Netpremium"] = laFields[19];                                     //ne premium
                        row["Openingvalue"] = laFields[20];                                   //openigvalue
                        row["Openingrate"] = laFields[21];                                    //openingrate
                        // This resource-named column is reset to 0 here and may be replaced by a
                        // ratio in the loop below; 0 means no ratio was set.
                        row[ResourceStringTable.ReadString(2532826)] = 0;

                        // systranno is zeroed for every file-sourced row.
                        row["systranno"] = 0;
                        tbladdpos.Rows.Add(row);
                    }
                }
                if (lsRead != null) { lsRead.Close(); }
                using (lsRead = File.OpenText(tcAdjustedpositionfile))                      /* read each line of the adjusted position file */
                {

                    while (lsRead.Peek() != -1)
                    {
                        string lcLine = lsRead.ReadLine();
                        string[] laFields;
                        laFields = lcLine.Split(',');

                        // Adjusted lines need 24 fields, yet only fields 0 to 21 are mapped below,
                        // so the last two are validated by count but otherwise ignored.
                        if (laFields.Length != 24)
                        {
                            lsRead.Close();
                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(2136645) + tcExchangecode.Trim() + " file structure not valid.";
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return false;
                        }

                        // The row comes from ltbladdpos, so it takes the cloned schema.
                        DataRow row = ltbladdpos.NewRow();

                        if (Convert.ToDateTime(laFields[0]) != tdTransactiondate)  /* tranasaction date. */
                        {
                            lsRead.Close();
                            loVelmera.gcErrormessage = ResourceStringTable.ReadString(1620119) + tcExchangecode.Trim() + " has a different Date." + tdTransactiondate.ToString();
                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }
                            return false;
                        }

                        row["Dtdate"] = laFields[0];                                             //dtdate
                        row["Centerid"] = laFields[1];                                          //centerid
                        row["partycode"] = laFields[2];                                       //partycode
                        row["BranchCode"] = laFields[3];                                         //branchcode
                        row["Booktypecode"] = laFields[4];                                       //booktypecode
                        row["Contractcode"] = laFields[5];                                    //contractcode
                        row["ExercisePrice"] = laFields[6];                                      //exercise price
                        row["Opttype"] = laFields[7];                                            //opttype
                        row["Symbol"] = laFields[8];                                          //symbol
                        row["netbalance"] = laFields[9];
                        row["Settlementlots"] = laFields[10];
                        row["Exercised"] = laFields[11];                                     //exercised
                        row["expired"] = laFields[12];                                       //expired
                        row["Assigned"] = laFields[13];                                      //assigned
                        row["CarryForward"] = laFields[14];                                  //carryforward
                        row["Closingvalue"] = laFields[15];                                   //closingvalue
                        row["Closingrate"] = laFields[16];                                    //closingrate
                        row["Systemvalue"] = laFields[17];                                    //system value
                        row["DevelopmentValue"] = laFields[18];
                        row["Netpremium"] = laFields[19];                                     //ne premium
                        row["Openingvalue"] = laFields[20];                                   //openigvalue
                        row["Openingrate"] = laFields[21];                                    //openingrate
                        row[ResourceStringTable.ReadString(2532826)] = 0;
                        row["systranno"] = 0;

                        ltbladdpos.Rows.Add(row);
                    }
                }
                if (lsRead != null) { lsRead.Close(); }

                // The nine key columns match the value order used in the Find call below.
                // Assigning PrimaryKey throws ConstraintException when two adjusted rows share all
                // nine values, and that failure reaches the catch block.
                DataColumn[] PrimaryKeyColumns = new DataColumn[9];
                PrimaryKeyColumns[0] = ltbladdpos.Columns["Dtdate"];
                PrimaryKeyColumns[1] = ltbladdpos.Columns["Contractcode"];
                PrimaryKeyColumns[2] = ltbladdpos.Columns["ExercisePrice"];
                PrimaryKeyColumns[3] = ltbladdpos.Columns["Opttype"];
                PrimaryKeyColumns[4] = ltbladdpos.Columns["Symbol"];
                PrimaryKeyColumns[5] = ltbladdpos.Columns["netbalance"];
                PrimaryKeyColumns[6] = ltbladdpos.Columns["Settlementlots"];
                PrimaryKeyColumns[7] = ltbladdpos.Columns["Exercised"];
                PrimaryKeyColumns[8] = ltbladdpos.Columns["expired"];
                ltbladdpos.PrimaryKey = PrimaryKeyColumns;
                // Holds the last non-zero ratio found across all rows. It stays 0 when every row
                // keeps its ratio at 0.
                double lnClosingrate = 0;

                for (int lnI = 0; lnI <= tbladdpos.Rows.Count - 1; lnI++)
                {
                    // Looks up the adjusted row with the same nine key values as this row. Keys
                    // must match after type conversion, so two files that write the same number
                    // differently can still match once it is stored in a typed column.
                    DataRow dr = ltbladdpos.Rows.Find(new object[] { tbladdpos.Rows[lnI]["Dtdate"], tbladdpos.Rows[lnI]["Contractcode"], tbladdpos.Rows[lnI]["ExercisePrice"], tbladdpos.Rows[lnI]["Opttype"], tbladdpos.Rows[lnI]["Symbol"], tbladdpos.Rows[lnI]["netbalance"], tbladdpos.Rows[lnI]["Settlementlots"], tbladdpos.Rows[lnI]["Exercised"], tbladdpos.Rows[lnI]["expired"] });
                    // When no adjusted row matches, the existing row keeps its own values. It
                    // still goes through the ratio steps below.
                    if (dr != null)
                    {
                        // Five values are copied from the matched adjusted row: DevelopmentValue,
                        // Netpremium, one resource-named column, Openingrate and Exercised. The
                        // Exercised value is written into a resource-named target column.
                        tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2532924)] = dr["DevelopmentValue"];
                        tbladdpos.Rows[lnI]["Netpremium"] = dr["Netpremium"];
                        tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2532955)] = dr[ResourceStringTable.ReadString(2532955)];
                        tbladdpos.Rows[lnI]["Openingrate"] = dr["Openingrate"];
                        tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2532988)] = dr["Exercised"];
                    }
                    // When this pair of resource-named columns differ, the ratio column is set to
                    // one column divided by another. Double division by zero yields Infinity or
                    // NaN instead of throwing.
                    if (Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533017)]) != Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533046)]))
                    {
                        tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2532826)] = (Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533077)]) / Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533108)]));
                    }

                    // The second comparison runs after the first, so when both pairs differ its
                    // quotient overwrites the first one. For example, 250 / 100 from the first
                    // step would be replaced by 30 / 12 = 2.5 here.
                    if (Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533137)]) != Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533168)]))
                    {
                        tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2532826)] = (Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533201)]) / Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2533137)]));
                    }

                    // A later row with a non-zero ratio replaces an earlier one. For ratios 0,
                    // 1.2, 0 and 1.5 across four rows, lnClosingrate ends as 1.5. NaN also counts
                    // as non-zero here.
                    if (Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2532826)]) != 0)
                    {
                        lnClosingrate = Convert.ToDouble(tbladdpos.Rows[lnI][ResourceStringTable.ReadString(2532826)]);
                    }
                }

                bool lbReturn;
                // Receives the symbol, exchange, book type, settlement, date and the last non-zero
                // ratio. Its result decides whether the merged table is handed back.
                lbReturn = CopyTradeFiletoServer(tcSymbol, loVelmera, tcExchangecode, tcBooktypecode, tnSettlement, tdTransactiondate, lnClosingrate);
                // On failure, gcErrormessage is left as CopyTradeFiletoServer set it and the out
                // table stays null.
                if (!lbReturn)
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open && loTransaction != null)
                    {
                        loTransaction.Rollback();
                    }
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return false;
                }
                // The merged table, including database rows, is handed back only on success.
                tblFinalexistpos = tbladdpos;
                // On success gcErrormessage holds the row count of the merged table rather than an
                // error, for example "42".
                loVelmera.gcErrormessage = "" + tbladdpos.Rows.Count.ToString();
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The connection has already been closed here, as on every other exit after the
                // first check.
                return true; /* the funstion is passed properly */

            }
            catch (System.Exception lsexp)
            {
                string currentMethodname = string.Empty;
                // Looks for a ".name(" frame in the stack trace. When one is found past index 0,
                // the text from six characters after a path marker onward becomes
                // currentMethodname. If the marker is absent, IndexOf returns -1 and the substring
                // starts at index 5.
                if (Regex.IsMatch(lsexp.StackTrace, @"[.][\d_a-zA-Z]+[(]"))
                {
                    if (Regex.Match(lsexp.StackTrace, @"[.][\d_a-zA-Z]+[(]").Index > 0)
                        currentMethodname = lsexp.StackTrace.Substring((lsexp.StackTrace.IndexOf(@"\tranbasenw\", 0) + 6));
                }

                // The message combines the exception text with the name of this method from
                // reflection. It is written to the error log together with the stack trace, firm
                // number and the SQL text built above, which may be empty if the failure came
                // earlier.
                loVelmera.gcErrormessage = "Method: " + lsexp.Message + Environment.NewLine + "Class Name: " + System.Reflection.MethodBase.GetCurrentMethod().Name + ", method name:" + currentMethodname;
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, lsexp.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, "SQL", lcSqlquery);

                // Closes whichever file reader was open when the exception was thrown. Calling
                // Close on an already disposed reader does not throw.
                if (lsRead != null) { lsRead.Close(); }
                if (loTransaction != null)
                {
                    loTransaction.Rollback();
                }
                // Closes the connection here too, so callers see the same closed state after an
                // exception as after a normal return.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                return false;
            }
        }
    }
}
