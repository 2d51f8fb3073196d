/*
 * Records a batch of position closeouts read from an XML file into an Oracle database in one
 * transaction, reporting through the shared loVelmera object. Status and errors are written to
 * loVelmera.gcErrormessage, and the method returns a bool. It first checks the connection, the
 * process bitness, the file path, the XML content and the firm/book type lookup. For each XML row
 * it then reads position numbers and a settlement master, and checks that tdTransactiondate lies
 * in that settlement window. Every per-row value goes into a set of parallel lists. After the
 * loop, three array-bound statements run: the same insert twice with different field choices, then
 * a second statement, then a commit. On any exception the transaction is rolled back, the error is
 * logged and the connection is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Data;
using Oracle.DataAccess.Client;
using System.IO;
using System.Data.Common;
using System.Reflection;
using System.Xml;
using Brokerage;

namespace Shortage
{
public partial class Shortdelivery
{
/// <summary>
/// Returns true only after all three batch statements have run and the transaction was committed.
/// Every false return leaves a message in loVelmera.gcErrormessage, and every false return after
/// the first check closes the connection if it is open.
/// </summary>
public bool Positioncloseoutadd(string tcCloseoutxmlfile,Velmera.branomex loVelmera,AldeRia.branomex loAldeRia,DateTime tdTransactiondate, string tcCloseoutbooktypecode)
{
// Holds the most recently built SQL text so the catch block can pass it to the error log.
string lcSqlcommand = null;
// One command object is reused for all three batch executions; its text and parameters are
// replaced before each run.
OracleCommand lcoOraclecommand = loVelmera.gcConn.CreateCommand();
// Stays null until the loop has finished, so the catch block rolls back only when a transaction
// was actually started.
OracleTransaction lcoOracletransaction = null;

try {	
	
// Check if the connection is open and the operating system being used is the 64bit
if (loVelmera.gcConn.State != System.Data.ConnectionState.Open) {
loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
return false;
}
// Fails when a 64-bit operating system is running this code in a 32-bit process.
if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess == false) {
loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}

// Check if the file is passed properly.
if (string.IsNullOrEmpty(tcCloseoutxmlfile) == true) {
loVelmera.gcErrormessage = ResourceStringTable.ReadString(1946661);
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}
		
// Check if the specified closeout xmlfile exists.
if (File.Exists(tcCloseoutxmlfile) == false) {
// The error text wraps the trimmed file path between two resource strings.
loVelmera.gcErrormessage = ResourceStringTable.ReadString(1946762) + tcCloseoutxmlfile.Trim() + ResourceStringTable.ReadString(1924851);
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}
	
// Read the XML FIle into the data table.
DataTable datatable_closeout = new DataTable();
// DTD content is ignored and no XmlResolver is set, so the reader does not fetch external
// resources while parsing.
XmlReaderSettings lcoXmlsettings = new XmlReaderSettings();
lcoXmlsettings.DtdProcessing = DtdProcessing.Ignore;
lcoXmlsettings.XmlResolver = null;
using (XmlReader lcoXmlreader = XmlReader.Create(tcCloseoutxmlfile, lcoXmlsettings)) {
datatable_closeout.ReadXml(lcoXmlreader);
}
// A file that parses but yields no rows is rejected before any database work.
if (datatable_closeout.Rows.Count == 0) {
loVelmera.gcErrormessage = ResourceStringTable.ReadString(1946807);
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}

DataTable datatable_firm = new DataTable();
lcSqlcommand = string.Empty;
lcSqlcommand = ResourceStringTable.ReadString(1946860);
// Single quotes in the firm number and book type are doubled because both values are concatenated
// straight into the SQL text; a null value becomes an empty string.
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1640007) + (loVelmera.gcFirmnumber ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1946969) + (tcCloseoutbooktypecode ?? string.Empty).Replace("'", "''") + ResourceStringTable.ReadString(386);

loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand,loVelmera.gcConn);
loVelmera.moDataadapter.Fill(datatable_firm);
// Reads the count column from the first result row. A zero count means the firm and book type
// combination is rejected. An empty result makes Rows[0] throw, and the catch block handles it.
if (Convert.ToInt32(datatable_firm.Rows[0][ResourceStringTable.ReadString(1583245)]) == 0) {
loVelmera.gcErrormessage = ResourceStringTable.ReadString(1947022);
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}				
// Each list is filled once per XML row, in loop order, so index i in every list describes the same
// closeout row. The lists are later bound as parallel arrays, so they must all stay the same
// length.
List<string> closeoutfirmnumber = new List<string>();
List<string> closeoutstore = new List<string>();
List<Double> closeoutoldrecord = new List<Double>();
List<Double> closeoutnewrecord = new List<Double>();
List<Double> posclosernewrecords= new List<Double>();
List<string> closeoutbooktype = new List<string>();
List<Int32> closeoutterm = new List<Int32>();
List<DateTime> closeouttransactiondate = new List<DateTime>();
List<string> closeoutaccountnumber = new List<string>();
List<string> closeoutaccountname = new List<string>();
List<string> closeouttransactiontype = new List<string>();
List<Double> closeouttransactionamount = new List<Double>();
List<string> closeoutctrlunit = new List<string>();
List<string> closeoutunit = new List<string>();
List<Double> closeoutquantity = new List<Double>();
List<Double> closeoutlinequantity = new List<Double>();
List<Double> closeouttransactionlinequantity = new List<Double>();
List<string> closeoutarno = new List<string>();
List<string> closeoutarname = new List<string>();
List<Double> closeoutspunrate = new List<Double>();
List<string> closeoutspclass = new List<string>();
List<Double> closeoutsptrate = new List<Double>();
List<string> closeoutsrno = new List<string>();
List<string> closeoutslipno = new List<string>();
List<string> closeoutxmlfilename = new List<string>();
List<int> closeoutxmlrowno = new List<int>();
List<int> closeoutxmlgridrowno = new List<int>();
List<string> persoccuntno = new List<string>();
List<string> closeoutbaleno = new List<string>();
List<string> persoccunfregister = new List<string>();
List<string> closeoutbaleorderno = new List<string>();

// Both counters start at 50000 and advance together by one per row, so the two occurrence strings
// built from them in each row are identical.
double lnCountno = 50000;
double lnCountbalesetno = 50000;
for (int lnCount=0;lnCount <= datatable_closeout.Rows.Count-1;lnCount++) {
DataTable datatable_position = new DataTable();
// The position query text is the same on every pass; only the first row of its result is read. The
// inserts run after the loop, so every pass sees the same table state.
lcSqlcommand = ResourceStringTable.ReadString(1947097);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1947229);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1947354);
loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcommand,loVelmera.gcConn);
loVelmera.moDataadapter.Fill(datatable_position);
// Load the settlement master for the store and term
DataTable datatable_settlementmaster = new DataTable();
// Looks up the settlement master for this row's store and term under the given book type, passing
// the current time rather than tdTransactiondate. The callee reports its outcome through
// loVelmera.gcErrormessage.
datatable_settlementmaster = loAldeRia.getSettlementmaster(1,5,Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169592)]),tcCloseoutbooktypecode,Convert.ToInt32(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169611)]),DateTime.Now,loVelmera);
// Success is recognised by the first two characters of gcErrormessage matching a resource string.
// A message shorter than two characters makes Substring throw, which sends control to the catch
// block.
if (loVelmera.gcErrormessage.Substring(0,2) != ResourceStringTable.ReadString(167779)) {
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}
// The transaction date must fall within the first row's two date columns, inclusive. A date equal
// to either bound passes; a date one day past the upper bound fails, and the message names the
// store, term, book type and the lower bound.
if (Convert.ToDateTime(datatable_settlementmaster.Rows[0][ResourceStringTable.ReadString(1947375)]) > tdTransactiondate || Convert.ToDateTime(datatable_settlementmaster.Rows[0][ResourceStringTable.ReadString(1947390)]) < tdTransactiondate) {
loVelmera.gcErrormessage = ResourceStringTable.ReadString(1947405) + Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169592)]) + ResourceStringTable.ReadString(1947587) + Convert.ToInt32(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169611)]).ToString() + ResourceStringTable.ReadString(1947620) + Convert.ToString(tcCloseoutbooktypecode) + ResourceStringTable.ReadString(1947659) + Convert.ToString(datatable_settlementmaster.Rows[0][ResourceStringTable.ReadString(1947375)]);
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}

// Add the closeout data in the list
closeoutfirmnumber.Add(loVelmera.gcFirmnumber);
closeoutstore.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169592)]));
// Old and new record numbers come from the first row of the position query. The second insert uses
// the new number plus one, so each closeout gets two consecutive record numbers.
closeoutoldrecord.Add(Convert.ToDouble(datatable_position.Rows[0][ResourceStringTable.ReadString(1947696)]));
closeoutnewrecord.Add(Convert.ToDouble(datatable_position.Rows[0][ResourceStringTable.ReadString(1947741)]));
posclosernewrecords.Add(Convert.ToDouble(datatable_position.Rows[0][ResourceStringTable.ReadString(1947741)])+1);
closeoutbooktype.Add(tcCloseoutbooktypecode);
closeoutterm.Add(Convert.ToInt32(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169611)]));
closeouttransactiondate.Add(tdTransactiondate);
closeoutaccountnumber.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947784)])); 
closeoutaccountname.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947811)]));
closeouttransactiontype.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(171224)]));
closeouttransactionamount.Add(Convert.ToDouble(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947838)]));
// The control unit and unit are fixed resource strings rather than XML values, and the first and
// second inserts use different ones.
closeoutctrlunit.Add(ResourceStringTable.ReadString(1673308));
closeoutunit.Add(ResourceStringTable.ReadString(572227));
closeoutquantity.Add(Convert.ToDouble(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947859)]));
// Quantity and line quantity both take the same XML column; the second insert uses a separate
// transaction line quantity column instead.
closeoutlinequantity.Add(Convert.ToDouble(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947859)]));
closeouttransactionlinequantity.Add(Convert.ToDouble(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947892)]));
closeoutarno.Add(ResourceStringTable.ReadString(168415));
closeoutarname.Add(ResourceStringTable.ReadString(13298));
// The article and sales price fields get fixed placeholders: two resource strings and zero rates.
closeoutspunrate.Add(0);
closeoutspclass.Add(ResourceStringTable.ReadString(13298));
closeoutsptrate.Add(0);
closeoutsrno.Add(ResourceStringTable.ReadString(13298));
closeoutslipno.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947921)]));
closeoutxmlfilename.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947946)]));
closeoutxmlrowno.Add(Convert.ToInt32(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1947971)]));
closeoutxmlgridrowno.Add(Convert.ToInt32(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(1948000)]));


// Concatenates the term text with (counter + term). For example, term 3 on the first row gives "3"
// followed by 50003, which is "350003". If the second row also has term 3, it gives "350004".
persoccuntno.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169611)])+(lnCountno+Convert.ToDouble(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169611)])).ToString()); 
persoccunfregister.Add(Convert.ToString(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169611)])+(lnCountbalesetno+Convert.ToDouble(datatable_closeout.Rows[lnCount][ResourceStringTable.ReadString(169611)])).ToString()); 
closeoutbaleno.Add(ResourceStringTable.ReadString(1948029));
closeoutbaleorderno.Add(ResourceStringTable.ReadString(1948029));

lnCountno += 1;
lnCountbalesetno += 1;
}

// The transaction begins only after every row has passed validation, so a failure in the loop
// leaves nothing to roll back.
lcoOracletransaction = loVelmera.gcConn.BeginTransaction();
// The Char sizes cap the text length of each bound value, and the transaction date and amount
// parameters are created without an explicit size or direction.
OracleParameter lcp_firmnumber = new OracleParameter(ResourceStringTable.ReadString(1948046),OracleDbType.Char,10,ParameterDirection.Input);
OracleParameter lcp_oldrecord = new OracleParameter(ResourceStringTable.ReadString(1948073),OracleDbType.Double,1,ParameterDirection.Input);
OracleParameter lcp_newrecord = new OracleParameter(ResourceStringTable.ReadString(1948102),OracleDbType.Double,1,ParameterDirection.Input);
OracleParameter lcp_store = new OracleParameter(ResourceStringTable.ReadString(1928191),OracleDbType.Char,4,ParameterDirection.Input);
OracleParameter lcp_term = new OracleParameter(ResourceStringTable.ReadString(1928245),OracleDbType.Int32,1,ParameterDirection.Input);
OracleParameter lcp_booktype = new OracleParameter(ResourceStringTable.ReadString(1928214),OracleDbType.Char,2,ParameterDirection.Input);
OracleParameter lcp_transactiondate = new OracleParameter(ResourceStringTable.ReadString(1948125),OracleDbType.Date);
OracleParameter lcp_transactiontype = new OracleParameter(ResourceStringTable.ReadString(1928264),OracleDbType.Char,10,ParameterDirection.Input);
OracleParameter lcp_accountnumber = new OracleParameter(ResourceStringTable.ReadString(1928289),OracleDbType.Char,10,ParameterDirection.Input);
OracleParameter lcp_transactionamount = new OracleParameter(ResourceStringTable.ReadString(1948148),OracleDbType.Double);
OracleParameter lcp_ctrlunit = new OracleParameter(ResourceStringTable.ReadString(1948171),OracleDbType.Char,1,ParameterDirection.Input);
OracleParameter lcp_quantity = new OracleParameter(ResourceStringTable.ReadString(1948192),OracleDbType.Double,1,ParameterDirection.Input);
OracleParameter lcp_linequantity = new OracleParameter(ResourceStringTable.ReadString(1948219),OracleDbType.Double,1,ParameterDirection.Input);
OracleParameter lcp_articlecode = new OracleParameter(ResourceStringTable.ReadString(1948244),OracleDbType.Char,2,ParameterDirection.Input);
OracleParameter lcp_articlename = new OracleParameter(ResourceStringTable.ReadString(1948269),OracleDbType.Char,5,ParameterDirection.Input);
OracleParameter lcp_salespunit = new OracleParameter(ResourceStringTable.ReadString(1948292),OracleDbType.Double,1,ParameterDirection.Input);
OracleParameter lcp_salesptotclass = new OracleParameter(ResourceStringTable.ReadString(1948317),OracleDbType.Char,2,ParameterDirection.Input);
OracleParameter lcp_salespt = new OracleParameter(ResourceStringTable.ReadString(1948344),OracleDbType.Double,1,ParameterDirection.Input);
OracleParameter lcp_idclusterflag = new OracleParameter(ResourceStringTable.ReadString(1948373),OracleDbType.Char,2,ParameterDirection.Input);
OracleParameter lcp_slipno = new OracleParameter(ResourceStringTable.ReadString(1948400),OracleDbType.Char,10,ParameterDirection.Input);
OracleParameter lcp_rowno = new OracleParameter(ResourceStringTable.ReadString(1948427),OracleDbType.Int32,1,ParameterDirection.Input);

// The insert text is assembled from six resource strings, and the identical text is reused for the
// second execution.
lcSqlcommand = string.Empty;
lcSqlcommand = ResourceStringTable.ReadString(1948456);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1948596);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1948723);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1948925);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1949071);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1949265);

lcoOraclecommand.CommandText = lcSqlcommand;
lcoOraclecommand.CommandType = CommandType.Text;

// With BindByName set, parameters are matched by name, so the order of the Add calls below does
// not matter. ArrayBindCount makes one ExecuteNonQuery insert one row per list element.
// Convert.ToInt16 throws above 32767 rows, and the catch block handles it.
lcoOraclecommand.BindByName = true;
lcoOraclecommand.ArrayBindCount = Convert.ToInt16(closeoutfirmnumber.Count());
lcp_firmnumber.Value = closeoutfirmnumber.ToArray();
lcp_oldrecord.Value = closeoutoldrecord.ToArray();
lcp_newrecord.Value = closeoutnewrecord.ToArray();
lcp_store.Value = closeoutstore.ToArray();
lcp_term.Value = closeoutterm.ToArray();
lcp_booktype.Value = closeoutbooktype.ToArray();
lcp_transactiondate.Value = closeouttransactiondate.ToArray();
lcp_transactiontype.Value = closeouttransactiontype.ToArray();
lcp_accountnumber.Value = closeoutaccountnumber.ToArray();
lcp_transactionamount.Value = closeouttransactionamount.ToArray();
lcp_ctrlunit.Value = closeoutctrlunit.ToArray();
lcp_quantity.Value = closeoutquantity.ToArray();
lcp_linequantity.Value = closeoutlinequantity.ToArray();
lcp_articlecode.Value = closeoutarno.ToArray();
lcp_articlename.Value = closeoutarname.ToArray();
lcp_salespunit.Value = closeoutspunrate.ToArray();
lcp_salesptotclass.Value = closeoutspclass.ToArray();
lcp_salespt.Value = closeoutsptrate.ToArray();
lcp_idclusterflag.Value = closeoutsrno.ToArray();
lcp_slipno.Value = closeoutslipno.ToArray();
lcp_rowno.Value = closeoutxmlrowno.ToArray();

// Clearing the collection detaches the parameter objects so they can be added again with new
// values for the next execution.
lcoOraclecommand.Parameters.Clear();
lcoOraclecommand.Parameters.Add(lcp_firmnumber);
lcoOraclecommand.Parameters.Add(lcp_oldrecord);
lcoOraclecommand.Parameters.Add(lcp_newrecord);
lcoOraclecommand.Parameters.Add(lcp_store);
lcoOraclecommand.Parameters.Add(lcp_term);
lcoOraclecommand.Parameters.Add(lcp_booktype);
lcoOraclecommand.Parameters.Add(lcp_transactiondate); 
lcoOraclecommand.Parameters.Add(lcp_transactiontype);
lcoOraclecommand.Parameters.Add(lcp_accountnumber);
lcoOraclecommand.Parameters.Add(lcp_transactionamount);
lcoOraclecommand.Parameters.Add(lcp_ctrlunit);
lcoOraclecommand.Parameters.Add(lcp_quantity);
lcoOraclecommand.Parameters.Add(lcp_linequantity);
lcoOraclecommand.Parameters.Add(lcp_articlecode);
lcoOraclecommand.Parameters.Add(lcp_articlename);
lcoOraclecommand.Parameters.Add(lcp_salespunit);
lcoOraclecommand.Parameters.Add(lcp_salesptotclass);
lcoOraclecommand.Parameters.Add(lcp_salespt);
lcoOraclecommand.Parameters.Add(lcp_idclusterflag);
lcoOraclecommand.Parameters.Add(lcp_slipno);
lcoOraclecommand.Parameters.Add(lcp_rowno);

// First insert: new record number, account number, control unit, line quantity, slip number and
// XML row number.
lcoOraclecommand.ExecuteNonQuery();

lcSqlcommand = string.Empty;
lcSqlcommand = ResourceStringTable.ReadString(1948456);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1948596);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1948723);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1948925);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1949071);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1949265);

lcoOraclecommand.CommandText = lcSqlcommand;
lcoOraclecommand.CommandType = CommandType.Text;

lcoOraclecommand.BindByName = true;
lcoOraclecommand.ArrayBindCount = Convert.ToInt16(closeoutfirmnumber.Count());
lcp_firmnumber.Value = closeoutfirmnumber.ToArray();
lcp_oldrecord.Value = closeoutoldrecord.ToArray();
// Second insert from the same parameter objects: new record plus one replaces the new record
// number.
lcp_newrecord.Value = posclosernewrecords.ToArray();
lcp_store.Value = closeoutstore.ToArray();
lcp_term.Value = closeoutterm.ToArray();
lcp_booktype.Value = closeoutbooktype.ToArray();
lcp_transactiondate.Value = closeouttransactiondate.ToArray();
lcp_transactiontype.Value = closeouttransactiontype.ToArray();
// The account number parameter now carries the account names. It keeps this value for the third
// statement, since it is not reassigned before that.
lcp_accountnumber.Value = closeoutaccountname.ToArray();
lcp_transactionamount.Value = closeouttransactionamount.ToArray();
lcp_ctrlunit.Value = closeoutunit.ToArray();
lcp_quantity.Value = closeoutquantity.ToArray();
lcp_linequantity.Value = closeouttransactionlinequantity.ToArray();
lcp_articlecode.Value = closeoutarno.ToArray();
lcp_articlename.Value = closeoutarname.ToArray();
lcp_salespunit.Value = closeoutspunrate.ToArray();
lcp_salesptotclass.Value = closeoutspclass.ToArray();
lcp_salespt.Value = closeoutsptrate.ToArray();
lcp_idclusterflag.Value = closeoutsrno.ToArray();
// The slip number parameter now carries the XML file name, and the row number parameter carries
// the grid row number.
lcp_slipno.Value = closeoutxmlfilename.ToArray();
lcp_rowno.Value = closeoutxmlgridrowno.ToArray();

lcoOraclecommand.Parameters.Clear();
lcoOraclecommand.Parameters.Add(lcp_firmnumber);
lcoOraclecommand.Parameters.Add(lcp_oldrecord);
lcoOraclecommand.Parameters.Add(lcp_newrecord);
lcoOraclecommand.Parameters.Add(lcp_store);
lcoOraclecommand.Parameters.Add(lcp_term);
lcoOraclecommand.Parameters.Add(lcp_booktype);
lcoOraclecommand.Parameters.Add(lcp_transactiondate); 
lcoOraclecommand.Parameters.Add(lcp_transactiontype);
lcoOraclecommand.Parameters.Add(lcp_accountnumber);
lcoOraclecommand.Parameters.Add(lcp_transactionamount);
lcoOraclecommand.Parameters.Add(lcp_ctrlunit);
lcoOraclecommand.Parameters.Add(lcp_quantity);
lcoOraclecommand.Parameters.Add(lcp_linequantity);
lcoOraclecommand.Parameters.Add(lcp_articlecode);
lcoOraclecommand.Parameters.Add(lcp_articlename);
lcoOraclecommand.Parameters.Add(lcp_salespunit);
lcoOraclecommand.Parameters.Add(lcp_salesptotclass);
lcoOraclecommand.Parameters.Add(lcp_salespt);
lcoOraclecommand.Parameters.Add(lcp_idclusterflag);
lcoOraclecommand.Parameters.Add(lcp_slipno);
lcoOraclecommand.Parameters.Add(lcp_rowno);

lcoOraclecommand.ExecuteNonQuery();

// A different statement, built from four resource strings, that writes the occurrence numbers,
// bale fields and account value for each closeout row.
lcSqlcommand = string.Empty;
lcSqlcommand = ResourceStringTable.ReadString(1949521);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1949695);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1949893);
lcSqlcommand = lcSqlcommand + ResourceStringTable.ReadString(1950049);

lcoOraclecommand.CommandText = lcSqlcommand;
lcoOraclecommand.CommandType = CommandType.Text;

lcoOraclecommand.BindByName = true;
// The count is the same as for the inserts, so each of the new arrays below must have one element
// per XML row.
lcoOraclecommand.ArrayBindCount = Convert.ToInt16(closeoutfirmnumber.Count());
// Make a parameter for it
OracleParameter lcp_posoccurno = new OracleParameter(ResourceStringTable.ReadString(1950211),OracleDbType.Char,20,ParameterDirection.Input);
OracleParameter lcp_posofoccurregister = new OracleParameter(ResourceStringTable.ReadString(1950240),OracleDbType.Char,16,ParameterDirection.Input);
OracleParameter lcp_baleno = new OracleParameter(ResourceStringTable.ReadString(1950269),OracleDbType.Char,8,ParameterDirection.Input);
OracleParameter lcp_baleorderno = new OracleParameter(ResourceStringTable.ReadString(1950294),OracleDbType.Char,8,ParameterDirection.Input);

lcp_posoccurno.Value = persoccuntno.ToArray();
lcp_baleno.Value = closeoutbaleno.ToArray();
lcp_posofoccurregister.Value = persoccunfregister.ToArray();
lcp_baleorderno.Value = closeoutbaleorderno.ToArray();

lcoOraclecommand.Parameters.Clear();
lcoOraclecommand.Parameters.Add(lcp_firmnumber);
lcoOraclecommand.Parameters.Add(lcp_oldrecord);
lcoOraclecommand.Parameters.Add(lcp_store);
lcoOraclecommand.Parameters.Add(lcp_booktype);
lcoOraclecommand.Parameters.Add(lcp_term);
lcoOraclecommand.Parameters.Add(lcp_posoccurno);
lcoOraclecommand.Parameters.Add(lcp_posofoccurregister);
lcoOraclecommand.Parameters.Add(lcp_baleno);
lcoOraclecommand.Parameters.Add(lcp_baleorderno);
// This binds the account names left from the second insert, not the account numbers.
lcoOraclecommand.Parameters.Add(lcp_accountnumber);

lcoOraclecommand.ExecuteNonQuery();
// A successful commit is the only path that returns true; the connection stays open after it.
if (lcoOracletransaction != null)
{
lcoOracletransaction.Commit();
}
// Replaces the status left by earlier calls with a success message.
loVelmera.gcErrormessage = ResourceStringTable.ReadString(1950319);
return true;
}
catch (System.Exception err) {	
// Stays empty unless the stack trace matches the pattern at a position after its start.
string lserror_lineno= string.Empty;
if (Regex.IsMatch(err.StackTrace, ResourceStringTable.ReadString(16693)) == true) {
if (Regex.Match(err.StackTrace,ResourceStringTable.ReadString(16693)).Index > 0) {
// Takes everything from six characters past the marker's first occurrence up to the end of the
// stack trace.
lserror_lineno = err.StackTrace.Substring(err.StackTrace.IndexOf(ResourceStringTable.ReadString(16704),0)+6);
}
}
// Combines the exception message, the method name and any extracted line text into the message
// returned to the caller.
loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + err.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lserror_lineno;
// The error log also receives the last SQL text built, which shows which stage was running when
// the exception occurred.
loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name,err.StackTrace,loVelmera.gcErrormessage,"",ResourceStringTable.ReadString(13298),lcSqlcommand);
// Undoes any of the three batch statements that ran before the failure; exceptions raised before
// BeginTransaction skip this step.
if (lcoOracletransaction != null)
{
lcoOracletransaction.Rollback();
}
// The connection is closed on this path as on the other failure returns, so callers must reopen it
// before using loVelmera again.
if (loVelmera.gcConn.State == System.Data.ConnectionState.Open) {
loVelmera.gcConn.Close();
}
return false;
}
}
}
}
