/*
 * Reads rows from an XML file into a DataTable and writes a text file for each run of consecutive
 * rows that share a transaction voucher value. It then sends every row's values to the database as
 * array-bound parameters of one SQL statement, run inside a transaction. The connection in the
 * branomex argument must already be open. Column names, message texts and SQL fragments all come
 * from Brokerage.ResourceStringTable.ReadString by numeric id. On success it returns a table with
 * one row per written file path. On any failure it sets gcErrormessage, closes the connection if
 * open and returns null.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using Oracle.DataAccess.Types;
using Velmera;
using System.Reflection;
using Oracle.DataAccess.Client;
using Microsoft.VisualBasic;
namespace Shortage
{
    public partial class Shortdelivery
    {
        /// <summary>
        /// A blank tcFilepath falls back to the system temp folder. A blank or whitespace
        /// tcInternalcode falls back to each row's own internal code column in the written lines.
        /// </summary>
        public DataTable updateInternalMktShortage(branomex loVelmera,string tcXmlfilename, string tcFilepath, string tcInternalcode)
        {
            // Holds the most recent SQL text so that both error-log calls can record the statement
            // in use. It is still empty if the failure comes before any query.
            String lcsqlcmd = string.Empty;
            // One writer is kept across loop iterations and replaced each time the voucher value
            // changes.
            StreamWriter loStreamwriter = null;

            OracleCommand loCommand = loVelmera.gcConn.CreateCommand();
            // Stays null until the bulk statement starts, so the catch block rolls back only when
            // a transaction was actually begun.
            OracleTransaction loTransaction = null;

            try
            {
                // A closed connection is reported without trying to close it again.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1);
                    return null;
                }
                // A 32-bit process on a 64-bit system is rejected before any file or database
                // work.
                if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                String lcFolderpath;
                // A null tcFilepath makes Trim throw, which lands in the outer catch and returns
                // null.
                if (tcFilepath.Trim() == "")
                {
                    lcFolderpath = System.IO.Path.GetTempPath();
                }
                else
                {
                    lcFolderpath = tcFilepath.Trim();
                }
                // A missing folder is created. If creation fails, the folder path is placed inside
                // the message and the error is logged with the SQL text, which is still empty
                // here.
                if (!System.IO.Directory.Exists(lcFolderpath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(lcFolderpath);
                    }
                    catch (Exception loError)
                    {
                        loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1686233) + lcFolderpath + Brokerage.ResourceStringTable.ReadString(1686260);
                        loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, loError.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, Brokerage.ResourceStringTable.ReadString(13298), lcsqlcmd);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();

                        return null;
                    }
                }

                // Whitespace-only names pass this check and are then rejected by the existence
                // check below.
                if(string.IsNullOrEmpty(tcXmlfilename))
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1924665);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();

                    return null;
                }

                if (!System.IO.File.Exists(tcXmlfilename))
                {
                    loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(1924784) + tcXmlfilename.Trim() + Brokerage.ResourceStringTable.ReadString(1924851);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();

                    return null;
                }
                

                var loXmldataset = new DataTable();
                // Each column read by name in the loop must exist in this table; otherwise the
                // indexer throws and the outer catch returns null.
                loXmldataset.ReadXml(tcXmlfilename);
                
                // Parallel lists take one entry per XML row, all at the same index. Each becomes
                // one array-bound parameter, so all must end with the same length.
                var lcColtransactvoucher = new List<String>();
                var lcColcaseref = new List<String>();
                var lcColbuyqty = new List<Int64>();
                var lcColuom = new List<Int64>();
                var lcColloccode = new List<Int64>();
                var lcColdeliveredqty = new List<Int64>();
                var lcColfirmnum = new List<Int64>();
                var lcColbulkmetrictonid = new List<String>();
                var lcColdocnum = new List<String>();
                var lcColtype = new List<String>();
                var lcColmarkettype = new List<Int64>();

                // lcDocumentnumber is the voucher value of the file currently open. Comparing each
                // row against it decides when a new file starts.
                String lcDocumentnumber = string.Empty;
                String lcFilename = string.Empty;

                // Fill gives this table its columns from the query. Any rows the query returns are
                // also kept and count in the total reported at the end.
                DataTable loCommondataset = new DataTable();
                lcsqlcmd = Brokerage.ResourceStringTable.ReadString(1924884);
                // The adapter is stored on the shared loVelmera object rather than kept local.
                loVelmera.moDataadapter = new OracleDataAdapter(lcsqlcmd, loVelmera.gcConn);
                loVelmera.moDataadapter.Fill(loCommondataset);
                // Stays 1 throughout and is right-padded to seven characters in the second line
                // layout.
                var ln_odstandard = 1;

                for (var i = 0; i <= (loXmldataset.Rows.Count - 1); i++)
                {
                    // Convert.ToInt64 throws on non-numeric text, which sends the whole call to
                    // the catch block before any database write.
                    lcColbulkmetrictonid.Add(Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(171164)]));
                    lcColcaseref.Add(Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(171224)]));
                    lcColbuyqty.Add(Convert.ToInt64(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925001)]));
                    lcColloccode.Add(Convert.ToInt64(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925018)]));
                    lcColuom.Add(Convert.ToInt64(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925033)])); 
                    lcColdeliveredqty.Add(Convert.ToInt64(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925056)]));
                    lcColtransactvoucher.Add(Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(169592)]));
                    lcColdocnum.Add(Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(167784)]));
                    lcColfirmnum.Add(Convert.ToInt64(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(285728)]));
                    lcColtype.Add(Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(285670)]));
                    // Read as Int32 and widened into the Int64 list.
                    lcColmarkettype.Add(Convert.ToInt32(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925077)]));

                    // Grouping depends on row order. Vouchers A, A, B produce two files, while A,
                    // B, A produce three.
                    if (lcDocumentnumber != Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(169592)]))
                    {
                        // At the first row no file is open yet, so there is nothing to close or
                        // record.
                        if (i > 0)
                        {
                            DataRow loDatarow = loCommondataset.NewRow();
                            loDatarow[Brokerage.ResourceStringTable.ReadString(293957)] = lcFilename;
                            loCommondataset.Rows.Add(loDatarow);
                            loStreamwriter.Close();
                        }

                        // The path joins the folder, a fixed piece, the trimmed voucher, document
                        // number and firm number, the user id and a suffix. A user-supplied folder
                        // is used exactly as given, with no separator added.
                        lcFilename = lcFolderpath + Brokerage.ResourceStringTable.ReadString(1925100) + Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(169592)]).Trim() + Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(167784)]).Trim() + Convert.ToInt64(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(285728)]).ToString().Trim() + loVelmera.gcUserid.Trim() + Brokerage.ResourceStringTable.ReadString(1925119);
                        // Creates the file, or overwrites it if it already exists.
                        loStreamwriter = new StreamWriter(lcFilename);
                        lcDocumentnumber = Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(169592)]);
                    }

                    // Only rows whose location code is above zero get a line. The other rows still
                    // go into the lists and into the bulk statement.
                    if (Convert.ToInt64(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925018)]) > 0)
                    {
                        // The line layout is chosen by the type column. A type that matches
                        // neither of the two values writes nothing.
                        if (Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(285670)]).Equals(Brokerage.ResourceStringTable.ReadString(572227)))
                        {
                            // Layout one is the type, then the location code written twice,
                            // another column, and the internal code, with separators between them.
                            loStreamwriter.WriteLine(Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(285670)]) + Brokerage.ResourceStringTable.ReadString(1763544) +
                                                     Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925018)]) + Brokerage.ResourceStringTable.ReadString(1763544) +
                                                     Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925018)]) + Brokerage.ResourceStringTable.ReadString(1763544) +
                                                    Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925128)]) + Brokerage.ResourceStringTable.ReadString(1925161) +
                                                    (String.IsNullOrEmpty(tcInternalcode) || String.IsNullOrWhiteSpace(tcInternalcode) ? Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1564402)]) : tcInternalcode) + 
                                                    Brokerage.ResourceStringTable.ReadString(1925182)
                                                );       
                        }
                        else if (Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(285670)]).Equals(Brokerage.ResourceStringTable.ReadString(168415)))
                        {
                            // Layout two is the type, the padded counter, two more columns, the
                            // location code and the internal code.
                            loStreamwriter.WriteLine(Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(285670)]) + Brokerage.ResourceStringTable.ReadString(1925217) +
                                                     ln_odstandard.ToString().PadRight(7,' ') + Brokerage.ResourceStringTable.ReadString(1925222) +
                                                     Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925233)]) + Brokerage.ResourceStringTable.ReadString(809) +
                                                     Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925254)]) + Brokerage.ResourceStringTable.ReadString(1925275) +
                                                     Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1925018)]) + Brokerage.ResourceStringTable.ReadString(1925366) +
                                                    (String.IsNullOrEmpty(tcInternalcode) || String.IsNullOrWhiteSpace(tcInternalcode) ? Convert.ToString(loXmldataset.Rows[i][Brokerage.ResourceStringTable.ReadString(1564402)]) : tcInternalcode) +
                                                    Brokerage.ResourceStringTable.ReadString(1925397)
                                        );                            
                        }

                    }
                }


                // Records the last open file after the loop. With no XML rows this still adds one
                // row, holding the initial file name.
                DataRow loCommonrow = loCommondataset.NewRow();
                loCommonrow[Brokerage.ResourceStringTable.ReadString(293957)] = lcFilename;
                loCommondataset.Rows.Add(loCommonrow);

                // The writer stays null only when there were no XML rows.
                if (loStreamwriter != null)
                    loStreamwriter.Close();

                // With no rows the database step is skipped, and the method still returns the
                // table.
                if (lcColbulkmetrictonid.Count > 0)
                {
                    loCommand.Parameters.Clear();
                    
                    lcsqlcmd = Brokerage.ResourceStringTable.ReadString(1925486);
                    // The firm number is concatenated straight into the SQL text, while every
                    // per-row value is passed as a bind parameter.
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1925555) + loVelmera.gcFirmnumber + Brokerage.ResourceStringTable.ReadString(1925592);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1925748);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1926066);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1926308);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1926554);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1926800);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1926907);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1926950);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1926987);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927090);                    
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927193);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927292);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927389);                    
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927440);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927467);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927623);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927748);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1927779);
                    lcsqlcmd += Brokerage.ResourceStringTable.ReadString(1928029);
                    loCommand.CommandType = CommandType.Text;
                    loCommand.CommandText = lcsqlcmd;

                    // The transaction starts only here, so a failure during file writing has
                    // nothing to roll back.
                    loTransaction = loVelmera.gcConn.BeginTransaction();
                    loCommand.Transaction = loTransaction;
                    // Parameters are matched by name, so the order of the Add calls below does not
                    // have to follow the SQL text.
                    loCommand.BindByName = true;
                    // Array binding runs the statement once per element in a single call. For 3
                    // XML rows each parameter holds 3 values and the statement runs 3 times.
                    loCommand.ArrayBindCount = lcColbulkmetrictonid.Count();

                    // Sizes given here are the declared lengths of the character parameters.
                    var lotransactvcno = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928191), OracleDbType.Char, 4, ParameterDirection.Input);
                    var loDocnum = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928214), OracleDbType.Char, 2, ParameterDirection.Input);
                    var lofirmnum = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928245), OracleDbType.NChar, 10, ParameterDirection.Input);
                    var loCaseref = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928264), OracleDbType.Char, 10, ParameterDirection.Input);
                    var loBulktonid = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928289), OracleDbType.Char, 10, ParameterDirection.Input);
                    var loMarkettype = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928316), OracleDbType.NChar, 2, ParameterDirection.Input);
                    var lolocate = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928345), OracleDbType.Long, 9, ParameterDirection.Input);
                    var loDeliveredqty = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928374), OracleDbType.Long, 9, ParameterDirection.Input);
                    var loBuyqty = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928403), OracleDbType.Long, 9, ParameterDirection.Input);
                    var loUom = new OracleParameter(Brokerage.ResourceStringTable.ReadString(1928434), OracleDbType.Long, 9, ParameterDirection.Input);

                    // Each Value is an array whose length must equal ArrayBindCount.
                    loCommand.Parameters.Add(lotransactvcno).Value = lcColtransactvoucher.ToArray();
                    loCommand.Parameters.Add(loDocnum).Value = lcColdocnum.ToArray();
                    loCommand.Parameters.Add(lofirmnum).Value = lcColfirmnum.ToArray();
                    loCommand.Parameters.Add(loCaseref).Value = lcColcaseref.ToArray();
                    loCommand.Parameters.Add(loBulktonid).Value = lcColbulkmetrictonid.ToArray();
                    loCommand.Parameters.Add(loMarkettype).Value = lcColmarkettype.ToArray();
                    loCommand.Parameters.Add(lolocate).Value = lcColloccode.ToArray();
                    loCommand.Parameters.Add(loDeliveredqty).Value = lcColdeliveredqty.ToArray();
                    loCommand.Parameters.Add(loBuyqty).Value = lcColbuyqty.ToArray();
                    loCommand.Parameters.Add(loUom).Value = lcColuom.ToArray();

                    loCommand.ExecuteNonQuery();
                    // Commits only after every array element ran. An exception before this point
                    // is rolled back in the catch block.
                    loTransaction.Commit();
                }
                
                // The count includes the file rows plus any rows the setup query returned.
                loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16686) + loCommondataset.Rows.Count.ToString();
                return loCommondataset;

            }
            catch (Exception ex)
            {
                // The line number is taken from the stack trace text: the digits found six
                // characters after a marker string. It stays 0 when the pattern is absent or
                // matches at index 0.
                int lnLinenumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)))
                {
                    if (Conversion.Val(System.Text.RegularExpressions.Regex.Match(ex.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index) > 0)
                        lnLinenumber = Convert.ToInt32(Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6)));
                }

                loVelmera.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine +
                                            Brokerage.ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name +
                                            Brokerage.ResourceStringTable.ReadString(16783) + lnLinenumber;
                // Rolls back before closing the connection, so no partial array execution is
                // committed.
                if (loTransaction != null) loTransaction.Rollback();
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();

                // The log receives the user id joined to the login address, plus the last SQL text
                // built.
                loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcsqlcmd);
                return null;
            }
        }
    }
}
