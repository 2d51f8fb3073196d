/*
 * Registers strike entries for a set of positions. It reads a position table and a strike table
 * from XML files and looks up the registered client. For each position row it builds a position
 * entry, a contra entry against that client, a strike entry and a strike contra entry, all held in
 * parallel lists. Entry numbers come from repeated MAX+1 queries on stt_filex, raised above
 * numbers already taken in this run because nothing is inserted until the loop ends. The lists are
 * then written with ODP.NET array binding in one transaction, as two or three bulk inserts.
 * Failures set loVelmera.gcErrormessage and return null; success returns a fixed non-null string.
 */
#region Using directives
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Linq;
using Oracle.DataAccess.Client;
#endregion

namespace tranpluspos
{
    #region tranposplus
    public partial class tranposplus
    {
        /// <summary>
        /// Quote mark that wraps the exception message and method name in the error text built in
        /// the catch block.
        /// </summary>
        private const string lQuotes = "\"";
        /// <summary>
        /// Pattern the catch block uses to test whether the stack trace ends in a ":line N"
        /// location. Without RegexOptions.Multiline, $ matches only at the end of the whole trace
        /// or before a final newline, so only the last frame is tested.
        /// </summary>
        private const string lDisplaystackscript = @":line \d+$";
        /// <summary>
        /// Label placed before the method name in the error text built in the catch block.
        /// </summary>
        private const string lScriptName = "Method: ";
//------------------------------------------------------------------------------------
// Function		:  Strikemodification
// This routine is called to peform the strike order register
//
//------------------------------------------------------------------------------------
public string Strikemodification(Velmera.branomex loVelmera, DateTime tdTransactiondate, 
                                string tcPositionXmlFilename,string tcStrikexmlfile,
                                AldeRia.branomex loAldeRia,
                                double tnBonusmultiplier, double tnReductionvalue,string tcExchangeOperation)
{
    // Holds the last SQL text built. The catch block passes it to the error log, so the log shows
    // which numbering query or insert was under way when the failure happened.
    string lcSqlStatement = string.Empty;
    DataTable loPositionTable = new DataTable();
    DataTable loStrikeTable = new DataTable();
    // Stays null until the inserts start, so the catch block rolls back only when a transaction
    // was actually begun.
    OracleTransaction loTrans = null;
    // One command object is reused for all three inserts. Its CommandText, ArrayBindCount and
    // parameter list are reset before each execution.
    OracleCommand loCmd = loVelmera.gcConn.CreateCommand();

    try
    {
        // Scratch table refilled by each numbering query. Column 0 holds the next fxdl_no and
        // column 1 the next fxdl_doc, after the adjustment made by loTakennumbers.
        DataTable loEntryNoTable = new DataTable();

        /** If the connection is not open then open a new connection */
        if (loVelmera.gcConn.State != System.Data.ConnectionState.Open)
        {
            // An unopened connection is reported, not opened, so the caller must open
            // loVelmera.gcConn before calling. This path needs no close.
            loVelmera.gcErrormessage = "UIConnectionError";
            return null;
        }
            
        // Rejects a 32-bit process on a 64-bit OS before any file or database work. The reason
        // reaches the caller only through gcErrormessage.
        if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
        {
            loVelmera.gcErrormessage = "Calling 32 bit DLL from 64 bit operating system!";
            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
            {
                loVelmera.gcConn.Close();
            }
            return null;
        }
        // Each input check below sets gcErrormessage, closes the connection and returns null.
        // Callers therefore treat a null result as failure and read the reason from loVelmera.
        if (string.IsNullOrEmpty(tcPositionXmlFilename))
        {
            loVelmera.gcErrormessage = "Position XML File " + tcPositionXmlFilename.Trim() + " Does Not Exist";
            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
            {
                loVelmera.gcConn.Close();
            }
            return null;
        }

        if (!(File.Exists(tcPositionXmlFilename)))
        {
            loVelmera.gcErrormessage = "Position XML File " + tcPositionXmlFilename.Trim() + " Does Not Exist";
            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
            {
                loVelmera.gcConn.Close();
            }
            return null;
        }

        if (string.IsNullOrEmpty(tcStrikexmlfile))
        {
            loVelmera.gcErrormessage = "Strike XML File " + tcPositionXmlFilename.Trim() + " Does Not Exist";
            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
            {
                loVelmera.gcConn.Close();
            }
            return null;
        }

        if (!(File.Exists(tcStrikexmlfile)))
        {
            loVelmera.gcErrormessage = "Strike XML File " + tcStrikexmlfile.Trim() + " Does Not Exist";
            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
            {
                loVelmera.gcConn.Close();
            }
            return null;
        }
            
        // DataTable.ReadXml cannot infer a schema, so both files must carry one. A file without
        // one, or a missing column used below (fcStkexcg, fnNetqty, fnExtacsprc and the rest),
        // throws and is handled by the catch block.
        loPositionTable.ReadXml(tcPositionXmlFilename);
        loStrikeTable.ReadXml(tcStrikexmlfile);
        string lcRegclient = string.Empty;

        // Retrive all the client and control a/c linkage information
        DataTable loclientlink = new DataTable();
        // The list call reports its status through loVelmera.gcErrormessage rather than by
        // throwing. The check below goes on only when that message begins with "No"; any other
        // text is left in place as the error returned to the caller. A message shorter than two
        // characters makes Substring throw, and the catch block handles it.
        loclientlink = loAldeRia.getClientlisttable(17, 1, "", "", "NEW", "",loVelmera.gcFirmnumber,loVelmera);
        if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
        {
            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
            {
                loVelmera.gcConn.Close();
            }
            return null;
        }
        // An empty client list stops the run, because the first row supplies the client code used
        // on every contra entry.
        if (loclientlink.Rows.Count == 0)
        {
            loVelmera.gcErrormessage = "SqlNoRecords";
            if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
            {
                loVelmera.gcConn.Close();
            }
            return null;
        }

        // The first row's fcCampcode becomes the extract code on all contra and strike contra
        // entries, whatever exchange the position is on.
        lcRegclient = Convert.ToString(loclientlink.Rows[0]["fcCampcode"]);  //clientcode
        // Positions whose fcStkexcg equals this code exactly, compared as strings with padding
        // included, take the current-exchange branch. All other positions take the other-exchange
        // branch.
        string lcCurrexchangecode = loVelmera.getStockexchangecode(tcExchangeOperation);

        // Entries of the positions of other exchanges
        List<long> laVouchernumber1 = new List<long>();
        // Lists ending in 1 receive only the position and strike entries of other-exchange rows,
        // two per row with no contras. They feed the second insert and are indexed in step with
        // laVouchernumber1.
        List<string> lcAstrcodes1 = new List<string>();
        List<string> lcAseries1 = new List<string>();
        List<int> lcAosy1 = new List<int>();

        // Entries posted with the first statement
        List<long> laVouchernumber = new List<long>();
        // The lists from laVouchernumber through lcArate are parallel: index k of each describes
        // the k-th row of the first insert. Each other-exchange row adds four rows (position,
        // contra, strike, strike contra), and each current-exchange row adds its two contras.
        // Every Add below must therefore be matched across all of these lists.
        List<long> laVouchernumbersave = new List<long>();
        List<string> lcAfcgsec = new List<string>();
        List<string> lcAfcstkexchng = new List<string>();
        List<string> lcAstrcodes = new List<string>();
        List<string> lcAseries = new List<string>();
        List<string> lcAfcvousername = new List<string>();
        List<string> lcAfccod = new List<string>();
        List<string> lcAextractcodes = new List<string>();
        List<double> lcAqty = new List<double>();
        List<int> lcAosy = new List<int>();
        List<double> lcArate = new List<double>();

        // Entries posted with the second statement
        List<string> lcArecords = new List<string>();
        // Row-number lists bound by the second insert. Each position or strike entry from either
        // branch adds the fxdl_no it took, as text, plus a "Y" flag; contra entries add nothing
        // here.
        List<string> lcArownumbers = new List<string>();
        List<string> lcAfcsauth = new List<string>();
        List<string> lcAfcepdcode = new List<string>();
        List<string> lcAfcexptype = new List<string>();

        // Entries of the positions of the current exchange
        List<long> laSamevouchernumber = new List<long>();
        // Parallel lists for current-exchange position and strike entries, two per matching row,
        // written by the third insert. Their contras go into the shared lists above instead.
        List<long> laSamevouchernumbersave = new List<long>();
        List<string> lcAsamefcgsec = new List<string>();
        List<string> lcAsamestkexchng = new List<string>();
        List<string> lcAsamestrcodes = new List<string>();
        List<string> lcAsameseries = new List<string>();
        List<string> lcAsamevousername = new List<string>();
        List<string> lcAsamefccod = new List<string>();
        List<string> lcAsameextractcodes = new List<string>();
        List<double> lcAsameqty = new List<double>();
        List<int> lcAsameosy = new List<int>();
        List<double> lcAsamerate = new List<double>();

        // The fxdl_no of the most recent position or strike entry. The contra that follows reuses
        // it, so each pair shares one fxdl_no and differs only in fxdl_doc.
        long lnLastvoucherno;

        // The parameters are built once and reused: each insert assigns arrays to their Value and
        // re-adds them after Parameters.Clear(). ODP.NET binds by position unless BindByName is
        // set, so the order of the Add calls is what pairs each array with a placeholder.
        OracleParameter lcParavoucherno = new OracleParameter("avoucherno", OracleDbType.NChar, 10, System.Data.ParameterDirection.Input);
        OracleParameter lcPaelstmntno = new OracleParameter("aelstmntno", OracleDbType.NChar, 10, System.Data.ParameterDirection.Input);
        OracleParameter lcParastrcode = new OracleParameter("astrcode", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafc_sr = new OracleParameter("afc_sr", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPaaosy = new OracleParameter("aosy", OracleDbType.NChar, System.Data.ParameterDirection.Input);
        OracleParameter lcPacgsec = new OracleParameter("acgsec", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcstkexchng = new OracleParameter("afcstkexchng", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcParaqty = new OracleParameter("aqty", OracleDbType.NChar, System.Data.ParameterDirection.Input);
        OracleParameter lcPaafccod = new OracleParameter("afccod", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPanrate = new OracleParameter("anrate", OracleDbType.Double, System.Data.ParameterDirection.Input);
        OracleParameter lcPanrate1 = new OracleParameter("anrate", OracleDbType.Double, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcvousername = new OracleParameter("afcvousername", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcParaextcode = new OracleParameter("aextcode", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcsrcusidref = new OracleParameter("afcsrcusidref", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcpsrccusidref = new OracleParameter("afcpsrccusidref", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcsauth = new OracleParameter("afcsauth", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcpay_flg = new OracleParameter("afcpay_flg", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcepdcode = new OracleParameter("afcepdcode", OracleDbType.Char, System.Data.ParameterDirection.Input);
        OracleParameter lcPafcexptype = new OracleParameter("afcexptype", OracleDbType.Char, System.Data.ParameterDirection.Input);
        // Nothing is inserted into stt_filex before the loop ends: a number taken follows the numbers taken before it
        Action loTakennumbers = () =>
        {
            // Raises the fetched fxdl_no above every number already handed out in this run.
            // Example: if stt_filex holds fxdl_no up to 40, every query returns 41. After the
            // first entry takes 41, the next query again returns 41, and Max(41, 41 + 1) gives 42.
            // With empty lists DefaultIfEmpty yields 0, so the floor is 1 and the database value
            // stands.
            loEntryNoTable.Rows[0][0] = Math.Max(Convert.ToInt64(loEntryNoTable.Rows[0][0]), laVouchernumber.Concat(laSamevouchernumber).DefaultIfEmpty().Max() + 1);
            // Same rule for fxdl_doc across both document-number lists. Every entry in both
            // branches records its fxdl_doc in one of them, so each entry in the run gets a
            // distinct fxdl_doc.
            loEntryNoTable.Rows[0][1] = Math.Max(Convert.ToInt64(loEntryNoTable.Rows[0][1]), laVouchernumbersave.Concat(laSamevouchernumbersave).DefaultIfEmpty().Max() + 1);
        };
            // Walks the position rows in file order, which is also the order in which entry
            // numbers are handed out.
            for (int i = 0; i <= loPositionTable.Rows.Count - 1; i++)
        {
                    // Other-exchange rows put all four entries into the shared first-insert lists.
                    // Current-exchange rows split them between the lcAsame lists and the shared
                    // lists.
                    if (lcCurrexchangecode != Convert.ToString(loPositionTable.Rows[i]["fcStkexcg"]))
                    {
                        loEntryNoTable.Clear();
                        // nvl turns an empty selection into 0, so on a table with no fxdl_doc > 0
                        // rows the first numbers are 1 and 1. The query is repeated before each
                        // entry so that loTakennumbers can combine the current database maximum
                        // with the numbers this run has already taken.
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        // Must run before the reads below, because they read the adjusted values
                        // back from the same row of loEntryNoTable.
                        loTakennumbers();

                        // Entry No , Settlement no for STT_FILEX table
                        laVouchernumber1.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        // The position entry's fxdl_no goes to the first-insert list and also to
                        // laVouchernumber1 for the second insert.
                        laVouchernumber.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        laVouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));

                        // Store the strcode, series and flag into the array 
                        lcAstrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAstrcodes1.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAseries1.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAosy1.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAfcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        lcAfcstkexchng.Add(Convert.ToString(loPositionTable.Rows[i]["fcStkexcg"]));

                        // Store the Quantity , rate 
                        lcAqty.Add(Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])));
                        // Quantity is stored unsigned and the sign moves into the code: a positive
                        // fnNetqty gives "BI", zero or negative gives "SI". Example: fnNetqty -50
                        // stores 50 with "SI".
                        lcAfccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "BI" : "SI");
                        lcArate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAfcvousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAextractcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcExtcode"]));

                        // The position entry's fxdl_no, as text, for the row-number parameters of
                        // the second insert.
                        lcArecords.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcArownumbers.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcAfcsauth.Add("Y");
                        lcAfcepdcode.Add(Convert.ToString(loPositionTable.Rows[i]["fcEpdcode"]));
                        lcAfcexptype.Add(Convert.ToString(loPositionTable.Rows[i]["fcBexcetype"]));
                        // Kept for the contra entry that follows, which shares this fxdl_no.
                        lnLastvoucherno = Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]);

                        // Contra entry of the registered client
                        loEntryNoTable.Clear();
                        // Contra entry: only the fxdl_doc from this query is used, since the
                        // fxdl_no is the one kept above.
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        loTakennumbers();

                        laVouchernumber.Add(lnLastvoucherno);
                        laVouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));
                        lcAstrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAfcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        // The contra is booked on exchange "BX" padded to ten characters, against
                        // the registered client code, with the code reversed. The -50 example
                        // gives "BI" here.
                        lcAfcstkexchng.Add("BX".PadRight(10, ' '));
                        lcAqty.Add(Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])));
                        lcAfccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "SI" : "BI");
                        lcArate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAfcvousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAextractcodes.Add(lcRegclient);

                        // Check this condition if client credit strike
                        if (tnBonusmultiplier > 0)
                        {
                            // Runs only when tnBonusmultiplier is above zero. The strike table
                            // must hold a row whose fnTheoratprice equals this position's
                            // fnExtacsprc, unless that price is 0. A miss aborts the whole run;
                            // nothing has been inserted yet, so there is nothing to roll back.
                            DataRow[] DefaulClient = loStrikeTable.Select("fnTheoratprice=" + Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]));
                            if (DefaulClient.Length == 0 && Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) != 0)
                            {
                                loVelmera.gcErrormessage = "Theoratical Strike Price not found  for strike price " + Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) + " Cannot strike credit elgibity strikes";
                                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();
                                }
                                return null;
                            }
                        }

                        // Strike entry of the position
                        loEntryNoTable.Clear();
                        // Strike entry of the position, which takes a fresh fxdl_no and a fresh
                        // fxdl_doc.
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        loTakennumbers();

                        laVouchernumber1.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        laVouchernumber.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        laVouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));
                        lcAstrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAstrcodes1.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAseries1.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAosy1.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAfcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        lcAfcstkexchng.Add(Convert.ToString(loPositionTable.Rows[i]["fcStkexcg"]));
                        // Strike quantity is |fnNetqty| when tnBonusmultiplier is 0, otherwise
                        // |fnNetqty| times the multiplier. Example: fnNetqty -50 with a multiplier
                        // of 1.5 gives 75.
                        lcAqty.Add(tnBonusmultiplier == 0 ? Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) : Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) * tnBonusmultiplier);
                        // The strike entry carries the opposite code to the position entry: a
                        // positive fnNetqty gives "SI" here.
                        lcAfccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "SI" : "BI");
                        // Rate is fnRegisval when fnExtacsprc is 0, otherwise fnNetsttprice.
                        lcArate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) == 0 ? Convert.ToDouble(loPositionTable.Rows[i]["fnRegisval"]) : Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAfcvousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAextractcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcExtcode"]));

                        lcArecords.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcArownumbers.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcAfcsauth.Add("Y");
                        lcAfcepdcode.Add(Convert.ToString(loPositionTable.Rows[i]["fcEpdcode"]));
                        lcAfcexptype.Add(Convert.ToString(loPositionTable.Rows[i]["fcBexcetype"]));
                        // Kept for the strike contra below, which shares this fxdl_no.
                        lnLastvoucherno = Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]);

                        // Strike contra entry of the registered client
                        loEntryNoTable.Clear();
                        // Strike contra: same quantity and rate as the strike entry, code reversed
                        // again, booked on "BX" against the registered client.
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        loTakennumbers();

                        laVouchernumber.Add(lnLastvoucherno);
                        laVouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));
                        lcAstrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAfcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        lcAfcstkexchng.Add("BX".PadRight(10, ' '));
                        lcAqty.Add(tnBonusmultiplier == 0 ? Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) : Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) * tnBonusmultiplier);
                        // Reversed again from the strike entry: a positive fnNetqty gives "BI".
                        lcAfccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "BI" : "SI");
                        lcArate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) == 0 ? Convert.ToDouble(loPositionTable.Rows[i]["fnRegisval"]) : Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAfcvousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAextractcodes.Add(lcRegclient);
                    }
                    else
                    {
                        // Current-exchange position. Its position and strike entries go into the
                        // lcAsame lists for the third insert, while both contras still go into the
                        // shared lists of the first insert.
                        loEntryNoTable.Clear();
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        loTakennumbers();

                        // Entry No , Settlement no for STT_FILEX table
                        laSamevouchernumber.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        laSamevouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));
                        lcAsamestrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAsameseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAsameosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAsamefcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        lcAsamestkexchng.Add(Convert.ToString(loPositionTable.Rows[i]["fcStkexcg"]));

                        // Store the Quantity , rate 
                        lcAsameqty.Add(Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])));
                        // Same sign rule as the other branch: a positive fnNetqty gives "BI", zero
                        // or negative gives "SI".
                        lcAsamefccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "BI" : "SI");
                        lcAsamerate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAsamevousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAsameextractcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcExtcode"]));

                        // The row-number lists are fed from this branch as well, so they grow by
                        // two per row of either kind.
                        lcArecords.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcArownumbers.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcAfcsauth.Add("Y");
                        // Kept for the contra below, which goes into the shared lists.
                        lnLastvoucherno = Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]);

                        // Contra entry of the registered client
                        loEntryNoTable.Clear();
                        // Contra of a current-exchange position. It takes only the fxdl_doc from
                        // this query and joins the first insert.
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        loTakennumbers();

                        laVouchernumber.Add(lnLastvoucherno);
                        laVouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));
                        lcAstrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAfcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        // Contra rows are booked on "BX" in this branch too, against the
                        // registered client code.
                        lcAfcstkexchng.Add("BX".PadRight(10, ' '));
                        lcAqty.Add(Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])));
                        lcAfccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "SI" : "BI");
                        lcArate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAfcvousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAextractcodes.Add(lcRegclient);

                        // Check this condition if client credit strike
                        if (tnBonusmultiplier > 0)
                        {
                            // Same strike-price check as the other branch, applied only when
                            // tnBonusmultiplier is above zero.
                            DataRow[] DefaulClient = loStrikeTable.Select("fnTheoratprice=" + Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]));
                            if (DefaulClient.Length == 0 && Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) != 0)
                            {
                                loVelmera.gcErrormessage = "Theoratical Strike Price not found  for strike price " + Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) + " Cannot strike credit elgibity strikes";
                                if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
                                {
                                    loVelmera.gcConn.Close();
                                }
                                return null;
                            }
                        }

                        // Strike entry of the position
                        loEntryNoTable.Clear();
                        // Strike entry of a current-exchange position, stored in the lcAsame
                        // lists.
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        loTakennumbers();

                        laSamevouchernumber.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        laSamevouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));
                        lcAsamestrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAsameseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAsameosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAsamefcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        lcAsamestkexchng.Add(Convert.ToString(loPositionTable.Rows[i]["fcStkexcg"]));
                        // Same quantity rule: |fnNetqty| alone when the multiplier is 0, otherwise
                        // scaled by it.
                        lcAsameqty.Add(tnBonusmultiplier == 0 ? Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) : Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) * tnBonusmultiplier);
                        lcAsamefccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "SI" : "BI");
                        // Same rate rule: fnRegisval when fnExtacsprc is 0, otherwise
                        // fnNetsttprice.
                        lcAsamerate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) == 0 ? Convert.ToDouble(loPositionTable.Rows[i]["fnRegisval"]) : Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAsamevousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAsameextractcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcExtcode"]));

                        lcArecords.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcArownumbers.Add(Convert.ToString(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]));
                        lcAfcsauth.Add("Y");
                        // In this branch fcEpdcode and fcBexcetype are recorded for the strike
                        // entry only.
                        lcAfcepdcode.Add(Convert.ToString(loPositionTable.Rows[i]["fcEpdcode"]));
                        lcAfcexptype.Add(Convert.ToString(loPositionTable.Rows[i]["fcBexcetype"]));
                        lnLastvoucherno = Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_no),0)+1"]);

                        // Strike contra entry of the registered client
                        loEntryNoTable.Clear();
                        // Strike contra of a current-exchange position. It goes into the shared
                        // lists and joins the first insert.
                        lcSqlStatement = "SELECT nvl(MAX(fxdl_no),0)+1 ,nvl(MAX(fxdl_doc),0)+1 FROM stt_filex WHERE fxdl_doc>0";
                        loVelmera.moDataadapter = new OracleDataAdapter(lcSqlStatement, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loEntryNoTable);
                        loTakennumbers();

                        laVouchernumber.Add(lnLastvoucherno);
                        laVouchernumbersave.Add(Convert.ToInt64(loEntryNoTable.Rows[0]["nvl(MAX(fxdl_doc),0)+1"]));
                        lcAstrcodes.Add(Convert.ToString(loPositionTable.Rows[i]["fcBstrtypcode"]));
                        lcAseries.Add(Convert.ToString(loPositionTable.Rows[i]["fcSeriesCode"]));
                        lcAosy.Add(Convert.ToInt32(loPositionTable.Rows[i]["fnExtpflg"]));
                        lcAfcgsec.Add(Convert.ToString(loPositionTable.Rows[i]["fcInstrtype"]));
                        lcAfcstkexchng.Add("BX".PadRight(10, ' '));
                        lcAqty.Add(tnBonusmultiplier == 0 ? Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) : Math.Abs(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"])) * tnBonusmultiplier);
                        lcAfccod.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnNetqty"]) > 0 ? "BI" : "SI");
                        lcArate.Add(Convert.ToDouble(loPositionTable.Rows[i]["fnExtacsprc"]) == 0 ? Convert.ToDouble(loPositionTable.Rows[i]["fnRegisval"]) : Convert.ToDouble(loPositionTable.Rows[i]["fnNetsttprice"]));
                        lcAfcvousername.Add(Convert.ToString(loPositionTable.Rows[i]["fcNeworder"]));
                        lcAextractcodes.Add(lcRegclient);
                    }
        }
                // laVouchernumber grows by at least two per position row, so this is false only
                // when the position file had no rows. In that case nothing is written and the
                // success value is still returned.
                if (laVouchernumber.Count > 0)
                {
                    // The transaction begins only after every number has been taken, so no
                    // numbering query runs inside it. The inserts below commit or roll back
                    // together.
                    loTrans = loVelmera.gcConn.BeginTransaction();

                    // First insert. The SQL text embeds the firm number and the transaction date
                    // formatted dd-MMM-yyyy with the invariant culture, so the month abbreviation
                    // does not depend on the machine's locale.
                    lcSqlStatement = "insert into stt_filex (";
                    lcSqlStatement += "fxdl_no ,fxdl_doc ,fcextrefa ,fcstrcod ,fxforsstat  ,fxforcex ,fcextcode ,fforigosy ,fccod ,fcfrseries ,fcfrbrnch ,fcfrinst,fcfrsegmnt,fcface,fcseries ,fcbrnch ,fcinst ,fcsegmnt ,";
                    lcSqlStatement += "fcrsurck ,fdtrscchk ,fcface1,fcauthrs ,fcrstrycod ,fdtlstdinv ,fcstatutry ,fcinvno ,fdinvdt ,fcop_cd ,fcop_cd2, fccust_typ,fcbtype ,fcchg_flg ,famtreceived ,famtadjwnoff ,fsauthdt ,fcrstrycod2 ,fcrstrycod3 ,famtpaid ,famtrec ,flnodays ,famtpch1 ,famamtrec ,";
                    lcSqlStatement += "fsdt ,fstime ,fcadvpayflg ,famtadvpay ,fcstkexchng ,fcrownum ,fllastupd ,fdlastupd ,fcupdtmachnm ,fcupduser ,fcvousrmk ,fnsrno ,fcarbiseq ,fcvousertmk ,fcvousrpwd ,fdvouchdate ,fcauthby ,fdauthdate ,fclocvoch ,fcvochrgscod ,fcextchgcod , fcextchgcod2 ,fcvotpremreqd ,fcvoauthusers ,fcvoauthempcod,fcnew )";
                    lcSqlStatement += " values (:avoucherno , :fxdl_doc , '1' , :astrcode , :aostatus , :aexstatus , :aextcode , :aosy , :afccod , :afcstseries , ";
                    lcSqlStatement = lcSqlStatement + "'" + loVelmera.gcFirmnumber + "' , :afcstinst , :afcstsegmnt , :afcface , :afcseries , :afcbrnch , :afcinst , :afcsegmnt , '1' , ";
                    lcSqlStatement = lcSqlStatement + "'" + tdTransactiondate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' , '1' , 'Y' , :astrcode , :adtlstdinv , :afcstatutry , 1 , :adinvdt , :afcop_cd , :afcop_cd2 , :acsar2custtyp , :afcbilltype , :afcchgflg , 0 , 0 , :adtrscchkdt , :astrcode , :astrcode , :afdtsetdt , 0 , '0' , 0 , 0 , ";
                    lcSqlStatement += ":adtrscchkdt , :astime , '1' , 0 , :afcstkexchng , :arecords , :adtrscchkdt , :adtrscchkdt , 'WINX-DL' , 'opr' , :afcsetflag , 4 , '1' , :afcsrosrepmemid , 'ABCD' ,";
                    lcSqlStatement += ":adtrscchkdt , 'OPR' ,:afcvochrgscod ,:afcextchgcod ,:afcextchgcod2 , '0' ,'xn' , '-' ,'0' )";

                    loCmd.CommandText = lcSqlStatement;

                    // With array binding, one execution inserts one row per element, so each bound
                    // array must hold exactly ArrayBindCount elements. Here that is the number of
                    // first-insert rows.
                    loCmd.ArrayBindCount = laVouchernumber.Count; //Array count as per the Data

                    // Cleared first because the same parameter objects are re-added for each
                    // insert.
                    loCmd.Parameters.Clear();
                    lcParavoucherno.Value = laVouchernumber.ToArray();
                    lcPaelstmntno.Value = laVouchernumbersave.ToArray();
                    lcParastrcode.Value = lcAstrcodes.ToArray(); //Array
                    lcPaaosy.Value = lcAosy.ToArray(); //Array
                    lcPafc_sr.Value = lcAseries.ToArray(); //Array
                    lcPacgsec.Value = lcAfcgsec.ToArray();
                    lcPafcstkexchng.Value = lcAfcstkexchng.ToArray();
                    lcParaqty.Value = lcAqty.ToArray(); //Array
                    lcPaafccod.Value = lcAfccod.ToArray();
                    lcPanrate.Value = lcArate.ToArray();
                    lcPanrate1.Value = lcArate.ToArray();
                    lcPafcvousername.Value = lcAfcvousername.ToArray();
                    lcParaextcode.Value = lcAextractcodes.ToArray(); //Array

                    loCmd.Parameters.Add(lcParavoucherno);
                    loCmd.Parameters.Add(lcPaelstmntno);
                    loCmd.Parameters.Add(lcParastrcode);
                    loCmd.Parameters.Add(lcPaaosy);
                    loCmd.Parameters.Add(lcPafc_sr);
                    loCmd.Parameters.Add(lcPacgsec);
                    loCmd.Parameters.Add(lcPafcstkexchng);
                    loCmd.Parameters.Add(lcParaqty);
                    loCmd.Parameters.Add(lcPaafccod);
                    loCmd.Parameters.Add(lcPanrate);
                    loCmd.Parameters.Add(lcPanrate1);
                    loCmd.Parameters.Add(lcPafcvousername);
                    loCmd.Parameters.Add(lcParaextcode);

                    // A failure here, or in a later insert, goes to the catch block, which rolls
                    // back everything in the transaction.
                    loCmd.ExecuteNonQuery();


                    // Second insert, driven by laVouchernumber1: the position and strike entries
                    // of other-exchange rows, with the row-number lists bound alongside.
                    lcSqlStatement = "insert into stt_filex (fxdl_no ,fxdl_doc , fcextrefa ,fcstrcod ,fxforsstat , fxforcex ,fcextcode ,fforigosy , fccod ,fnqty , fcfrseries , fcfrbrnch , fcfrinst , fcfrsegmnt  , fcface , frforpr  , fcfromuic , fcfromzone , ";
                    lcSqlStatement += "fcseries , fcbrnch , fcinst  , fcsegmnt , fcrsurck  , fdtrscchk  , fcface1 , fcauthrs , fcrstrycod , fdtlstdinv , fcstatutry , fcinvno , fdinvdt , fcop_cd , fcop_cd2 ,fccust_typ , fcbtype , fcchg_flg , ";
                    lcSqlStatement += "famtreceived  , famtadjwnoff , fsauthdt , fcrstrycod2 ,fcrstrycod3 ,fcvouindx , famtpaid , famtrec , flnodays , famtpch1 , famamtrec , fsdt , fstime  , fcadvpayflg , famtadvpay , fcstkexchng , fcrownum , ";
                    lcSqlStatement += "fllastupd , fdlastupd ,fcupdtmachnm,fcupduser ,fcvousrmk ,fnsrno ,fcarbiseq ,fcvousertmk, fcvousrpwd , fdvouchdate , fcauthby , fdauthdate , fclocvoch , fcvochrgscod ,fcextchgcod , fcextchgcod2 , fcvotpremreqd ,fcvoauthusers , fcvoauthempcod,fcnew )";
                    lcSqlStatement += "values (:avoucherno , :fxdl_doc , '1' , :astrcode , :aostatus , :aexstatus , :aextcode , :aosy , :afccod , :aqty , :afcstseries , ";
                    lcSqlStatement = lcSqlStatement + "'" + loVelmera.gcFirmnumber + "' , :afcstinst , :afcstsegmnt , :afcface ,1 ,:afcstsegmnt , :afcstsegmnt , :afcseries , :afcbrnch , :afcinst , :afcsegmnt , '0' , :adtrscchkdt , '2' , 'Y' , :astrcode , :adtlstdinv , :afcstatutry , 1 ,:adinvdt , ";
                    lcSqlStatement += ":afcop_cd , :afcop_cd2 , :acsar2custtyp , :afcbilltype , :afcchgflg , 0 , 0 ,:adtrscchkdt , :astrcode , :astrcode , '1' , :afdtsetdt , 0 , '0' , 0 , 0 , :adtrscchkdt , :astime , '1' , 0 , :afcstkexchng , :arecords , ";
                    lcSqlStatement += ":adtrscchkdt , :adtrscchkdt , :ahostnam , 'wtplus' , :afcvousername , :afnstk_qty,'-', :afcvousername ,'-' , :adtrscchkdt , '-' , '-' , :afcvochrgscod ,:afcextchgcod ,:afcextchgcod2 , '0' , '-' , '-' , '0' )";

                    loCmd.CommandText = lcSqlStatement;

                    // Row count for this execution is taken from laVouchernumber1, not from the
                    // first-insert lists.
                    loCmd.ArrayBindCount = laVouchernumber1.Count; //Array count as per the Data

                    loCmd.Parameters.Clear();
                    lcParavoucherno.Value = laVouchernumber1.ToArray();
                    lcParastrcode.Value = lcAstrcodes1.ToArray(); //Array
                    lcPaaosy.Value = lcAosy1.ToArray(); //Array
                    lcPafc_sr.Value = lcAseries1.ToArray(); //Array
                    lcPafcsrcusidref.Value = lcArecords.ToArray();
                    lcPafcpsrccusidref.Value = lcArownumbers.ToArray();
                    lcPafcsauth.Value = lcAfcsauth.ToArray();
                    // The same "Y" list is bound to both the authorisation and pay-flag
                    // parameters.
                    lcPafcpay_flg.Value = lcAfcsauth.ToArray();
                    lcPafcepdcode.Value = lcAfcepdcode.ToArray();
                    lcPafcexptype.Value = lcAfcexptype.ToArray();

                    loCmd.Parameters.Add(lcParavoucherno);
                    loCmd.Parameters.Add(lcParastrcode);
                    loCmd.Parameters.Add(lcPaaosy);
                    loCmd.Parameters.Add(lcPafc_sr);
                    loCmd.Parameters.Add(lcPafcsrcusidref);
                    loCmd.Parameters.Add(lcPafcpsrccusidref);
                    loCmd.Parameters.Add(lcPafcsauth);
                    loCmd.Parameters.Add(lcPafcpay_flg);
                    loCmd.Parameters.Add(lcPafcepdcode);
                    loCmd.Parameters.Add(lcPafcexptype);

                    loCmd.ExecuteNonQuery();

                    // Entries of the positions of the current exchange
                    if (laSamevouchernumber.Count > 0)
                    {
                        // Third insert: the same SQL text as the first, bound to the lcAsame lists
                        // of current-exchange position and strike entries. It is skipped when no
                        // row matched the current exchange.
                        lcSqlStatement = "insert into stt_filex (";
                        lcSqlStatement += "fxdl_no ,fxdl_doc ,fcextrefa ,fcstrcod ,fxforsstat  ,fxforcex ,fcextcode ,fforigosy ,fccod ,fcfrseries ,fcfrbrnch ,fcfrinst,fcfrsegmnt,fcface,fcseries ,fcbrnch ,fcinst ,fcsegmnt ,";
                        lcSqlStatement += "fcrsurck ,fdtrscchk ,fcface1,fcauthrs ,fcrstrycod ,fdtlstdinv ,fcstatutry ,fcinvno ,fdinvdt ,fcop_cd ,fcop_cd2, fccust_typ,fcbtype ,fcchg_flg ,famtreceived ,famtadjwnoff ,fsauthdt ,fcrstrycod2 ,fcrstrycod3 ,famtpaid ,famtrec ,flnodays ,famtpch1 ,famamtrec ,";
                        lcSqlStatement += "fsdt ,fstime ,fcadvpayflg ,famtadvpay ,fcstkexchng ,fcrownum ,fllastupd ,fdlastupd ,fcupdtmachnm ,fcupduser ,fcvousrmk ,fnsrno ,fcarbiseq ,fcvousertmk ,fcvousrpwd ,fdvouchdate ,fcauthby ,fdauthdate ,fclocvoch ,fcvochrgscod ,fcextchgcod , fcextchgcod2 ,fcvotpremreqd ,fcvoauthusers ,fcvoauthempcod,fcnew )";
                        lcSqlStatement += " values (:avoucherno , :fxdl_doc , '1' , :astrcode , :aostatus , :aexstatus , :aextcode , :aosy , :afccod , :afcstseries , ";
                        lcSqlStatement = lcSqlStatement + "'" + loVelmera.gcFirmnumber + "' , :afcstinst , :afcstsegmnt , :afcface , :afcseries , :afcbrnch , :afcinst , :afcsegmnt , '1' , ";
                        lcSqlStatement = lcSqlStatement + "'" + tdTransactiondate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "' , '1' , 'Y' , :astrcode , :adtlstdinv , :afcstatutry , 1 , :adinvdt , :afcop_cd , :afcop_cd2 , :acsar2custtyp , :afcbilltype , :afcchgflg , 0 , 0 , :adtrscchkdt , :astrcode , :astrcode , :afdtsetdt , 0 , '0' , 0 , 0 , ";
                        lcSqlStatement += ":adtrscchkdt , :astime , '1' , 0 , :afcstkexchng , :arecords , :adtrscchkdt , :adtrscchkdt , 'WINX-DL' , 'opr' , :afcsetflag , 4 , '1' , :afcsrosrepmemid , 'ABCD' ,";
                        lcSqlStatement += ":adtrscchkdt , 'OPR' ,:afcvochrgscod ,:afcextchgcod ,:afcextchgcod2 , '0' ,'xn' , '-' ,'0' )";

                        loCmd.CommandText = lcSqlStatement;

                        // Row count comes from laSamevouchernumber, which holds two entries per
                        // current-exchange row.
                        loCmd.ArrayBindCount = laSamevouchernumber.Count; //Array count as per the Data

                        loCmd.Parameters.Clear();
                        lcParavoucherno.Value = laSamevouchernumber.ToArray();
                        lcPaelstmntno.Value = laSamevouchernumbersave.ToArray();
                        lcParastrcode.Value = lcAsamestrcodes.ToArray();
                        lcPaaosy.Value = lcAsameosy.ToArray();
                        lcPafc_sr.Value = lcAsameseries.ToArray();
                        lcPacgsec.Value = lcAsamefcgsec.ToArray();
                        lcPafcstkexchng.Value = lcAsamestkexchng.ToArray();
                        lcParaqty.Value = lcAsameqty.ToArray();
                        lcPaafccod.Value = lcAsamefccod.ToArray();
                        lcPanrate.Value = lcAsamerate.ToArray();
                        lcPanrate1.Value = lcAsamerate.ToArray();
                        lcPafcvousername.Value = lcAsamevousername.ToArray();
                        lcParaextcode.Value = lcAsameextractcodes.ToArray();

                        loCmd.Parameters.Add(lcParavoucherno);
                        loCmd.Parameters.Add(lcPaelstmntno);
                        loCmd.Parameters.Add(lcParastrcode);
                        loCmd.Parameters.Add(lcPaaosy);
                        loCmd.Parameters.Add(lcPafc_sr);
                        loCmd.Parameters.Add(lcPacgsec);
                        loCmd.Parameters.Add(lcPafcstkexchng);
                        loCmd.Parameters.Add(lcParaqty);
                        loCmd.Parameters.Add(lcPaafccod);
                        loCmd.Parameters.Add(lcPanrate);
                        loCmd.Parameters.Add(lcPanrate1);
                        loCmd.Parameters.Add(lcPafcvousername);
                        loCmd.Parameters.Add(lcParaextcode);

                        loCmd.ExecuteNonQuery();
                    }

                    // Reached only after every insert succeeded.
                    loTrans.Commit();
                }

        // The success path closes the connection as well, so each call leaves it closed and the
        // caller must reopen it before the next call.
        loVelmera.gcConn.Close();

        // A fixed non-null value marks success; every failure path returns null.
        return("XXXXXXXXXX");
    }

    catch (Exception e)
    {
        // Rolls back only if the inserts had begun. Failures while reading files or taking numbers
        // happen before BeginTransaction and leave nothing to undo.
        if (loTrans != null)
        {
            loTrans.Rollback();
        }
        string lcDisplaytrace = string.Empty;
        if (Regex.IsMatch(e.StackTrace, lDisplaystackscript))
        {
            if (Regex.Match(e.StackTrace, lDisplaystackscript).Index > 0)
            {
                lcDisplaytrace =
                    e.StackTrace.Substring(e.StackTrace.IndexOf(":line", 0) + 6);
            }
        }
        // Error text layout: quote, exception message, newline, "Method: " and the method name,
        // closing quote, then the extracted line text.
        loVelmera.gcErrormessage = lQuotes + e.Message + Environment.NewLine + lScriptName + MethodBase.GetCurrentMethod().Name + lQuotes + lcDisplaytrace;
        // Logs the method name, stack trace, the built message, the firm number and
        // lcSqlStatement, the last SQL built before the failure.
        loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name,
            e.StackTrace, loVelmera.gcErrormessage,
            loVelmera.gcFirmnumber,
            "", lcSqlStatement);
        // Closes the connection as the other failure paths do, then signals failure with null.
        if (loVelmera.gcConn.State == System.Data.ConnectionState.Open)
        {
            loVelmera.gcConn.Close();
        }
        return null;
    }
}
}
    #endregion
}
