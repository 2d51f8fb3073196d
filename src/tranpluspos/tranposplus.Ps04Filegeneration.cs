/*
 * Builds a PS04 text file and a result DataSet from two comma-separated source files, the PS03
 * file and the PS04 file. The flow runs in this order: check the connection and the inputs, load
 * the exchange parameter and custodian master, then read both files into one table whose columns
 * come from a database query. After that the work splits in two. With the merge flag set, every
 * row is written back out in a fixed column order and the output path is recorded. Otherwise rows
 * are filtered and matched against square-off records fetched with branch restrictions. All state
 * is shared through loVelmera: the connection, the data adapter, the user's branch filters and
 * gcErrormessage. Every failure sets gcErrormessage, closes the connection and returns null
 * instead of throwing.
 */
#pragma warning disable 0105
#pragma warning disable 0108
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 1591
#pragma warning disable 1718
#pragma warning disable 1720
#pragma warning disable 3019
#pragma warning disable CA1303

namespace tranpluspos
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Text.RegularExpressions;

using Oracle.DataAccess.Client;
using Velmera;
using AldeRia;
using Cytarel;
using System.Reflection;
using ResourceStringTable = Brokerage.ResourceStringTable;

    /// <summary>Generates the PS04 output file from the PS03 and PS04 source files.</summary>
    public partial class tranposplus
    {
        /// <summary>Reads the PS03 and PS04 source files, writes the PS04 output file and returns the processed tables.</summary>
        /// <remarks>Returns null and sets the error message of the common library when processing fails.</remarks>
        public DataSet Ps04Filegeneration( // File Generation For PS04 Files
            int tnSimplymergefile, // 1 Simply Merging of File 0 Don't Simply Merging of File
            System.DateTime tdCloseoutdate, // The as of date of accounts to be processed
            AldeRia.branomex loAldeRia, // Oracle Connection
            string tcExchangecode, // Exchange
            string tcBooktypecode, // Book Type
            int tnSettlement, // Settlement Number
            string tcPs03file, // Input File- PS03
            string tcPs04file, // Input File- PS04
            string tcFilepath, // Output Path
            Velmera.branomex loVelmera, // Oracle Connection for Messages
            Cytarel.branomex loCytarel) // Oracle Connection
        {
            // Declared outside the try so the catch block can close whatever writer is open at the
            // moment a step fails.
            System.IO.StreamWriter loStreamwriter = null;

            // One reader serves both source files in turn, PS03 first and then PS04. The catch
            // block closes it if a failure leaves it open mid-file.
            System.IO.StreamReader loStreamreader = null;

            // Holds the last SQL text built. Both the directory-creation handler and the general
            // catch block pass it to the error log, so the failing query is recorded with the
            // error.
            String lcOraclefilterstring = string.Empty;

            // Tables are added to this set only at the end of a successful run. Every early exit
            // returns null rather than a partly filled set.
            System.Data.DataSet loDs = new System.Data.DataSet();

            // Only row 0 is read. Its numericvalue must be non-zero, and its varextl01 value
            // decides which file rows are kept, rewritten or matched.
            System.Data.DataTable loExchangeparameter = default(System.Data.DataTable); // Exchage Parameters

            // Output folder for the generated file. It is the trimmed tcFilepath, or the system
            // temp folder when that argument is blank.
            String lcPath = null;

            System.Data.DataTable loCustodianmaster = default(System.Data.DataTable); // Custodian Master
            // Service type passed to getCustodianmaster. It is set again to the same value just
            // before the call.
            int lnCustodianmasterservice = 1; // Custodian Master Service Type

            // Receives the query columns first and then one row per accepted line of both source
            // files, PS03 rows ahead of PS04 rows.
            System.Data.DataTable loCommpsdataheader = default(System.Data.DataTable); // Comm PS Data From Dealers Final Upload Header
            // One row variable is reused for every new row, including the single row added to the
            // billing table.
            System.Data.DataRow loCommpsdataheaderrow = null; // Comm PS Data From Dealers Final Upload Row
            String[] laFileseparator;
            String[] laFileseparator4;
            // Filled only with the columns of its database table. In the merge branch it gets one
            // row carrying the output file path.
            System.Data.DataTable loBillingpsdataheader = default(System.Data.DataTable); // Billing PS Data Header
            // Square-off records from the large query in the non-merge branch. They are matched by
            // DataTable.Select for each source row.
            System.Data.DataTable loSquareoffgainpsdataheader = default(System.Data.DataTable);
            int lnI;
            int lnK;
            // Filter fragments for the two custodian master groups. They are spliced many times
            // into the square-off query text.
            String lcFiltercustodian = string.Empty;
            String lcFilterdispatchto = string.Empty;
            System.Data.DataRow loCustodianmasterrow = null;
            // Branch restriction appended to the square-off query. Left empty, it adds nothing, so
            // the query is not narrowed.
            String lcFilterbranch = string.Empty;
            String lcFilterho = string.Empty;
            int lnII;
            int lnL;
            // Per-row type, quantity and side for rows taking the square-off path. They are reset
            // for each such row before use.
            String lcSquareofftype;
            double lnSquareoffqty;
            String lcSquareoffside;
            System.Data.DataRow[] laSquareoffrows;
            // Running total of quantity already written against lnSquareoffqty. The loop body also
            // uses it to work out the last partial line.
            double lnAllocatedqty;
            int lnM;
            double lnLineqty;
            // Per-row type, quantity and side for rows taking the open path. They are reset for
            // each row that reaches that path.
            String lcOpentype;
            double lnOpenqty;
            String lcOpenside;
            String lcAccountcode;
            System.Data.DataRow[] laOpenrows;
            try
            {
                // The method never opens the connection itself, so it must arrive open. There is
                // nothing to close on this exit.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = "Oracle Connection Error";

                    return null;
                }

                // A 32-bit process running on a 64-bit operating system is refused before any data
                // is read.
                if (Environment.Is64BitOperatingSystem && ! Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = "Program Is Not 64 Bit";
                    // The early exits that follow repeat this step: close the shared connection if
                    // it is open, then return null. A caller has to reopen the connection before
                    // calling again.
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // Get Exchange Parameter
                loExchangeparameter = loAldeRia.getExchangeparameter(2, (short) (1), "", "", "check_getbroker", "Yes", tcExchangecode, "", loVelmera);

                // getExchangeparameter reports its outcome through gcErrormessage. Any message
                // that does not begin with "Da" counts as failure and is left in place for the
                // caller. A message shorter than two characters makes Substring throw, which lands
                // in the catch block.
                if (loVelmera.gcErrormessage.Substring(0, (2)) != "Da")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // An empty result means the exchange code is unknown. The message names the code
                // that was passed in.
                if (loExchangeparameter.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = "Exchange parameter not found for Exchange Code " + tcExchangecode;
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // A numericvalue of zero is treated the same as a missing parameter and gives the
                // same message.
                if (Convert.ToInt16(loExchangeparameter.Rows[0]["numericvalue"]) == 0)
                {
                    loVelmera.gcErrormessage = "Exchange parameter not found for Exchange Code " + tcExchangecode;
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // The blank check comes before the existence check, so the message can say which
                // file was never selected rather than reporting a missing path.
                if (string.IsNullOrEmpty(tcPs03file))
                {
                    loVelmera.gcErrormessage = "Please select Source File PS03 in the File Selection tab.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // Same rule for the PS04 file, checked only after PS03 has passed.
                if (string.IsNullOrEmpty(tcPs04file))
                {
                    loVelmera.gcErrormessage = "Please select Source File PS04 in the File Selection tab.";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // File.Exists is also false for a path the process cannot reach. Any such path
                // ends the run here.
                if (! System.IO.File.Exists(tcPs03file))
                {
                    loVelmera.gcErrormessage = "Selected source file for PS Adjustment " + tcPs03file.Trim() + " Does not exists";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // Checked only after the PS03 file has been found.
                if (! System.IO.File.Exists(tcPs04file))
                {
                    loVelmera.gcErrormessage = "Selected source file for PS Adjustment " + tcPs04file.Trim() + " Does not exists";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // A null tcFilepath makes Trim throw, which is handled by the catch block rather
                // than falling back to the temp folder.
                if (tcFilepath.Trim() == "")
                {
                    lcPath = System.IO.Path.GetTempPath();
                }
                else
                {
                    lcPath = tcFilepath.Trim();
                }

                // A missing folder is created, including any missing parent folders. Only a
                // failure to create it ends the run.
                if (! System.IO.Directory.Exists(lcPath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(lcPath);
                    }
                    catch(Exception loErr)
                    {
                        // The creation error is logged with its stack trace before returning,
                        // because gcErrormessage alone keeps only the folder path.
                        loVelmera.gcErrormessage = "Filepath " + lcPath + " Does not exists";

                        loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2437246), loErr.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, ResourceStringTable.ReadString(13298), lcOraclefilterstring);

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }

                        return null;
                    }
                }

                // This empty table is replaced at once by the table that getCustodianmaster
                // returns.
                loCustodianmaster = new System.Data.DataTable();

                lnCustodianmasterservice = 1;
                // Custodian Master 
                loCustodianmaster = loCytarel.getCustodianmaster(lnCustodianmasterservice, (short) (1), "CUSTODIANCODE", "", "", loVelmera);

                // For this call the success marker is a message beginning with "No", unlike the
                // "Da" expected from the exchange parameter call above.
                if (loVelmera.gcErrormessage.Substring(0, (2)) != "No")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    return null;
                }

                // The composite key (custgrpcode, custodiancode) is what lets Rows.Find look rows
                // up in the merge branch, with the values in this order. If the returned rows hold
                // a duplicate pair, setting the key throws and the run ends in the catch block.
                loCustodianmaster.PrimaryKey = new DataColumn[] {loCustodianmaster.Columns["custgrpcode"], loCustodianmaster.Columns["custodiancode"], };
                // Getting PS Header Records
                loCommpsdataheader = new System.Data.DataTable();

                // The header query is put together from resource strings in a fixed order. The
                // pieces must stay in this sequence or the SQL text changes.
                lcOraclefilterstring = string.Empty;
                lcOraclefilterstring = ResourceStringTable.ReadString(2527792);
                lcOraclefilterstring += ResourceStringTable.ReadString(2527859) + ResourceStringTable.ReadString(2527924) + ResourceStringTable.ReadString(2527989) + ResourceStringTable.ReadString(2528054) + ResourceStringTable.ReadString(2528121) + ResourceStringTable.ReadString(2528188) + ResourceStringTable.ReadString(292582) + ResourceStringTable.ReadString(2528253);
                lcOraclefilterstring += ResourceStringTable.ReadString(2143435) + ResourceStringTable.ReadString(2528322) + ResourceStringTable.ReadString(803833) + ResourceStringTable.ReadString(2528393) + ResourceStringTable.ReadString(2528464) + ResourceStringTable.ReadString(2528507) + ResourceStringTable.ReadString(2528554) + ResourceStringTable.ReadString(2528605);
                lcOraclefilterstring += ResourceStringTable.ReadString(2528654) + ResourceStringTable.ReadString(2528707) + ResourceStringTable.ReadString(2528754) + ResourceStringTable.ReadString(2528805) + ResourceStringTable.ReadString(2528854) + ResourceStringTable.ReadString(2528907) + ResourceStringTable.ReadString(2528954) + ResourceStringTable.ReadString(2529005);
                lcOraclefilterstring += ResourceStringTable.ReadString(2529054) + ResourceStringTable.ReadString(2529107) + ResourceStringTable.ReadString(2529144) + ResourceStringTable.ReadString(2529183) + ResourceStringTable.ReadString(2529230) + ResourceStringTable.ReadString(2529281) + ResourceStringTable.ReadString(2529330) + ResourceStringTable.ReadString(2529383);
                lcOraclefilterstring += ResourceStringTable.ReadString(2529430) + ResourceStringTable.ReadString(2529479) + ResourceStringTable.ReadString(2529520) + ResourceStringTable.ReadString(2529571) + ResourceStringTable.ReadString(2529616) + ResourceStringTable.ReadString(293742);
                // The adapter is stored on loVelmera, so it stays reachable after this method
                // returns and is replaced by each later query.
                loVelmera.moDataadapter = new OracleDataAdapter(lcOraclefilterstring, loVelmera.gcConn);
                // Fill gives the table its columns, plus any rows the query returns, before the
                // file lines are appended. Every column name assigned below must exist in this
                // result or the assignment throws.
                loVelmera.moDataadapter.Fill(loCommpsdataheader);

                // Reset so that no row from an earlier step is reused by mistake.
                loCommpsdataheaderrow = null;

                // Reading PS03 File
                loStreamreader = System.IO.File.OpenText(tcPs03file);
                // Peek returns -1 only at the end of the stream, so each remaining line is read as
                // one record. An empty file adds no rows and is not an error.
                while (loStreamreader.Peek() != -1)
                {
                    // A plain split on commas with no quote handling. A comma inside a field
                    // raises the field count and fails the check below.
                    laFileseparator = loStreamreader.ReadLine().Split(',');
                    // Any count other than 37, fewer as well as more, ends the run with this
                    // message. Rows already added from this file stay in the table, but the method
                    // returns null anyway.
                    if (laFileseparator.Length != 37)
                    {
                        loStreamreader.Close();

                        loVelmera.gcErrormessage = "Invalid file format for " + tcExchangecode.Trim() + " File Contains more columns";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }

                        return null;
                    }

                    // The row is created before the date check but added only after it, so a line
                    // with the wrong date is never stored.
                    loCommpsdataheaderrow = loCommpsdataheader.NewRow();

                    // Field 0 is parsed with the current culture and compared with the full
                    // DateTime, time part included. If tdCloseoutdate carried 10:30 and the file
                    // held only a date, they would differ and the run would end. Text that cannot
                    // be parsed throws into the catch block.
                    if (Convert.ToDateTime(laFileseparator[0]) != tdCloseoutdate)
                    {
                        loStreamreader.Close();

                        loVelmera.gcErrormessage = "Invalid file format for " + tcExchangecode.Trim() + " Got some different dates " + tdCloseoutdate.ToString();

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }

                        return null;
                    }

                    // Fields map by position, 0 through 36, to the CMN columns. A value that
                    // cannot be converted to its column's data type throws, and the run ends in
                    // the catch block.
                    loCommpsdataheaderrow["CMNLDGEOFDATE"] = laFileseparator[0];
                    loCommpsdataheaderrow["CMNRECTYPE"] = laFileseparator[1];
                    loCommpsdataheaderrow["CMNEXCHANGECODE"] = laFileseparator[2];
                    loCommpsdataheaderrow["CMNSTKBRANCHCODE"] = laFileseparator[3];
                    loCommpsdataheaderrow["CMNSETTLEMENT"] = laFileseparator[4];
                    loCommpsdataheaderrow["CMNSETTLENO"] = laFileseparator[5];
                    loCommpsdataheaderrow["CMNSETTLETYPE"] = laFileseparator[6];
                    loCommpsdataheaderrow["CMNMARKETTYPE"] = laFileseparator[7];
                    loCommpsdataheaderrow["CMNTRADEDATE"] = laFileseparator[8];
                    loCommpsdataheaderrow["CMNINSTRUMENTTYPE"] = laFileseparator[9];
                    loCommpsdataheaderrow["CMNSYMBOL"] = laFileseparator[10];
                    loCommpsdataheaderrow["CMNSCRIPCODE"] = laFileseparator[11];
                    loCommpsdataheaderrow["CMNSERIES"] = laFileseparator[12];
                    loCommpsdataheaderrow["CMNPARTYCODE"] = laFileseparator[13];
                    loCommpsdataheaderrow["CMNSELLQTY"] = laFileseparator[14];
                    loCommpsdataheaderrow["CMNBUYQTY"] = laFileseparator[15];
                    loCommpsdataheaderrow["CMNSELLVALUE"] = laFileseparator[16];
                    loCommpsdataheaderrow["CMNBUYVALUE"] = laFileseparator[17];
                    loCommpsdataheaderrow["CMNSTTVALUE"] = laFileseparator[18];
                    loCommpsdataheaderrow["CMNGROSSBROKAPPLIED"] = laFileseparator[19];
                    loCommpsdataheaderrow["CMNSERVICETAXAPPLIED"] = laFileseparator[20];
                    loCommpsdataheaderrow["CMNOTHERCHRG1"] = laFileseparator[21];
                    loCommpsdataheaderrow["CMNOTHERCHRG2"] = laFileseparator[22];
                    loCommpsdataheaderrow["CMNOTHERCHRG3"] = laFileseparator[23];
                    loCommpsdataheaderrow["CMNOTHERCHRG4"] = laFileseparator[24];
                    loCommpsdataheaderrow["CMNOTHERCHRG5"] = laFileseparator[25];
                    loCommpsdataheaderrow["CMNOTHERCHRG6"] = laFileseparator[26];
                    loCommpsdataheaderrow["CMNCLICODE"] = laFileseparator[27];
                    loCommpsdataheaderrow["CMNPRO_CLI_AC_SBU"] = laFileseparator[28];
                    loCommpsdataheaderrow["CMNINTBRANCHCODE"] = laFileseparator[29];
                    loCommpsdataheaderrow["CMNCRTDT"] = laFileseparator[30];
                    loCommpsdataheaderrow["CMNINTERNALNETTING"] = laFileseparator[31];
                    loCommpsdataheaderrow["CMNNETTINGTYPE"] = laFileseparator[32];
                    loCommpsdataheaderrow["CMNACCPOSTINDICATOR"] = laFileseparator[33];
                    loCommpsdataheaderrow["CMNINTERNALVALUE"] = laFileseparator[34];
                    loCommpsdataheaderrow["CMNINTERNALGROSSBROK"] = laFileseparator[35];
                    loCommpsdataheaderrow["CMNINTERNALSTAX"] = laFileseparator[36];

                    // The row is added in the Added state, which matters for the Delete calls in
                    // the non-merge branch.
                    loCommpsdataheader.Rows.Add(loCommpsdataheaderrow);
                }

                // Closed before the same variable is reopened on the PS04 file.
                if (loStreamreader != null)
                {
                    loStreamreader.Close();
                }

                // Reading PS04 File
                loStreamreader = System.IO.File.OpenText(tcPs04file);
                // Same read loop as PS03, applied to the PS04 file.
                while (loStreamreader.Peek() != -1)
                {
                    laFileseparator4 = loStreamreader.ReadLine().Split(',');
                    // Same rule of exactly 37 fields, and the same message, for PS04 lines.
                    if (laFileseparator4.Length != 37)
                    {
                        loStreamreader.Close();

                        loVelmera.gcErrormessage = "Invalid file format for " + tcExchangecode.Trim() + " File Contains more columns";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }

                        return null;
                    }

                    // Getting PS Sub Detail Records
                    if (laFileseparator4[4].Trim() != Convert.ToString(loExchangeparameter.Rows[0]["varextl01"]).Trim())
                    {
                        // Reached only when field 4 differs from the exchange parameter's
                        // varextl01. Lines whose field 4 matches are skipped without any date
                        // check.
                        loCommpsdataheaderrow = loCommpsdataheader.NewRow();

                        // The date check applies only to the PS04 lines that are kept.
                        if (Convert.ToDateTime(laFileseparator4[0]) != tdCloseoutdate)
                        {
                            loStreamreader.Close();

                            loVelmera.gcErrormessage = "Invalid file format for " + tcExchangecode.Trim() + " Got some different dates " + tdCloseoutdate.ToString();

                            if (loVelmera.gcConn.State == ConnectionState.Open)
                            {
                                loVelmera.gcConn.Close();
                            }

                            return null;
                        }

                        // Same positional mapping as for PS03, so rows from both files share one
                        // layout.
                        loCommpsdataheaderrow["CMNLDGEOFDATE"] = laFileseparator4[0];
                        loCommpsdataheaderrow["CMNRECTYPE"] = laFileseparator4[1];
                        loCommpsdataheaderrow["CMNEXCHANGECODE"] = laFileseparator4[2];
                        loCommpsdataheaderrow["CMNSTKBRANCHCODE"] = laFileseparator4[3];
                        loCommpsdataheaderrow["CMNSETTLEMENT"] = laFileseparator4[4];
                        loCommpsdataheaderrow["CMNSETTLENO"] = laFileseparator4[5];
                        loCommpsdataheaderrow["CMNSETTLETYPE"] = laFileseparator4[6];
                        loCommpsdataheaderrow["CMNMARKETTYPE"] = laFileseparator4[7];
                        loCommpsdataheaderrow["CMNTRADEDATE"] = laFileseparator4[8];
                        loCommpsdataheaderrow["CMNINSTRUMENTTYPE"] = laFileseparator4[9];
                        loCommpsdataheaderrow["CMNSYMBOL"] = laFileseparator4[10];
                        loCommpsdataheaderrow["CMNSCRIPCODE"] = laFileseparator4[11];
                        loCommpsdataheaderrow["CMNSERIES"] = laFileseparator4[12];
                        loCommpsdataheaderrow["CMNPARTYCODE"] = laFileseparator4[13];
                        loCommpsdataheaderrow["CMNSELLQTY"] = laFileseparator4[14];
                        loCommpsdataheaderrow["CMNBUYQTY"] = laFileseparator4[15];
                        loCommpsdataheaderrow["CMNSELLVALUE"] = laFileseparator4[16];
                        loCommpsdataheaderrow["CMNBUYVALUE"] = laFileseparator4[17];
                        loCommpsdataheaderrow["CMNSTTVALUE"] = laFileseparator4[18];
                        loCommpsdataheaderrow["CMNGROSSBROKAPPLIED"] = laFileseparator4[19];
                        loCommpsdataheaderrow["CMNSERVICETAXAPPLIED"] = laFileseparator4[20];
                        loCommpsdataheaderrow["CMNOTHERCHRG1"] = laFileseparator4[21];
                        loCommpsdataheaderrow["CMNOTHERCHRG2"] = laFileseparator4[22];
                        loCommpsdataheaderrow["CMNOTHERCHRG3"] = laFileseparator4[23];
                        loCommpsdataheaderrow["CMNOTHERCHRG4"] = laFileseparator4[24];
                        loCommpsdataheaderrow["CMNOTHERCHRG5"] = laFileseparator4[25];
                        loCommpsdataheaderrow["CMNOTHERCHRG6"] = laFileseparator4[26];
                        loCommpsdataheaderrow["CMNCLICODE"] = laFileseparator4[27];
                        loCommpsdataheaderrow["CMNPRO_CLI_AC_SBU"] = laFileseparator4[28];
                        loCommpsdataheaderrow["CMNINTBRANCHCODE"] = laFileseparator4[29];
                        loCommpsdataheaderrow["CMNCRTDT"] = laFileseparator4[30];
                        loCommpsdataheaderrow["CMNINTERNALNETTING"] = laFileseparator4[31];
                        loCommpsdataheaderrow["CMNNETTINGTYPE"] = laFileseparator4[32];
                        loCommpsdataheaderrow["CMNACCPOSTINDICATOR"] = laFileseparator4[33];
                        loCommpsdataheaderrow["CMNINTERNALVALUE"] = laFileseparator4[34];
                        loCommpsdataheaderrow["CMNINTERNALGROSSBROK"] = laFileseparator4[35];
                        loCommpsdataheaderrow["CMNINTERNALSTAX"] = laFileseparator4[36];

                        // PS04 rows follow all PS03 rows in the table, and the later loops process
                        // them in that order.
                        loCommpsdataheader.Rows.Add(loCommpsdataheaderrow);
                    }
                }

                // Closing here releases the PS04 file before any output is written.
                if (loStreamreader != null)
                {
                    loStreamreader.Close();
                }

                // Getting Billing Header Records
                loBillingpsdataheader = new System.Data.DataTable();

                // A condition that is never true returns no rows, so Fill builds only the columns
                // of the billing table.
                lcOraclefilterstring = "SELECT * FROM TRANSACTION_BILLINGPSDATAHEADER_T WHERE 1 = 2";

                loVelmera.moDataadapter = new OracleDataAdapter(lcOraclefilterstring, loVelmera.gcConn);

                loVelmera.moDataadapter.Fill(loBillingpsdataheader);

                // A value of exactly 1 selects the plain merge. Any other value takes the
                // filtering and matching branch.
                if (tnSimplymergefile == 1)
                {
                    String lcOutputfilepath = String.Empty;
                    // The name is built from the trimmed exchange code, book type and settlement
                    // number, with a hard-coded backslash. For folder C:\Out, exchange " AB ",
                    // book "CD" and settlement 15, the path is C:\Out\PS04AB_CD_15.txt.
                    lcOutputfilepath = lcPath + @"\" + "PS04" + tcExchangecode.Trim() + "_" + tcBooktypecode.Trim() + "_" + tnSettlement.ToString() + ".txt";

                    // An earlier file with the same name is removed first, so the writer below
                    // creates it fresh.
                    if (File.Exists(lcOutputfilepath))
                    {
                        File.Delete(lcOutputfilepath);
                    }

                    // A billing row that carries only the output path, so the caller can find the
                    // file through the returned set.
                    loCommpsdataheaderrow = loBillingpsdataheader.NewRow();

                    loCommpsdataheaderrow["CMNLDGEOUTFILEPATH"] = lcOutputfilepath;

                    loBillingpsdataheader.Rows.Add(loCommpsdataheaderrow);

                    // StreamWriter with only a path writes UTF-8 text and creates the file.
                    loStreamwriter = new System.IO.StreamWriter(lcOutputfilepath);

                    // One line is written per table row, PS03 rows before PS04 rows. The line
                    // lists the row's fields in a fixed order, without CMNRECTYPE. Some of the
                    // column names are read from the resource string table.
                    for (lnI = 0; lnI <= loCommpsdataheader.Rows.Count - 1; lnI++)
                    {
                        // The market type takes the settlement number value when it starts with
                        // "*", or when the settlement number differs from varextl01. For example,
                        // with varextl01 "X1", settle no "C05" and market type "N", the market
                        // type becomes "C05". An empty market type makes Substring throw.
                        if (Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNMARKETTYPE"]).Substring(0,1) == "*" || Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSETTLENO"]).Trim() != Convert.ToString(loExchangeparameter.Rows[0]["varextl01"]).Trim())
                        {
                            loCommpsdataheader.Rows[lnI]["CMNMARKETTYPE"] = loCommpsdataheader.Rows[lnI]["CMNSETTLENO"];
                        }

                        // The key order matches the primary key: the exchange code is looked up as
                        // custgrpcode and the settlement number as custodiancode. Comparisons in a
                        // DataTable ignore case by default, so "c05" can match a stored "C05".
                        loCustodianmasterrow = loCustodianmaster.Rows.Find(new object[] {tcExchangecode,loCommpsdataheader.Rows[lnI]["CMNSETTLENO"]});

                        if (loCustodianmasterrow != null)
                        {
                            // On a match, the custodian code exactly as stored in the master
                            // overrides whatever market type the step above left.
                            loCommpsdataheader.Rows[lnI]["CMNMARKETTYPE"] = loCustodianmasterrow["custodiancode"];
                        }

                        // Writing Bill Text File
                        loStreamwriter.WriteLine(Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNLDGEOFDATE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNEXCHANGECODE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSTKBRANCHCODE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSETTLEMENT"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSETTLENO"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSETTLETYPE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNMARKETTYPE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNTRADEDATE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNINSTRUMENTTYPE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSYMBOL"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSCRIPCODE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSERIES"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI][ResourceStringTable.ReadString(2530352)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI][ResourceStringTable.ReadString(2530369)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI][ResourceStringTable.ReadString(2530388)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI][ResourceStringTable.ReadString(2530413)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNBUYVALUE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSTTVALUE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNGROSSBROKAPPLIED"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNSERVICETAXAPPLIED"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNOTHERCHRG1"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI][ResourceStringTable.ReadString(2530436)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI][ResourceStringTable.ReadString(2530457)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNOTHERCHRG6"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNCLICODE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI][ResourceStringTable.ReadString(2530482)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNINTBRANCHCODE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNCRTDT"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNINTERNALNETTING"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNNETTINGTYPE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNACCPOSTINDICATOR"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNINTERNALVALUE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNINTERNALGROSSBROK"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnI]["CMNINTERNALSTAX"]));
                    }

                    // Closing flushes buffered lines to disk. Until this point the file may be
                    // incomplete.
                    if (loStreamwriter != null)
                    {
                        loStreamwriter.Close();
                    }
                }
                else
                {
                    // Rows added from the files are still in the Added state, and Delete removes
                    // such rows from the collection at once. Walking backwards keeps the indexes
                    // still to be visited valid. A row is dropped when its CMNINTERNALSTAX,
                    // CMNOTHERCHRG6 or CMNCLICODE converts to a non-zero number.
                    for (lnK = loCommpsdataheader.Rows.Count - 1; lnK >= 0; lnK--)
                    {
                        if (Convert.ToDouble(loCommpsdataheader.Rows[lnK]["CMNINTERNALSTAX"]) != 0 || Convert.ToDouble(loCommpsdataheader.Rows[lnK]["CMNOTHERCHRG6"]) != 0 || Convert.ToDouble(loCommpsdataheader.Rows[lnK]["CMNCLICODE"]) != 0)
                        {
                            loCommpsdataheader.Rows[lnK].Delete();
                        }
                    }

                    // Commits the deletions. Any rows that came from the query were Unchanged and
                    // are only marked Deleted until now, and reading a marked row's fields in the
                    // loops below would throw.
                    loCommpsdataheader.AcceptChanges();

                    // The fragments are fixed text, for example custgrpcode = 'CUSTODIAN'. They
                    // carry no user input.
                    lcFiltercustodian = "custgrpcode = '" + "CUSTODIAN" + "'";

                    lcFilterdispatchto = "custgrpcode = '" + "DISPATCHTO" + "'";

                    lcFilterbranch = string.Empty;

                    lcFilterho = string.Empty;

                    // Only a branch id that starts with "*" and is not "*001" gets a restriction.
                    // Every other id leaves both filters empty and the query covers all branches.
                    if (loVelmera.gcBranchid.Substring(0, 1) == "*")
                    {
                        if (loVelmera.gcBranchid != "*001")
                        {
                            // When gnSubho is 1, the restriction lists several sub-branches joined
                            // by "or". Otherwise it is a single branch code.
                            if (loVelmera.gnSubho == 1)
                            {
                                lcFilterbranch = ResourceStringTable.ReadString(403);
                                // For gaSubbranchho {"B1","B2",""}, the steps run as follows. B1
                                // is appended and the next entry is non-blank, so " or " follows.
                                // Then B2 is appended, and the next entry is blank, so a space is
                                // added and the loop stops. The result is the prefix plus
                                // "branchcode = 'B1' or branchcode = 'B2' ". A non-blank last
                                // entry adds no trailing separator.
                                for (lnII = 0; lnII <= loVelmera.gaSubbranchho.Length - 1; lnII++)
                                {
                                    // Single quotes inside the code are doubled before it is
                                    // placed between quotes.
                                    lcFilterbranch = lcFilterbranch + "branchcode = '" + ToSqlLiteral(loVelmera.gaSubbranchho[lnII]) + "'";
                                    if (lnII +1 <= loVelmera.gaSubbranchho.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchho[lnII + 1].Trim() != string.Empty)
                                        {
                                            lcFilterbranch += " or ";
                                        }
                                        else
                                        {
                                            lcFilterbranch += " ";

                                            break;
                                        }
                                    }
                                }

                                // Any one of the eight user filter flags starts a second filter
                                // built over gaSubbranchcode. Only the first flag found in the
                                // order below chooses the column. A set gnRelationshipfilter alone
                                // falls through to BRANCHCODE.
                                if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                                {
                                    lcFilterho += ResourceStringTable.ReadString(403);
                                    for (lnII = 0; lnII <= loVelmera.gaSubbranchcode.Length - 1; lnII++)
                                    {
                                        if (loVelmera.gnFamilyfilter == 1)
                                        {
                                            lcFilterho = lcFilterho + "FAMILYCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }
                                        else if (loVelmera.gnSubFamilyfilter == 1)
                                        {
                                            lcFilterho = lcFilterho + "SUBFAMILYCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }
                                        else if (loVelmera.gnDealerfilter == 1)
                                        {
                                            lcFilterho = lcFilterho + "DEALERCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }
                                        else if (loVelmera.gnCurDealerfilter == 1)
                                        {
                                            lcFilterho = lcFilterho + "CURDEALERCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }
                                        else if (loVelmera.gnCrossdealerfilter == 1)
                                        {
                                            // With the cross-dealer flag, each code matches either
                                            // the dealer column or the cross-dealer column, and
                                            // the two are joined by "or".
                                            lcFilterho += "DEALERCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'" + " or CROSSDEALER = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }
                                        else if (loVelmera.gnTeamleaderfilter == 1)
                                        {
                                            lcFilterho = lcFilterho + "TEAMLEADERCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }
                                        else if (loVelmera.gnIntroducerfilter == 1)
                                        {
                                            lcFilterho = lcFilterho + "INTRODUCERCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }
                                        else
                                        {
                                            lcFilterho = lcFilterho + "BRANCHCODE = '" + loVelmera.gaSubbranchcode[lnII] + "'";
                                        }

                                        // Same stopping rule as the branch list: the loop stops at
                                        // the first blank code after the current one.
                                        if (lnII +1 <= loVelmera.gaSubbranchcode.Length - 1)
                                        {
                                            if (loVelmera.gaSubbranchcode[lnII + 1].Trim() != string.Empty)
                                            {
                                                lcFilterho += " or ";
                                            }
                                            else
                                            {
                                                lcFilterho += " ";

                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else  // Branch filter
                            {
                                // A single branch code, with its quotes doubled, becomes the whole
                                // restriction.
                                lcFilterbranch = "branchCode = '" + ToSqlLiteral(loVelmera.gcBranchcode) + "'";
                            }
                        }
                    }

                    // Getting Square Off Records
                    loSquareoffgainpsdataheader = new System.Data.DataTable();

                    // The square-off query is assembled from resource strings, with the custodian
                    // and dispatch fragments spliced in at fixed points. Any change must keep the
                    // order of every piece, because the SQL exists only as this sequence.
                    lcOraclefilterstring = string.Empty;
                    lcOraclefilterstring += ResourceStringTable.ReadString(1054665) + ResourceStringTable.ReadString(291039) + ResourceStringTable.ReadString(757358) + ResourceStringTable.ReadString(1054746) + ResourceStringTable.ReadString(1054811) + ResourceStringTable.ReadString(291432) + ResourceStringTable.ReadString(757433) + ResourceStringTable.ReadString(757510);
                    lcOraclefilterstring += ResourceStringTable.ReadString(288523) + ResourceStringTable.ReadString(288424) + ResourceStringTable.ReadString(288606) + ResourceStringTable.ReadString(808784) + ResourceStringTable.ReadString(1054880) + ResourceStringTable.ReadString(808861) + ResourceStringTable.ReadString(1055092) + ResourceStringTable.ReadString(291282);
                    lcOraclefilterstring += ResourceStringTable.ReadString(1055246) + ResourceStringTable.ReadString(1055313) + ResourceStringTable.ReadString(1055388) + ResourceStringTable.ReadString(2090222) + ResourceStringTable.ReadString(2090428) + ResourceStringTable.ReadString(809359) + ResourceStringTable.ReadString(809438) + ResourceStringTable.ReadString(809515);
                    lcOraclefilterstring += ResourceStringTable.ReadString(809628) + ResourceStringTable.ReadString(809725) + ResourceStringTable.ReadString(809818) + ResourceStringTable.ReadString(809919) + ResourceStringTable.ReadString(810028) + ResourceStringTable.ReadString(810137) + ResourceStringTable.ReadString(809110) + ResourceStringTable.ReadString(2530503);
                    lcOraclefilterstring += ResourceStringTable.ReadString(809278) + ResourceStringTable.ReadString(2437267) + ResourceStringTable.ReadString(2437298) + ResourceStringTable.ReadString(2437458) + ResourceStringTable.ReadString(2026339) + ResourceStringTable.ReadString(473706) + ResourceStringTable.ReadString(2437499) + ResourceStringTable.ReadString(2437578);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2437740) + ResourceStringTable.ReadString(2437898) + ResourceStringTable.ReadString(2438030) + ResourceStringTable.ReadString(810254);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810287) + lcFiltercustodian + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810287) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810627) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810797) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810797) + lcFiltercustodian + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(424591) + ResourceStringTable.ReadString(473706) + ResourceStringTable.ReadString(789480) + ResourceStringTable.ReadString(810993);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811030) + lcFiltercustodian + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811030) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811228) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811400) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811400) + lcFiltercustodian + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(341245) + ResourceStringTable.ReadString(811525) + ResourceStringTable.ReadString(811564) + ResourceStringTable.ReadString(811599) + ResourceStringTable.ReadString(345021);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFiltercustodian + ResourceStringTable.ReadString(810410);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(811967) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812113) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFilterdispatchto + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(811967) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812113) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812267);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(812509) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812610) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812719);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(812509) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812610) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFilterdispatchto + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(813019) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(813165) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFiltercustodian + ResourceStringTable.ReadString(810920);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(813019) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(813165) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(73348) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(404518) + ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(345021);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFiltercustodian + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(813319);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(813319);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812267) + ResourceStringTable.ReadString(813453);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812719) + ResourceStringTable.ReadString(813453);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(813542);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFiltercustodian + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(813542);
                    lcOraclefilterstring += ResourceStringTable.ReadString(73348) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(404518) + ResourceStringTable.ReadString(813676) + ResourceStringTable.ReadString(813707) + ResourceStringTable.ReadString(810254);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810797) + lcFilterdispatchto + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810797) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814248) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810287) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(810287) + lcFilterdispatchto + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(810483);
                    lcOraclefilterstring += ResourceStringTable.ReadString(424591) + ResourceStringTable.ReadString(473706) + ResourceStringTable.ReadString(790342) + ResourceStringTable.ReadString(810993);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814418) + lcFilterdispatchto + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814418) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814620) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814794) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814794) + lcFilterdispatchto + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(347708) + ResourceStringTable.ReadString(74538) + ResourceStringTable.ReadString(811525) + ResourceStringTable.ReadString(8457) + ResourceStringTable.ReadString(814921) + ResourceStringTable.ReadString(345021);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFilterdispatchto + ResourceStringTable.ReadString(810410);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(813019) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(813165) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFiltercustodian + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(811967) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812113) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815022);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(812509) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812610) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815264);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(812509) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812610) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFiltercustodian + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(813019) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(813165) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFilterdispatchto + ResourceStringTable.ReadString(810920);
                    lcOraclefilterstring += ResourceStringTable.ReadString(403298) + ResourceStringTable.ReadString(811844) + ResourceStringTable.ReadString(811967) + ResourceStringTable.ReadString(404196) + ResourceStringTable.ReadString(812113) + ResourceStringTable.ReadString(404455);
                    lcOraclefilterstring += ResourceStringTable.ReadString(73348) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(404518) + ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(345021);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFilterdispatchto + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(813542);
                    lcOraclefilterstring += ResourceStringTable.ReadString(812877) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(813542);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815022) + ResourceStringTable.ReadString(813453);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815264) + ResourceStringTable.ReadString(813453);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(813319);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811702) + lcFilterdispatchto + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(813319);
                    lcOraclefilterstring += ResourceStringTable.ReadString(73348) + ResourceStringTable.ReadString(73403) + ResourceStringTable.ReadString(404518) + ResourceStringTable.ReadString(813676) + ResourceStringTable.ReadString(815422) + ResourceStringTable.ReadString(815713);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811030) + lcFiltercustodian + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811030) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811228) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811400) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811400) + lcFiltercustodian + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(341245) + ResourceStringTable.ReadString(815748);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815795) + lcFilterdispatchto + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815795) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816018) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816202) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816202) + lcFilterdispatchto + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(816340) + ResourceStringTable.ReadString(810993);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814794) + lcFiltercustodian + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814794) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816411) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814418) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(814418) + lcFiltercustodian + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(814545);
                    lcOraclefilterstring += ResourceStringTable.ReadString(347708) + ResourceStringTable.ReadString(74538) + ResourceStringTable.ReadString(811525) + ResourceStringTable.ReadString(811564) + ResourceStringTable.ReadString(811599) + ResourceStringTable.ReadString(390978);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFiltercustodian + ResourceStringTable.ReadString(810410);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(816854) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817002) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFilterdispatchto + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(816854) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817002) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817158);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(817348) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817451) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFilterdispatchto + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(817706) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817854) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFiltercustodian + ResourceStringTable.ReadString(810920);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(817706) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817854) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(398367) + ResourceStringTable.ReadString(398424) + ResourceStringTable.ReadString(392179) + ResourceStringTable.ReadString(72388) + ResourceStringTable.ReadString(390978);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFiltercustodian + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(818010);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(818010);
                    lcOraclefilterstring += ResourceStringTable.ReadString(818146) + ResourceStringTable.ReadString(818390);
                    lcOraclefilterstring += ResourceStringTable.ReadString(818481) + ResourceStringTable.ReadString(818390);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(818641);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFiltercustodian + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(818641);
                    lcOraclefilterstring += ResourceStringTable.ReadString(398367) + ResourceStringTable.ReadString(398424) + ResourceStringTable.ReadString(392179) + ResourceStringTable.ReadString(818777);
                    lcOraclefilterstring += ResourceStringTable.ReadString(818969) + lcFilterdispatchto + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(819099);
                    lcOraclefilterstring += ResourceStringTable.ReadString(818969) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(819099);
                    lcOraclefilterstring += ResourceStringTable.ReadString(819176) + ResourceStringTable.ReadString(819099);
                    lcOraclefilterstring += ResourceStringTable.ReadString(819352) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(819099);
                    lcOraclefilterstring += ResourceStringTable.ReadString(819352) + lcFilterdispatchto + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(819099);
                    lcOraclefilterstring += ResourceStringTable.ReadString(72388) + ResourceStringTable.ReadString(72431) + ResourceStringTable.ReadString(819482) + ResourceStringTable.ReadString(811564) + ResourceStringTable.ReadString(811599) + ResourceStringTable.ReadString(390978);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFilterdispatchto + ResourceStringTable.ReadString(810410);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(817706) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817854) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFiltercustodian + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(816854) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817002) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(819523);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(817348) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817451) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFiltercustodian + ResourceStringTable.ReadString(810554);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(817706) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817854) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFilterdispatchto + ResourceStringTable.ReadString(810920);
                    lcOraclefilterstring += ResourceStringTable.ReadString(415726) + ResourceStringTable.ReadString(816729) + ResourceStringTable.ReadString(816854) + ResourceStringTable.ReadString(472337) + ResourceStringTable.ReadString(817002) + ResourceStringTable.ReadString(417071);
                    lcOraclefilterstring += ResourceStringTable.ReadString(398367) + ResourceStringTable.ReadString(398424) + ResourceStringTable.ReadString(392179) + ResourceStringTable.ReadString(347708) + ResourceStringTable.ReadString(390978);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFilterdispatchto + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(818641);
                    lcOraclefilterstring += ResourceStringTable.ReadString(817562) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(818641);
                    lcOraclefilterstring += ResourceStringTable.ReadString(819713) + ResourceStringTable.ReadString(818390);
                    lcOraclefilterstring += ResourceStringTable.ReadString(819957) + ResourceStringTable.ReadString(818390);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(818010);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816585) + lcFilterdispatchto + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(818010);
                    lcOraclefilterstring += ResourceStringTable.ReadString(398367) + ResourceStringTable.ReadString(398424) + ResourceStringTable.ReadString(392179) + ResourceStringTable.ReadString(820117) + ResourceStringTable.ReadString(820293);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2438188) + ResourceStringTable.ReadString(2438305) + ResourceStringTable.ReadString(2438467) + ResourceStringTable.ReadString(2090984) + ResourceStringTable.ReadString(2289511) + ResourceStringTable.ReadString(426978) + ResourceStringTable.ReadString(2438599) + ResourceStringTable.ReadString(2438672);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2438793) + ResourceStringTable.ReadString(2438925) + ResourceStringTable.ReadString(2438994) + ResourceStringTable.ReadString(2439111) + ResourceStringTable.ReadString(2439220) + ResourceStringTable.ReadString(2439331) + ResourceStringTable.ReadString(2439430) + ResourceStringTable.ReadString(2439541);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2439650) + ResourceStringTable.ReadString(2439786) + ResourceStringTable.ReadString(2439843) + ResourceStringTable.ReadString(2439948) + ResourceStringTable.ReadString(2440045) + ResourceStringTable.ReadString(2440138) + ResourceStringTable.ReadString(2440227) + ResourceStringTable.ReadString(2440324);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2440387) + ResourceStringTable.ReadString(2440492) + ResourceStringTable.ReadString(2440581) + ResourceStringTable.ReadString(2440690) + ResourceStringTable.ReadString(2440795) + ResourceStringTable.ReadString(2440866) + ResourceStringTable.ReadString(2440931) + ResourceStringTable.ReadString(2441042);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2441145) + ResourceStringTable.ReadString(2441246) + ResourceStringTable.ReadString(2441349) + ResourceStringTable.ReadString(2441438) + ResourceStringTable.ReadString(2441576);
                    // The financial year is inserted with its quotes doubled, between pieces read
                    // from the resource table.
                    lcOraclefilterstring += ResourceStringTable.ReadString(2441714) + ToSqlLiteral(loVelmera.gcFinancialyear) + ResourceStringTable.ReadString(386);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2089040) + ResourceStringTable.ReadString(2441807) + ResourceStringTable.ReadString(2441912) + ResourceStringTable.ReadString(2442009) + ResourceStringTable.ReadString(2442058) + ResourceStringTable.ReadString(2442165) + ResourceStringTable.ReadString(2442264) + ResourceStringTable.ReadString(2442315);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2442424) + ResourceStringTable.ReadString(2442517) + ResourceStringTable.ReadString(2442566) + ResourceStringTable.ReadString(2442673) + ResourceStringTable.ReadString(2442764) + ResourceStringTable.ReadString(2442861) + ResourceStringTable.ReadString(2442912) + ResourceStringTable.ReadString(2443021);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2530633);
                    // The firm number is inserted the same way.
                    lcOraclefilterstring += ResourceStringTable.ReadString(1238978) + ToSqlLiteral(loVelmera.gcFirmnumber) + ResourceStringTable.ReadString(287657);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2443122) + ResourceStringTable.ReadString(2443197) + ResourceStringTable.ReadString(2526978) + ResourceStringTable.ReadString(2443262);
                    // The exchange code and the book type below are both passed through
                    // ToSqlLiteral before they are inserted.
                    lcOraclefilterstring += ResourceStringTable.ReadString(2443347) + ToSqlLiteral(tcExchangecode) + ResourceStringTable.ReadString(386);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2443406) + ToSqlLiteral(tcBooktypecode) + ResourceStringTable.ReadString(386);
                    // The settlement number goes in as an integer with no quoting. The branch
                    // restriction is appended right after it, and when it is empty nothing is
                    // added.
                    lcOraclefilterstring += ResourceStringTable.ReadString(2443461) + tnSettlement.ToString() + ResourceStringTable.ReadString(13298) + lcFilterbranch;
                    // The invariant culture keeps the date text the same whatever the machine's
                    // regional settings, using a format read from the resource table.
                    lcOraclefilterstring += ResourceStringTable.ReadString(2527229) + tdCloseoutdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
                    lcOraclefilterstring += ResourceStringTable.ReadString(343987) + ResourceStringTable.ReadString(2290771) + ResourceStringTable.ReadString(2443585) + ResourceStringTable.ReadString(2290822) + ResourceStringTable.ReadString(2290873) + ResourceStringTable.ReadString(2290918) + ResourceStringTable.ReadString(2290965) + ResourceStringTable.ReadString(2291010);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2384718) + ResourceStringTable.ReadString(2291112) + ResourceStringTable.ReadString(2291165) + ResourceStringTable.ReadString(2291220) + ResourceStringTable.ReadString(2291283) + ResourceStringTable.ReadString(2291350) + ResourceStringTable.ReadString(2291401) + ResourceStringTable.ReadString(544237);
                    lcOraclefilterstring += ResourceStringTable.ReadString(558153) + ResourceStringTable.ReadString(544335) + ResourceStringTable.ReadString(2291456) + ResourceStringTable.ReadString(2291507) + ResourceStringTable.ReadString(2291564) + ResourceStringTable.ReadString(2443646) + ResourceStringTable.ReadString(2443709) + ResourceStringTable.ReadString(2291619);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2291672) + ResourceStringTable.ReadString(2291725) + ResourceStringTable.ReadString(2291796) + ResourceStringTable.ReadString(2291859) + ResourceStringTable.ReadString(2291920) + ResourceStringTable.ReadString(2291985) + ResourceStringTable.ReadString(2292054) + ResourceStringTable.ReadString(2292123);
                    lcOraclefilterstring += ResourceStringTable.ReadString(2443824) + ResourceStringTable.ReadString(2384971) + ResourceStringTable.ReadString(2292196) + ResourceStringTable.ReadString(2292251) + ResourceStringTable.ReadString(2292306) + ResourceStringTable.ReadString(352550) + ResourceStringTable.ReadString(815713);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811030) + lcFiltercustodian + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811030) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811228) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811400) + lcFilterdispatchto + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(811400) + lcFiltercustodian + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(811155);
                    lcOraclefilterstring += ResourceStringTable.ReadString(341206) + ResourceStringTable.ReadString(341245) + ResourceStringTable.ReadString(815748);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815795) + lcFilterdispatchto + ResourceStringTable.ReadString(810410) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(815795) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816018) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816202) + lcFiltercustodian + ResourceStringTable.ReadString(810554) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(816202) + lcFilterdispatchto + ResourceStringTable.ReadString(810920) + ResourceStringTable.ReadString(815933);
                    lcOraclefilterstring += ResourceStringTable.ReadString(69306) + ResourceStringTable.ReadString(69357) + ResourceStringTable.ReadString(835927) + ResourceStringTable.ReadString(96987) + ResourceStringTable.ReadString(2443943) + ResourceStringTable.ReadString(2444002) + ResourceStringTable.ReadString(835802) + ResourceStringTable.ReadString(835857);
                    // The adapter is replaced on loVelmera with this query, and the query runs on
                    // the shared connection.
                    loVelmera.moDataadapter = new OracleDataAdapter(lcOraclefilterstring, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(loSquareoffgainpsdataheader);

                    // With no square-off records, the run ends before any output is written in
                    // this branch.
                    if (loSquareoffgainpsdataheader.Rows.Count == 0)
                    {
                        loVelmera.gcErrormessage = "No Records Found";

                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }

                        return null;
                    }

                    // Forward pass over the rows that survived the delete step. Each row takes
                    // either the square-off path or the open path, never both.
                    for (lnL = 0; lnL <= loCommpsdataheader.Rows.Count - 1; lnL++)
                    {
                        // A row whose settlement number differs from varextl01 takes the
                        // square-off path only if that number converts to zero. "0" and "000" both
                        // qualify. Text that is not numeric makes Convert.ToInt32 throw into the
                        // catch block.
                        if (Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSETTLENO"]).Trim() != Convert.ToString(loExchangeparameter.Rows[0]["varextl01"]).Trim())
                        {
                            if (Convert.ToInt32(loCommpsdataheader.Rows[lnL]["CMNSETTLENO"]) == 0)
                            {
                                lcSquareofftype = string.Empty;
                                lnSquareoffqty = 0d;
                                lcSquareoffside = string.Empty;
                                // A positive CMNOTHERCHRG6 selects the first type and side.
                                // Otherwise a negative CMNCLICODE selects the second. When neither
                                // holds, the type and side stay empty and the quantity stays zero.
                                if (Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNOTHERCHRG6"]) > 0d)
                                {
                                    lcSquareofftype = ResourceStringTable.ReadString(2530712);
                                    lnSquareoffqty = Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNOTHERCHRG6"]);
                                    lcSquareoffside = ResourceStringTable.ReadString(572227);
                                }
                                else if (Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNCLICODE"]) < 0d)
                                {
                                    lcSquareofftype = ResourceStringTable.ReadString(2530743);
                                    // The quantity keeps its negative sign here. No absolute value
                                    // is taken.
                                    lnSquareoffqty = Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNCLICODE"]);
                                    lcSquareoffside = ResourceStringTable.ReadString(1673308);
                                }

                                // The filter text joins resource strings with the row's values.
                                // The settlement number is padded to 10 characters, so "0" becomes
                                // "0" followed by nine spaces. The scrip code is converted to a
                                // number, so "00123" becomes 123. Only the first character of the
                                // series is used. An empty series makes Substring throw.
                                laSquareoffrows = loSquareoffgainpsdataheader.Select(ResourceStringTable.ReadString(2530774) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSETTLENO"]).Trim().PadRight(10, ' ') + ResourceStringTable.ReadString(2530799) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNINSTRUMENTTYPE"]) + ResourceStringTable.ReadString(2530852) + Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNSCRIPCODE"]) + ResourceStringTable.ReadString(2530891) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSERIES"]).Substring(0, 1) + ResourceStringTable.ReadString(168322) + lcSquareofftype + ResourceStringTable.ReadString(2530958) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSYMBOL"]) + ResourceStringTable.ReadString(1158));

                                if (laSquareoffrows.Length > 0)
                                {
                                    // Allocation restarts at zero for each source row, with the
                                    // matched rows visited from index 0.
                                    lnAllocatedqty = 0d;
                                    lnM = 0;
                                    while (lnSquareoffqty < lnAllocatedqty && lnM <= laSquareoffrows.Length - 1)
                                    {
                                        lnLineqty = 0d;
                                        // A matched row whose absolute quantity still fits under
                                        // lnSquareoffqty is taken whole. Otherwise the line gets
                                        // only the remainder and the allocation reaches the
                                        // target. With 60 already allocated, a target of 100 and a
                                        // row of 70: 130 is over 100, so the line gets 40 and the
                                        // allocation becomes 100.
                                        if (lnAllocatedqty + Math.Abs(Convert.ToDouble(laSquareoffrows[lnM][ResourceStringTable.ReadString(992858)])) <= lnSquareoffqty)
                                        {
                                            lnLineqty = Math.Abs(Convert.ToDouble(laSquareoffrows[lnM][ResourceStringTable.ReadString(992858)]));
                                            lnAllocatedqty += Math.Abs(Convert.ToDouble(laSquareoffrows[lnM][ResourceStringTable.ReadString(992858)]));
                                        }
                                        else
                                        {
                                            lnLineqty = lnSquareoffqty - lnAllocatedqty;
                                            lnAllocatedqty = lnSquareoffqty;
                                        }

                                        // One line per allocated part. Exchange parameter values
                                        // and matched-row fields fill the account and price
                                        // columns. lnLineqty goes into one of two side columns and
                                        // 0 into the other. The value column is lnLineqty times
                                        // the rate column. Numbers are formatted with the current
                                        // culture.
                                        loStreamwriter.WriteLine(Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNLDGEOFDATE"]) + ResourceStringTable.ReadString(2527326) + Convert.ToString(loExchangeparameter.Rows[0][ResourceStringTable.ReadString(1580403)]).Trim() + ResourceStringTable.ReadString(2527337) + Convert.ToString(loExchangeparameter.Rows[0]["varextl01"]).Trim() + ResourceStringTable.ReadString(2527344) + Convert.ToString(laSquareoffrows[lnM][ResourceStringTable.ReadString(1564402)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNTRADEDATE"]).Trim() + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNINSTRUMENTTYPE"]) + "," + tdCloseoutdate.ToString(ResourceStringTable.ReadString(2037636), System.Globalization.CultureInfo.InvariantCulture) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSCRIPCODE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSERIES"]) + ResourceStringTable.ReadString(2444383) + Convert.ToString(laSquareoffrows[lnM][ResourceStringTable.ReadString(992820)]) + "," + Convert.ToString(laSquareoffrows[lnM][ResourceStringTable.ReadString(2386595)]) + "," + Convert.ToString(laSquareoffrows[lnM][ResourceStringTable.ReadString(992839)]) + "," + Convert.ToString(laSquareoffrows[lnM][ResourceStringTable.ReadString(2386618)]) + ResourceStringTable.ReadString(2527351) + Convert.ToString(lcSquareoffside == ResourceStringTable.ReadString(572227) ? lnLineqty : 0d) + "," + Convert.ToString(lcSquareoffside == ResourceStringTable.ReadString(1673308) ? lnLineqty : 0d) + ResourceStringTable.ReadString(2527386) + Convert.ToString(loCommpsdataheader.Rows[lnL][ResourceStringTable.ReadString(2530985)]) + ResourceStringTable.ReadString(2531004) + Convert.ToString(lnLineqty * Convert.ToDouble(loCommpsdataheader.Rows[lnL][ResourceStringTable.ReadString(2530985)])) + ResourceStringTable.ReadString(2531019) + Convert.ToString(laSquareoffrows[lnM][ResourceStringTable.ReadString(2444808)]) + "," + Convert.ToString(laSquareoffrows[lnM][ResourceStringTable.ReadString(2445206)]));

                                        // Moves to the next matched row. The loop also stops once
                                        // every matched row has been visited.
                                        lnM++;
                                    }
                                }

                                // Skips the open-position steps, so a square-off row is never
                                // written a second time below.
                                continue;
                            }
                        }

                        // Reached by every row whose settlement number equals varextl01 or
                        // converts to something other than zero. Type, quantity and side are
                        // chosen by the same rules as on the square-off path.
                        lcOpentype = string.Empty;
                        lnOpenqty = 0d;
                        lcOpenside = string.Empty;
                        if (Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNOTHERCHRG6"]) > 0d)
                        {
                            lcOpentype = ResourceStringTable.ReadString(2530712);
                            lnOpenqty = Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNOTHERCHRG6"]);
                            lcOpenside = ResourceStringTable.ReadString(572227);
                        }
                        else if (Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNCLICODE"]) < 0d)
                        {
                            lcOpentype = ResourceStringTable.ReadString(2530743);
                            lnOpenqty = Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNCLICODE"]);
                            lcOpenside = ResourceStringTable.ReadString(1673308);
                        }

                        // The first lookup uses CMNMARKETTYPE as read from the file, because the
                        // market type rewrite happens only in the merge branch.
                        laOpenrows = loSquareoffgainpsdataheader.Select(ResourceStringTable.ReadString(2530774) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNMARKETTYPE"]).Trim().PadRight(10, ' ') + ResourceStringTable.ReadString(2530799) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNINSTRUMENTTYPE"]) + ResourceStringTable.ReadString(2530852) + Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNSCRIPCODE"]) + ResourceStringTable.ReadString(2530891) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSERIES"]).Substring(0, 1) + ResourceStringTable.ReadString(168322) + lcOpentype + ResourceStringTable.ReadString(2530958) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSYMBOL"]) + ResourceStringTable.ReadString(1158));

                        // A line is written only when this first lookup finds nothing and the
                        // retry by settlement number finds rows. A row matched by market type
                        // produces no output line.
                        if (laOpenrows.Length == 0)
                        {
                            laOpenrows = loSquareoffgainpsdataheader.Select(ResourceStringTable.ReadString(2530774) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSETTLENO"]).Trim().PadRight(10, ' ') + ResourceStringTable.ReadString(2530799) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNINSTRUMENTTYPE"]) + ResourceStringTable.ReadString(2530852) + Convert.ToDouble(loCommpsdataheader.Rows[lnL]["CMNSCRIPCODE"]) + ResourceStringTable.ReadString(2530891) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSERIES"]).Substring(0, 1) + ResourceStringTable.ReadString(168322) + lcOpentype + ResourceStringTable.ReadString(2530958) + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSYMBOL"]) + ResourceStringTable.ReadString(1158));

                            // The account code is the padded settlement number when the retry
                            // found rows, and the padded market type when it found none.
                            if (laOpenrows.Length > 0)
                            {
                                lcAccountcode = Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSETTLENO"]).Trim().PadRight(10, ' ');
                            }
                            else
                            {
                                lcAccountcode = Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNMARKETTYPE"]).Trim().PadRight(10, ' ');
                            }

                            if (laOpenrows.Length > 0)
                            {
                                // One line per source row, not per matched row. The quantities
                                // come from the row itself, with lnOpenqty placed in the column
                                // for its side and 0 in the other.
                                loStreamwriter.WriteLine(Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNLDGEOFDATE"]) + ResourceStringTable.ReadString(2527326) + Convert.ToString(loExchangeparameter.Rows[0][ResourceStringTable.ReadString(1580403)]).Trim() + ResourceStringTable.ReadString(2527337) + Convert.ToString(loExchangeparameter.Rows[0]["varextl01"]).Trim() + ResourceStringTable.ReadString(2527344) + lcAccountcode + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNTRADEDATE"]).Trim() + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNINSTRUMENTTYPE"]) + "," + tdCloseoutdate.ToString(ResourceStringTable.ReadString(2037636), System.Globalization.CultureInfo.InvariantCulture) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSCRIPCODE"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNSERIES"]) + ResourceStringTable.ReadString(2444383) + Convert.ToString(loCommpsdataheader.Rows[lnL][ResourceStringTable.ReadString(2531026)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL]["CMNBUYQTY"]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL][ResourceStringTable.ReadString(2530413)]) + "," + Convert.ToString(loCommpsdataheader.Rows[lnL][ResourceStringTable.ReadString(2531047)]) + ResourceStringTable.ReadString(2527351) + Convert.ToString(lcOpenside == ResourceStringTable.ReadString(572227) ? lnOpenqty : 0d) + "," + Convert.ToString(lcOpenside == ResourceStringTable.ReadString(1673308) ? lnOpenqty : 0d) + ResourceStringTable.ReadString(2527386) + Convert.ToString(loCommpsdataheader.Rows[lnL][ResourceStringTable.ReadString(2530985)]) + ResourceStringTable.ReadString(2531004) + Convert.ToString(loCommpsdataheader.Rows[lnL][ResourceStringTable.ReadString(2531074)]) + ResourceStringTable.ReadString(2531091));
                            }
                        }
                    }

                    // In this branch the returned set holds the square-off table first, then the
                    // comm table, then the billing table, which has no rows here. A caller that
                    // reads tables by position must allow for that order.
                    loDs.Tables.Add(loSquareoffgainpsdataheader);

                    // Closes the writer once every row has been processed.
                    if (loStreamwriter != null)
                    {
                        loStreamwriter.Close();
                    }
                }

                // In the merge branch the set holds just two tables, the comm table and then the
                // billing table.
                loDs.Tables.Add(loCommpsdataheader);

                loDs.Tables.Add(loBillingpsdataheader);

                return loDs;
            }
            catch(Exception loEx)
            {
                // The error location stays 0 unless the stack trace carries file and line details.
                Int32 lnErrorLoc = 0;

                if (Regex.IsMatch(loEx.StackTrace, @"(?i).cs:\sline\s(\d+)"))
                {
                    if (Regex.Match(loEx.StackTrace, @"(?i).cs:\sline\s(\d+)").Index > 0)
                    {
                        lnErrorLoc = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(loEx.StackTrace.Substring(loEx.StackTrace.IndexOf(":line ") + 6)));
                    }
                }

                // The message names the failing routine and the location found, for example
                // "Error: <message>", then a new line, then "Routine Name:Ps04Filegeneration Error
                // Location :245".
                loVelmera.gcErrormessage = "Error: " + loEx.Message + System.Environment.NewLine + "Routine Name:" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error Location :" + lnErrorLoc;

                // The connection is closed before logging. Each failure path leaves it closed,
                // whatever the step.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                // The log entry joins the user id and the login address into one field and
                // includes the last SQL text that was built.
                loVelmera.WriteToErrorLog(ResourceStringTable.ReadString(2531104), loEx.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcOraclefilterstring);

                // Closing a reader or writer that is already closed has no effect, so both can be
                // closed here without tracking which one was open.
                if (loStreamreader != null)
                {
                    loStreamreader.Close();
                }

                if (loStreamwriter != null)
                {
                    loStreamwriter.Close();
                }

                // The caller tells failure from success only by this null and the text in
                // gcErrormessage.
                return null;
            }
        }

        /// <summary>
        /// Makes text safe to place between single quotes in the SQL by doubling each quote, so A'B
        /// becomes A''B. A null input becomes an empty string. The caller must add the surrounding
        /// quotes itself.
        /// </summary>
        private static string ToSqlLiteral(string tcValue)
        {
            return (tcValue ?? string.Empty).Replace("'", "''");
        }

    }
}
