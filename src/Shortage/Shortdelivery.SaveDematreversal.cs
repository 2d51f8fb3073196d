/*
 * Records a reversal of demat charges for one client as rows in the opbook table. It first checks
 * the connection, the process bitness, the client code and the XML path, then loads the XML rows
 * into a table. Each row with a positive totalbrokerage whose id is in the comma-separated
 * exchange list becomes two or four opbook entries, written in one array-bound insert inside a
 * transaction. Failures put a message in loVelmera.gcErrormessage and return null; success returns
 * a caption string. The shared connection is left closed on every return path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
namespace Shortage
{
    public partial class Shortdelivery
    {
        /// <summary>
        /// The three comma-separated arguments are read by position: the index where tcRevExchange
        /// matches a row's id also picks the entries of tcReverseBooktype and tnRevSettlement. They
        /// must therefore have at least as many items as the matched position; otherwise the lookup
        /// throws and the catch block returns null.
        /// </summary>
        public string SaveDematreversal(Velmera.branomex loVelmera, string tcXmlFilename, DateTime tdTransactiondate, string tcInternalcode, AldeRia.branomex loaldeRia, string tcRevExchange, string tcReverseBooktype, string tnRevSettlement)
        {
            // Stays null unless there is something to insert, so a transaction is only begun right
            // before the array-bound insert.
            OracleTransaction oOraTran = null;
            OracleCommand oCmd = loVelmera.gcConn.CreateCommand();
            DataTable mdt = new DataTable();
            string laSqlstring = string.Empty;
            try
            {
                // This is the only early exit that does not close the connection, because it is
                // already not open here.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions,1);
                    return null;
                }
                // The check runs only on a 64-bit OS, so a 32-bit process on a 32-bit OS passes
                // straight through.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        //32-bit process on 64-bit operating system!
                        loVelmera.gcErrormessage = Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                            loVelmera.gcConn.Close();
                        return null;
                    }
                }
                // An empty client code is refused before any database lookup, since it is needed
                // both for the client filter and as the internal code and reference of the first
                // entry.
                if (string.IsNullOrEmpty(tcInternalcode))
                {
                    loVelmera.gcErrormessage = Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 1965501);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                DataTable clientdetails = new DataTable();
                // Single quotes in the code are doubled so the value stays inside the quoted
                // filter literal passed to the client lookup.
                clientdetails = loaldeRia.getClientlisttable(1, 0, "", "", "internalcode='" + tcInternalcode.Replace("'", "''") + "'", "", "", loVelmera);
                // The lookup's outcome is read from the shared message field: processing goes on
                // only when gcErrormessage begins with "No". Any other text is left in place as
                // the error and null is returned.
                if (loVelmera.gcErrormessage.Substring(0, 2) != "No")
                {
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                // Only the first client row is used later, for its centercode; an empty result is
                // reported using the caption pieces wrapped around the code.
                if (clientdetails.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 1965623) + tcInternalcode + Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 1965654);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                if (string.IsNullOrEmpty(tcXmlFilename))
                {
                    loVelmera.gcErrormessage = Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 1965729);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                
                // The file must exist before ReadXml is called; a missing file is reported with
                // its trimmed path.
                if (!File.Exists(tcXmlFilename))//check file existance
                {
                    loVelmera.gcErrormessage = Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 1965828) + tcXmlFilename.Trim() + Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 1924851); 
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                        loVelmera.gcConn.Close();
                    return null;
                }
                // Columns come from the XML itself. The loop below needs totalbrokerage, id,
                // accode, Accountcenter, shareholdername, dpid, booktype, branchcode, Clientcenter
                // and settlement_Type; a missing column throws into the catch block.
                mdt.ReadXml(tcXmlFilename);//reading data into datatable from xml file
                // Twenty parallel lists, one per bound parameter. Each entry built in the loop
                // adds exactly one item to every list, so index n across all of them describes the
                // nth opbook row, and their shared length becomes ArrayBindCount.
                List<string> lcdematexc = new List<string>();
                List<string> lcReverseBooktype = new List<string>();
                List<Int64> lnBooktype = new List<Int64>();
                List<Int64> lnBookkey = new List<Int64>();
                List<Int64> lnNewbookkey = new List<Int64>();
                List<Int64> lnSlipnum = new List<Int64>();
                List<string> lctran_reference = new List<string>();
                List<string> lctransdate = new List<string>();
                List<string> lcinternalcode = new List<string>();
                List<double> lnRate = new List<double>();
                List<double> lnMarketRate = new List<double>();
                List<string> lcacccode = new List<string>();
                List<string> lccounter_engcode = new List<string>();//counterparty eng code
                List<string> lctype = new List<string>();
                List<string> lctypeenglish = new List<string>();
                List<string> lcclientname = new List<string>();
                List<string> lcclientengcode = new List<string>();
                List<string> lcclientcenter = new List<string>();
                List<int> lntaxapplicable = new List<int>();
                List<int> lnnotesbookflag = new List<int>();
                // Written into the NOT EXISTS check as the funct value, matching the literal 'A'
                // stored by the insert, so only rows from this same kind of save are compared.
                string lcFunct = "A";
                // The parameter objects are built once; after the loop, each one's Value is set to
                // a whole array.
                OracleParameter bookkey = new OracleParameter("bookkey", OracleDbType.NChar);
                OracleParameter newbookkey = new OracleParameter("newbookkey", OracleDbType.NChar);
                OracleParameter slipnum = new OracleParameter("slipnum", OracleDbType.NChar);
                OracleParameter dematexchange = new OracleParameter("dematexchange", OracleDbType.NChar);
                OracleParameter reversebooktype = new OracleParameter("reversebooktype", OracleDbType.Char);
                OracleParameter booktype = new OracleParameter("booktype", OracleDbType.NChar);
                OracleParameter acccode = new OracleParameter("acccode", OracleDbType.Char);
                OracleParameter internalcode = new OracleParameter("internalcode", OracleDbType.Char);
                OracleParameter counter_engcode = new OracleParameter("counter_engcode", OracleDbType.Char);
                OracleParameter rate = new OracleParameter("rate", OracleDbType.NChar);
                OracleParameter marketrate = new OracleParameter("marketrate", OracleDbType.NChar);
                OracleParameter clientname = new OracleParameter("clientname", OracleDbType.Char);
                OracleParameter clientengcode = new OracleParameter("clientengcode", OracleDbType.Char);
                OracleParameter typeenglish = new OracleParameter("typeenglish", OracleDbType.Char);
                OracleParameter transdate = new OracleParameter("typeenglish", OracleDbType.Char);
                OracleParameter taxapplicable = new OracleParameter("taxapplicable", OracleDbType.NChar);
                OracleParameter notesbookflag = new OracleParameter("notesbookflag", OracleDbType.NChar);
                OracleParameter clientcenter = new OracleParameter("clientcenter", OracleDbType.Char);
                OracleParameter tran_reference = new OracleParameter("tran_reference", OracleDbType.Char);
                OracleParameter type = new OracleParameter("type", OracleDbType.Char);
                // Each entry reloads these tables from the books table, so every entry takes the
                // maxbooknum and lastbooknum that the query returns at that moment.
                DataTable loBookdata = new DataTable();
                DataTable loSlipdata = new DataTable();
                // Split on commas with no trimming, so "A, B" yields " B", which will not match an
                // id of "B".
                string[] RevArray=tcRevExchange.Split(',');
                string[] ReverseBookArray=tcReverseBooktype.Split(',');
                string[] RevsettArray=tnRevSettlement.Split(',');
                // Holds the position of the row's id in RevArray, or -1 when it is absent.
                int id = 0;
                // Every XML row is visited, but only those passing both the brokerage test and the
                // id lookup produce entries.
                for (int i = 0; i < mdt.Rows.Count; i++)
                {
                    // Rows with zero or negative totalbrokerage produce no entries.
                    if (Convert.ToDouble(mdt.Rows[i]["totalbrokerage"]) > 0)
                    {
                        id = -1;
                        // Linear search with exact, case-sensitive string equality. For example,
                        // with tcRevExchange "A,B" and a row id of "B", id becomes 1, so
                        // ReverseBookArray[1] and RevsettArray[1] are used for all of that row's
                        // entries.
                        for (int k = 0; k < RevArray.Length; k++)
                        {
                            if (RevArray[k] == Convert.ToString(mdt.Rows[i]["id"]))
                            {
                                id = k;
                                break;
                            }
                        }
                        if (id < 0)
                            continue;
                        // First entry of the pair: totalbrokerage goes into rate with marketrate
                        // 0. It carries the caller's internal code, the looked-up client
                        // centercode and type "NR".
                        lcdematexc.Add(RevArray[id]);
                        lcReverseBooktype.Add(ReverseBookArray[id]);
                        lnBooktype.Add((Int64)Convert.ToInt32(RevsettArray[id]));
                        lcacccode.Add(Convert.ToString(mdt.Rows[i]["accode"]));
                        lccounter_engcode.Add(Convert.ToString(mdt.Rows[i]["Accountcenter"]));
                        // This entry uses the caller's internal code and client center. The other
                        // entries take branchcode and Clientcenter from the XML row.
                        lcinternalcode.Add(tcInternalcode);
                        lcclientcenter.Add(Convert.ToString(clientdetails.Rows[0]["centercode"]));
                        lcclientname.Add(Convert.ToString(mdt.Rows[i]["shareholdername"]));
                        lcclientengcode.Add(Convert.ToString(mdt.Rows[i]["dpid"]));
                        lnRate.Add(Convert.ToDouble(mdt.Rows[i]["totalbrokerage"]));
                        lnMarketRate.Add(0);
                        lctype.Add("NR");
                        lntaxapplicable.Add(12);
                        lctran_reference.Add(tcInternalcode);
                        // Both the booktype_english value and the list bound to transdate are "1"
                        // when dpid starts with "IN" by ordinal, case-sensitive comparison, and
                        // "0" otherwise.
                        lctypeenglish.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                        lctransdate.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                        lnnotesbookflag.Add((int)Convert.ToInt16(mdt.Rows[i]["booktype"]));
                        // A fresh table is needed because Fill adds to an existing table, and only
                        // Rows[0] is read.
                        loBookdata = new DataTable();
                        laSqlstring = "select maxbooknum,lastbooknum from books";
                        loVelmera.moDataadapter = new OracleDataAdapter(laSqlstring, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loBookdata);
                        // The first entry uses maxbooknum as both the old and the new book number,
                        // and lastbooknum as the slip number.
                        lnBookkey.Add(Convert.ToInt64(loBookdata.Rows[0]["MAXBOOKNUM"]));
                        lnNewbookkey.Add(Convert.ToInt64(loBookdata.Rows[0]["MAXBOOKNUM"]));
                        lnSlipnum.Add(Convert.ToInt64(loBookdata.Rows[0]["lastbooknum"]));
                        // Second entry of the pair mirrors the first: rate 0 with totalbrokerage
                        // in marketrate. For example, a brokerage of 250 gives rate/marketrate
                        // pairs of 250/0 and then 0/250.
                        lcdematexc.Add(RevArray[id]);
                        lcReverseBooktype.Add(ReverseBookArray[id]);
                        lnBooktype.Add((long)Convert.ToInt32(RevsettArray[id]));
                        lcacccode.Add(Convert.ToString(mdt.Rows[i]["accode"]));
                        lccounter_engcode.Add(Convert.ToString(mdt.Rows[i]["Accountcenter"]));
                        lcinternalcode.Add(Convert.ToString(mdt.Rows[i]["branchcode"]));
                        lcclientcenter.Add(Convert.ToString(mdt.Rows[i]["Clientcenter"]));
                        lcclientname.Add(Convert.ToString(mdt.Rows[i]["shareholdername"]));
                        lcclientengcode.Add(Convert.ToString(mdt.Rows[i]["dpid"]));
                        // Type is "NA" only when both shareholdername and dpid are blank or
                        // whitespace; in every other case it is "NR".
                        lctype.Add(string.IsNullOrWhiteSpace(Convert.ToString(mdt.Rows[i]["shareholdername"])) && string.IsNullOrWhiteSpace(Convert.ToString(mdt.Rows[i]["dpid"])) ? "NA" : "NR");
                        lntaxapplicable.Add(12);
                        lctran_reference.Add(tcInternalcode);
                        lnRate.Add(0);
                        lnMarketRate.Add(Convert.ToDouble(mdt.Rows[i]["totalbrokerage"]));
                        lctypeenglish.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                        lctransdate.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                        lnnotesbookflag.Add((int)Convert.ToInt16(mdt.Rows[i]["booktype"]));
                        // The query is run again into loSlipdata, but only its lastbooknum is
                        // used. The book numbers below are still read from loBookdata filled for
                        // the previous entry.
                        loSlipdata = new DataTable();
                        laSqlstring = "select maxbooknum,lastbooknum from books";
                        loVelmera.moDataadapter = new OracleDataAdapter(laSqlstring, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(loSlipdata);
                        // Old and new book numbers come from the earlier loBookdata, and the slip
                        // number from the fresh loSlipdata.
                        lnBookkey.Add(Convert.ToInt64(loBookdata.Rows[0]["MAXBOOKNUM"]));
                        lnNewbookkey.Add(Convert.ToInt64(loBookdata.Rows[0]["MAXBOOKNUM"]));
                        lnSlipnum.Add(Convert.ToInt64(loSlipdata.Rows[0]["lastbooknum"]));
                        // Settlement type "N", after trimming and compared case-sensitively, adds
                        // two more entries. For example, a brokerage of 250 then gives four
                        // entries with rates 250, 0, 250, 250, marketrates 0, 250, 0, 0 and
                        // taxapplicable values 12, 12, 7, 8.
                        if (Convert.ToString(mdt.Rows[i]["settlement_Type"]).Trim() == "N")
                        {
                            lcdematexc.Add(RevArray[id]);
                            lcReverseBooktype.Add(ReverseBookArray[id]);
                            lnBooktype.Add((long)Convert.ToInt32(RevsettArray[id]));
                            lcacccode.Add(Convert.ToString(mdt.Rows[i]["accode"]));
                            lccounter_engcode.Add(Convert.ToString(mdt.Rows[i]["Accountcenter"]));
                            lcinternalcode.Add(Convert.ToString(mdt.Rows[i]["branchcode"]));
                            lcclientcenter.Add(Convert.ToString(mdt.Rows[i]["Clientcenter"]));
                            lcclientname.Add(Convert.ToString(mdt.Rows[i]["shareholdername"]));
                            lcclientengcode.Add(Convert.ToString(mdt.Rows[i]["dpid"]));
                            lctype.Add("NR");
                            // The third entry has taxapplicable 7 and an empty tran_reference,
                            // while the fourth has 8 and the branchcode as reference.
                            lntaxapplicable.Add(7);
                            lctran_reference.Add("");
                            lnRate.Add(Convert.ToDouble(mdt.Rows[i]["totalbrokerage"]));
                            lnMarketRate.Add(0);
                            lctypeenglish.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                            lctransdate.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                            lnnotesbookflag.Add((int)Convert.ToInt16(mdt.Rows[i]["booktype"]));
                            loBookdata = new DataTable();
                            laSqlstring = "select maxbooknum,lastbooknum from books";
                            loVelmera.moDataadapter = new OracleDataAdapter(laSqlstring, loVelmera.gcConn);
                            loVelmera.moDataadapter.Fill(loBookdata);
                            lnBookkey.Add(Convert.ToInt64(loBookdata.Rows[0]["MAXBOOKNUM"]));
                            // Settlement entries store 0 as the new book number, unlike the first
                            // pair, which repeat maxbooknum.
                            lnNewbookkey.Add(0);
                            lnSlipnum.Add(Convert.ToInt64(loBookdata.Rows[0]["lastbooknum"]));
                            lcdematexc.Add(RevArray[id]);
                            lcReverseBooktype.Add(ReverseBookArray[id]);
                            lnBooktype.Add((long)Convert.ToInt32(RevsettArray[id]));
                            lcacccode.Add(Convert.ToString(mdt.Rows[i]["accode"]));
                            lccounter_engcode.Add(Convert.ToString(mdt.Rows[i]["Accountcenter"]));
                            lcinternalcode.Add(Convert.ToString(mdt.Rows[i]["branchcode"]));
                            lcclientcenter.Add(Convert.ToString(mdt.Rows[i]["Clientcenter"]));
                            lcclientname.Add(Convert.ToString(mdt.Rows[i]["shareholdername"]));
                            lcclientengcode.Add(Convert.ToString(mdt.Rows[i]["dpid"]));
                            lctype.Add("NR");
                            lntaxapplicable.Add(8);
                            lctran_reference.Add(Convert.ToString(mdt.Rows[i]["branchcode"]));
                            lnRate.Add(Convert.ToDouble(mdt.Rows[i]["totalbrokerage"]));
                            lnMarketRate.Add(0);
                            lctypeenglish.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                            lctransdate.Add(Convert.ToString(mdt.Rows[i]["dpid"]).StartsWith("IN", StringComparison.Ordinal) ? "1" : "0");
                            lnnotesbookflag.Add((int)Convert.ToInt16(mdt.Rows[i]["booktype"]));
                            loSlipdata = new DataTable();
                            laSqlstring = "select maxbooknum,lastbooknum from books";
                            loVelmera.moDataadapter = new OracleDataAdapter(laSqlstring, loVelmera.gcConn);
                            loVelmera.moDataadapter.Fill(loSlipdata);
                            lnBookkey.Add(Convert.ToInt64(loBookdata.Rows[0]["MAXBOOKNUM"]));
                            lnNewbookkey.Add(0);
                            lnSlipnum.Add(Convert.ToInt64(loSlipdata.Rows[0]["lastbooknum"]));
                        }
                    }
                }
                // When no row qualified, the insert and transaction are skipped, and the method
                // still closes the connection and returns the success caption.
                if (lcdematexc.Count() > 0)
                {
                    // A single INSERT ... SELECT FROM dual statement. Under array binding, it runs
                    // once per index of the parameter arrays.
                    laSqlstring = "insert into opbook (booktype,oldbooknum,newbooknum,tran_reference,internalcode,rate,marketrate,";
                    laSqlstring += "acccode,counter_engcode,type,clientname,clientengcode,clientcenter,booktype_english,taxapplicable,notesbookflag,";
                    laSqlstring += "note_slipnum,dematexchange,reversebooktype,use_id,write_date,firm_number,trandate,funct) ";
                    // The NOT EXISTS clause skips any entry whose key columns, funct and trandate
                    // match a row already in opbook. Saving the same file twice for the same date
                    // therefore adds no duplicates.
                    laSqlstring += "select :booktype,:bookkey,:newbookkey,:tran_reference,:internalcode,:rate,:marketrate,";
                    laSqlstring += ":acccode,:counter_engcode,:type,:clientname,:clientengcode,:clientcenter,:typeenglish,:taxapplicable,:notesbookflag,";
                    laSqlstring += ":slipnum,:dematexchange,:reversebooktype,'USER1',systimestamp,";
                    // Firm number and transaction date are placed in the SQL text, not bound, so
                    // they are the same for every array element. Quotes in the firm number are
                    // doubled.
                    laSqlstring = laSqlstring + "'" + Convert.ToString(loVelmera.gcFirmnumber).Replace("'", "''") + "',";
                    // The date is formatted with the invariant culture as two-digit day, English
                    // month abbreviation and four-digit year. The same string is stored in
                    // trandate and compared in the NOT EXISTS check.
                    laSqlstring = laSqlstring + "'" + tdTransactiondate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','A' from dual where not exists(select null from opbook where dematexchange=:dematexchange and booktype=:booktype and oldbooknum=:bookkey";
                    laSqlstring += " and newbooknum=:newbookkey and tran_reference=:tran_reference and internalcode=:internalcode and acccode=:acccode and counter_engcode=:counter_engcode and type=:type and clientname=:clientname and clientengcode=:clientengcode and clientcenter=:clientcenter and reversebooktype=:reversebooktype";
                    laSqlstring = laSqlstring + " and funct='" + lcFunct + "' and trandate='" + tdTransactiondate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture) + "')";
                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = laSqlstring;
                    // The transaction covers only this one array-bound execution; Commit follows
                    // ExecuteNonQuery directly.
                    oOraTran = loVelmera.gcConn.BeginTransaction();
                    oCmd.Transaction = oOraTran;
                    // Binding by name makes the order of Parameters.Add irrelevant, and it lets
                    // names used twice in the SQL, such as :dematexchange and :booktype, bind the
                    // same value in both places.
                    oCmd.BindByName = true;
                    // Must equal the length of every bound array; the parallel lists keep this
                    // true because each entry adds one item to each list.
                    oCmd.ArrayBindCount = lcdematexc.Count();
                    oCmd.Parameters.Clear();
                    // Each list becomes an array whose nth element feeds the nth execution of the
                    // statement.
                    bookkey.Value = lnBookkey.ToArray();
                    slipnum.Value = lnSlipnum.ToArray();
                    dematexchange.Value = lcdematexc.ToArray();
                    reversebooktype.Value = lcReverseBooktype.ToArray();
                    booktype.Value = lnBooktype.ToArray();
                    acccode.Value = lcacccode.ToArray();
                    counter_engcode.Value = lccounter_engcode.ToArray();
                    internalcode.Value = lcinternalcode.ToArray();
                    clientcenter.Value = lcclientcenter.ToArray();
                    clientname.Value = lcclientname.ToArray();
                    clientengcode.Value = lcclientengcode.ToArray();
                    type.Value = lctype.ToArray();
                    rate.Value = lnRate.ToArray();
                    marketrate.Value = lnMarketRate.ToArray();
                    typeenglish.Value = lctypeenglish.ToArray();
                    transdate.Value = lctransdate.ToArray();
                    taxapplicable.Value = lntaxapplicable.ToArray();
                    notesbookflag.Value = lnnotesbookflag.ToArray();
                    newbookkey.Value = lnNewbookkey.ToArray();
                    tran_reference.Value = lctran_reference.ToArray();
                    // Clear was called before these adds, so the shared command carries only this
                    // set of parameters.
                    oCmd.Parameters.Add(dematexchange);
                    oCmd.Parameters.Add(reversebooktype);
                    oCmd.Parameters.Add(booktype);
                    oCmd.Parameters.Add(bookkey);
                    oCmd.Parameters.Add(slipnum);
                    oCmd.Parameters.Add(acccode);
                    oCmd.Parameters.Add(internalcode);
                    oCmd.Parameters.Add(counter_engcode);
                    oCmd.Parameters.Add(rate);
                    oCmd.Parameters.Add(marketrate);
                    oCmd.Parameters.Add(clientname);
                    oCmd.Parameters.Add(clientengcode);
                    oCmd.Parameters.Add(type);
                    oCmd.Parameters.Add(typeenglish);
                    oCmd.Parameters.Add(transdate);
                    oCmd.Parameters.Add(tran_reference);
                    oCmd.Parameters.Add(taxapplicable);
                    oCmd.Parameters.Add(notesbookflag);
                    oCmd.Parameters.Add(clientcenter);
                    oCmd.Parameters.Add(newbookkey);
                    // One round trip runs every array element; the commit makes all inserted
                    // entries visible together.
                    oCmd.ExecuteNonQuery();
                    oOraTran.Commit();
                }
                // The connection is closed on success as well, so a caller must reopen it before
                // reusing loVelmera.gcConn.
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                // Success returns a caption string, not data; callers tell success from failure by
                // a non-null result.
                return Properties.ReCaptions.getResourceString(loVelmera.GscreenCaptions, 1968092);
            }
            catch (Exception e)
            {
                // Stays 0 unless the stack-trace text passes both regex checks below.
                int lnStacktraceline = 0;
                // The pattern looks for L or l followed by one space and one to five digits. The
                // line number is parsed only when such a match occurs after the first character of
                // the trace.
                if (Regex.IsMatch(e.StackTrace, "[Ll]{1}[ ]{1}[0-9]{1,5}"))
                {
                    if (Regex.Match(e.StackTrace, "[Ll]{1}[ ]{1}[0-9]{1,5}").Index > 0) // Line Number
                    {
                        lnStacktraceline = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(e.StackTrace.Substring(e.StackTrace.IndexOf(":line ", 0) + 6)));
                    }
                }
                // The message combines the exception text, this method's name from reflection and
                // the parsed line number, which is 0 when none was found.
                loVelmera.gcErrormessage = "Exception Occured : " + e.Message + Environment.NewLine + "Method :" + System.Reflection.MethodInfo.GetCurrentMethod().Name + "Stacktrace line :" + lnStacktraceline;
                if (loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
                // The log gets the method name, full stack trace, composed message, firm number
                // and the user id joined directly to the login IP address; null is then returned
                // as the failure signal.
                loVelmera.WriteToErrorLog(System.Reflection.MethodInfo.GetCurrentMethod().Name, e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, "");
                return null;
            }
        }
    }
}
