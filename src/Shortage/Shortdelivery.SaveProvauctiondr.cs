/*
 * Reads rows from an XML file and runs array-bound Oracle statements for them inside one
 * transaction, returning a success message or null with loVelmera.gcErrormessage set.
 * SaveProvauctiondr makes two passes over the rows. Each pass fills a set of parallel lists, one
 * entry per row, which become the parameter arrays of the statements that follow. The first pass
 * uses the caller's book type and tdReversalDate; the second derives a voucher type from VOUCHTYPE
 * and looks up a date per nissuenos group. All five executions commit together, any exception
 * rolls them back, and the caller-opened connection is closed on every exit after the open check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Brokerage;
using Velmera;
using Oracle.DataAccess.Client;
using System.Data;
namespace Shortage
{
    public partial class Shortdelivery
    {

        /// <summary>
        /// tnRevStockexchange == 1 maps each row's cstockexcode through getStockexchangecode and
        /// makes the NSTOCKEXCHANGE literal 1. Any other value gives empty codes and 0.
        /// tcReversalbooktype is bound only in the first pass.
        /// </summary>
        public string SaveProvauctiondr(branomex loVelmera, string tcXmlFilename, string tcReversalbooktype, int tnRevStockexchange, DateTime tdReversalDate, DateTime tdTransactiondate)
        {
            // Stays null until rows exist, so the catch block rolls back only when a transaction
            // was actually begun.
            OracleTransaction oTrans = null;
            // One command object is reused for every statement; each use resets its text, bind
            // settings and parameter collection.
            OracleCommand oCmd = loVelmera.gcConn.CreateCommand();
            DataTable dt = new DataTable();
            string lcSql = String.Empty;
            string lcStockExchangeCode = string.Empty;
            DataTable loInvsys = new DataTable();
            // Carries the looked-up date from one row to the next during the second pass.
            DateTime ldTrandate = tdReversalDate;
            OracleParameter otransactioMaxdate;
            string lcStockexchangecolumn;
            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }
                if (String.IsNullOrEmpty(tcXmlFilename))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2034547);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }
                // A missing file is reported with its trimmed name embedded in the message.
                if (!System.IO.File.Exists(tcXmlFilename))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(2034656) + tcXmlFilename.Trim() + ResourceStringTable.ReadString(1924851);
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }
                    return null;
                }

                // DTD processing is prohibited and no resolver is set, so reading the file neither
                // processes DTDs nor fetches external resources.
                XmlReaderSettings xmlSettings = new XmlReaderSettings();
                xmlSettings.DtdProcessing = DtdProcessing.Prohibit;
                xmlSettings.XmlResolver = null;
                // The columns of dt come from the file. The row loops read CBOOKCODE, LSVOUCHERNO,
                // CDOCNO, Ccompkey, NISSUEQTY, NRATEPERUNIT, NISSUENOS, cstockexcode and VOUCHTYPE
                // by name, and a missing column throws into the catch block.
                using (XmlReader xmlReader = XmlReader.Create(tcXmlFilename, xmlSettings))
                {
                    dt.ReadXml(xmlReader);
                }
                // Parallel lists: index i of every list describes row i of dt, and array binding
                // relies on all bound lists having the same length.
                List<long> p1access = new List<long>();
                List<long> p2access = new List<long>();
                List<string> cbookCode = new List<string>();
                List<string> lsvouchernoarray = new List<string>();
                List<string> cbooktypearray = new List<string>();
                List<string> cdocnoarray = new List<string>();
                List<double> nissueqtyarray = new List<double>();
                List<double> nrateperunitarray = new List<double>();
                List<string> cvoucherdatearray = new List<string>();
                List<int> nissuenosarray = new List<int>();

                List<string> CcompKey = new List<string>();
                List<string> XCompKey = new List<string>();
                List<string> CModuledel = new List<string>();
                List<int> nUniqueid = new List<int>();
                List<string> cstockexcodearray = new List<string>();

                // First pass: each row adds one entry to every list, and the book type is
                // tcReversalbooktype for all rows.
                for (int l = 0; l < dt.Rows.Count; l++)
                {
                    if (tnRevStockexchange == 1)
                    {
                        lcStockExchangeCode = loVelmera.getStockexchangecode(Convert.ToString(dt.Rows[l]["cstockexcode"]).Trim());
                    }
                    else
                    {
                        lcStockExchangeCode = "";
                    }
                    cstockexcodearray.Add(lcStockExchangeCode);
                    loInvsys = new DataTable();
                    // The same Invsys row is read again for every row. Rows[0] throws if the query
                    // finds nothing, which ends in the catch block before any transaction starts.
                    lcSql = "Select p1,p2 from Invsys where cfieldname='SM'";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(loInvsys);
                    p1access.Add(Convert.ToInt64(loInvsys.Rows[0]["p1"]));
                    p2access.Add(Convert.ToInt64(loInvsys.Rows[0]["p2"]));
                    cbookCode.Add(Convert.ToString(dt.Rows[l]["CBOOKCODE"]));
                    cbooktypearray.Add(Convert.ToString(tcReversalbooktype));
                    lsvouchernoarray.Add(Convert.ToString(dt.Rows[l]["LSVOUCHERNO"]));
                    cdocnoarray.Add(Convert.ToString(dt.Rows[l]["CDOCNO"]));
                    CcompKey.Add(Convert.ToString(dt.Rows[l]["Ccompkey"]));
                    nissueqtyarray.Add(Convert.ToDouble(dt.Rows[l]["NISSUEQTY"]));
                    nrateperunitarray.Add(Convert.ToDouble(dt.Rows[l]["NRATEPERUNIT"]));
                    nissuenosarray.Add(Convert.ToInt32(dt.Rows[l]["NISSUENOS"]));

                    // Column lookup by name ignores case here, so nissuenos and NISSUENOS read the
                    // same column. That value is stored as issue number, as unique id and as the
                    // prefix of two keys.
                    nUniqueid.Add(Convert.ToInt32(dt.Rows[l]["nissuenos"]));
                    // The key is the trimmed nissuenos text followed by the row index; for
                    // example, nissuenos 4512 at row 3 gives "45123". CModuledel receives the
                    // identical value.
                    XCompKey.Add(Convert.ToString(dt.Rows[l]["nissuenos"]).Trim() + Convert.ToString(l).PadRight(15, ' ').Trim());
                    CModuledel.Add(Convert.ToString(dt.Rows[l]["nissuenos"]).Trim() + Convert.ToString(l).PadRight(15, ' ').Trim());

                    // Every row gets the literal "D".
                    cvoucherdatearray.Add("D");
                    
                }
          
                // These parameter objects are created once and reused for every statement below;
                // only the ones added to oCmd.Parameters take part in a given execution.
                OracleParameter ip1access = new OracleParameter("p1access", OracleDbType.NChar);
                OracleParameter ip2access = new OracleParameter("p2access", OracleDbType.NChar);
                OracleParameter icbookcode = new OracleParameter("cbookcode", OracleDbType.Char);
                OracleParameter cbooktype = new OracleParameter("cbooktype", OracleDbType.Char);
                OracleParameter cdocno = new OracleParameter("cdocno", OracleDbType.Char);
                OracleParameter lsvoucherno = new OracleParameter("lsvoucherno", OracleDbType.Char);
                OracleParameter nissuenos = new OracleParameter("nissuenos", OracleDbType.NChar);
                OracleParameter ccompkey = new OracleParameter("ccompkey", OracleDbType.Char);
                OracleParameter nrateperunit = new OracleParameter("nrateperunit", OracleDbType.Double);
                OracleParameter nvalue = new OracleParameter("nrateperunit", OracleDbType.Double);
                OracleParameter ciedisno = new OracleParameter("ciedisno", OracleDbType.Char);
                OracleParameter cmoduledel = new OracleParameter("cmoduledel", OracleDbType.Char);
                OracleParameter cvoucherdate = new OracleParameter("cvoucherdate", OracleDbType.Char);
                OracleParameter nissueqty = new OracleParameter("nissueqty", OracleDbType.Double);
                OracleParameter nuniqueid = new OracleParameter("nuniqueid", OracleDbType.NChar);
                OracleParameter cstockexcode = new OracleParameter("cstockexcode", OracleDbType.Char);

                // Both passes add one entry per row, so this test and the one after the second
                // pass are true exactly when dt has rows. With no rows, nothing is executed, no
                // transaction starts and the success message is still returned.
                if (cbookCode.Count > 0)
                {
                    lcStockexchangecolumn = String.Empty;
                    // The transaction starts only here and is committed after the last statement
                    // of the second pass, so all five executions succeed or fail together.
                    oTrans = loVelmera.gcConn.BeginTransaction();
                    oCmd.Transaction = oTrans;

                    // The stock exchange flag enters the statement as a literal column value
                    // rather than as a parameter.
                    if (tnRevStockexchange == 1)
                    {
                        lcStockexchangecolumn = "1" + " AS NSTOCKEXCHANGE ";
                    }
                    else
                    {
                        lcStockexchangecolumn = "0" + " AS NSTOCKEXCHANGE ";
                    }
                    lcSql = ResourceStringTable.ReadString(2035044) + lcStockexchangecolumn;
                    lcSql = lcSql + ResourceStringTable.ReadString(2035071);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035219);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035361);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035525);
                    // tdReversalDate is embedded as text, using the format from resource 6135 and
                    // the invariant culture, so both first-pass statements use the same date for
                    // every row.
                    lcSql = lcSql + ResourceStringTable.ReadString(2035542) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(2035555) + tdReversalDate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(1939936);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035723) + ResourceStringTable.ReadString(2035766);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035883);
                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = lcSql;
                    // BindByName matches parameters to placeholders by name rather than by the
                    // order they are added. ArrayBindCount set to the row count makes ODP.NET
                    // execute the statement once per array element in a single call, so every
                    // bound Value must be an array of that length.
                    oCmd.BindByName = true;
                    oCmd.ArrayBindCount = cbookCode.Count();
                    // Clearing is required because the command is reused; parameters from the
                    // previous statement would otherwise stay attached.
                    oCmd.Parameters.Clear();
                    ip1access.Value = p1access.ToArray();
                    ip2access.Value = p2access.ToArray();
                    icbookcode.Value = cbookCode.ToArray();
                    nuniqueid.Value = nUniqueid.ToArray();
                    cbooktype.Value = cbooktypearray.ToArray();
                    cdocno.Value = cdocnoarray.ToArray();
                    nissueqty.Value = nissueqtyarray.ToArray();
                    nrateperunit.Value = nrateperunitarray.ToArray();
                    nvalue.Value = nrateperunitarray.ToArray();
                    ccompkey.Value = CcompKey.ToArray();
                    nissuenos.Value = nissuenosarray.ToArray();
                    cstockexcode.Value = cstockexcodearray.ToArray();

                    oCmd.Parameters.Add(ip1access);
                    oCmd.Parameters.Add(ip2access);
                    oCmd.Parameters.Add(icbookcode);
                    oCmd.Parameters.Add(nuniqueid);
                    oCmd.Parameters.Add(cbooktype);
                    oCmd.Parameters.Add(cdocno);
                    oCmd.Parameters.Add(nissueqty);
                    oCmd.Parameters.Add(nrateperunit);
                    oCmd.Parameters.Add(nvalue);
                    oCmd.Parameters.Add(ccompkey);
                    oCmd.Parameters.Add(nissuenos);
                    oCmd.Parameters.Add(cstockexcode);
                    oCmd.ExecuteNonQuery();
                    // The second statement binds lsvoucherno and leaves out p2access and
                    // cstockexcode.
                    lcSql = ResourceStringTable.ReadString(2035988);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035071);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035219);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035361);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035525);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035542) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(2036027);
                    lcSql = lcSql + ResourceStringTable.ReadString(2036219) + tdReversalDate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(2036250);
                    lcSql = lcSql + ResourceStringTable.ReadString(2036386);
                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = lcSql;
                    oCmd.BindByName = true;
                    oCmd.ArrayBindCount = cbookCode.Count();
                    oCmd.Parameters.Clear();
                    ip1access.Value = p1access.ToArray();
                    icbookcode.Value = cbookCode.ToArray();
                    nuniqueid.Value = nUniqueid.ToArray();
                    cbooktype.Value = cbooktypearray.ToArray();
                    cdocno.Value = cdocnoarray.ToArray();
                    lsvoucherno.Value = lsvouchernoarray.ToArray();
                    nissueqty.Value = nissueqtyarray.ToArray();
                    nrateperunit.Value = nrateperunitarray.ToArray();
                    nvalue.Value = nrateperunitarray.ToArray();
                    ccompkey.Value = CcompKey.ToArray();
                    nissuenos.Value = nissuenosarray.ToArray();
                    oCmd.Parameters.Add(ip1access);
                    oCmd.Parameters.Add(icbookcode);
                    oCmd.Parameters.Add(nuniqueid);
                    oCmd.Parameters.Add(cbooktype);
                    oCmd.Parameters.Add(cdocno);
                    oCmd.Parameters.Add(lsvoucherno);
                    oCmd.Parameters.Add(nissueqty);
                    oCmd.Parameters.Add(nrateperunit);
                    oCmd.Parameters.Add(nvalue);
                    oCmd.Parameters.Add(ccompkey);
                    oCmd.Parameters.Add(nissuenos);
                    oCmd.ExecuteNonQuery();
                }
                // The lists are emptied so the second pass can refill them and the same parameter
                // objects can be rebound to new arrays.
                p1access.Clear();
                p2access.Clear();
                cbookCode.Clear();
                lsvouchernoarray.Clear();
                cbooktypearray.Clear();
                cdocnoarray.Clear();
                nissueqtyarray.Clear();
                nrateperunitarray.Clear();
                cvoucherdatearray.Clear();
                nissuenosarray.Clear();
                
                CcompKey.Clear();
                XCompKey.Clear();
                CModuledel.Clear();
                nUniqueid.Clear();
                cstockexcodearray.Clear();
                 List<string> maxdate =new  List<string>();
                string savevoucher1 = string.Empty;
                ldTrandate = tdReversalDate;
                int invoicenoasonprevious = 0;
                DataTable dtmax = new DataTable();
                // Per-row date parameter, bound only by the second-pass statements; its name comes
                // from resource 2037214.
                otransactioMaxdate = new OracleParameter(ResourceStringTable.ReadString(2037214), OracleDbType.Char);
                for (int l = 0; l < dt.Rows.Count; l++)
                {
                    string savevoucher2;
                    // VOUCHTYPE 19 or 20 becomes book type "20" and anything else "21"; this
                    // replaces tcReversalbooktype for the second pass.
                    if ((Convert.ToString(dt.Rows[l]["VOUCHTYPE"]) == "19") || (Convert.ToString(dt.Rows[l]["VOUCHTYPE"]) == "20"))
                    {
                        savevoucher2 = "20";
                    }
                    else
                    {
                        savevoucher2 = "21";
                    }
                    savevoucher1 = savevoucher2;
                    // The date lookup runs only when nissuenos differs from the previous row's, so
                    // consecutive rows of one issue share one query. For nissuenos 7, 7, 9 it
                    // queries at rows 0 and 2, and row 1 reuses row 0's date. Because the tracker
                    // starts at 0, a first row with nissuenos 0 skips the lookup and keeps
                    // tdReversalDate.
                    if (!invoicenoasonprevious.Equals(Convert.ToInt32(dt.Rows[l]["nissuenos"])))
                    {
                        // dtmax is reused across lookups, so it is cleared before each Fill.
                        dtmax.Clear();
                        lcSql = ResourceStringTable.ReadString(2037252);
                        lcSql = lcSql + ResourceStringTable.ReadString(2037323);
                        lcSql = lcSql + ResourceStringTable.ReadString(2037356) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(2037411) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(2037472) + Convert.ToString(dt.Rows[l]["CBOOKCODE"]) + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(2037523) + savevoucher1 + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(2037576) + Convert.ToInt32(dt.Rows[l]["nissuenos"]) + ResourceStringTable.ReadString(13298);

                        loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                        loVelmera.moDataadapter.Fill(dtmax);
                        // The first returned CRETURNVOUCHERDT is used; when nothing matches, the
                        // date falls back to tdReversalDate.
                        if (dtmax.Rows.Count > 0)
                        {
                            ldTrandate = Convert.ToDateTime(dtmax.Rows[0]["CRETURNVOUCHERDT"]);
                        }
                        else
                        {
                            ldTrandate = tdReversalDate;
                        }
                    }
                    if (tnRevStockexchange == 1)
                    {
                        lcStockExchangeCode = loVelmera.getStockexchangecode(Convert.ToString(dt.Rows[l]["cstockexcode"]).Trim());
                    }
                    else
                    {
                        lcStockExchangeCode = "";
                    }
                    cstockexcodearray.Add(lcStockExchangeCode);
                    loInvsys = new DataTable();
                    lcSql = "Select p1,p2 from Invsys where cfieldname='SM'";
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSql, loVelmera.gcConn);
                    loVelmera.moDataadapter.Fill(loInvsys);
                    p1access.Add(Convert.ToInt64(loInvsys.Rows[0]["p1"]));
                    p2access.Add(Convert.ToInt64(loInvsys.Rows[0]["p2"]));
                    cbookCode.Add(Convert.ToString(dt.Rows[l]["CBOOKCODE"]));
                    cbooktypearray.Add(savevoucher1);
                    lsvouchernoarray.Add(Convert.ToString(dt.Rows[l]["LSVOUCHERNO"]));
                    cdocnoarray.Add(Convert.ToString(dt.Rows[l]["CDOCNO"]));
                    CcompKey.Add(Convert.ToString(dt.Rows[l]["Ccompkey"]));
                    nissueqtyarray.Add(Convert.ToDouble(dt.Rows[l]["NISSUEQTY"]));
                    nrateperunitarray.Add(Convert.ToDouble(dt.Rows[l]["NRATEPERUNIT"]));
                    nissuenosarray.Add(Convert.ToInt32(dt.Rows[l]["NISSUENOS"]));
                    nUniqueid.Add(Convert.ToInt32(dt.Rows[l]["nissuenos"]));
                    XCompKey.Add(Convert.ToString(dt.Rows[l]["nissuenos"]).Trim() + Convert.ToString(l).PadRight(15, ' ').Trim());
                    CModuledel.Add(Convert.ToString(dt.Rows[l]["nissuenos"]).Trim() + Convert.ToString(l).PadRight(15, ' ').Trim());
                    cvoucherdatearray.Add("D");
                    // The date is bound as text in dd-MMM-yyyy with invariant month names.
                    maxdate.Add(ldTrandate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    // This is recorded after the row is processed so the next row can tell whether
                    // it starts a new issue.
                    invoicenoasonprevious= Convert.ToInt32(dt.Rows[l]["nissuenos"]);
                }
                if (cbookCode.Count > 0)
                {
                    lcStockexchangecolumn = String.Empty;
                    if (tnRevStockexchange == 1)
                    {
                        lcStockexchangecolumn = "1" + " AS NSTOCKEXCHANGE ";
                    }
                    else
                    {
                        lcStockexchangecolumn = "0" + " AS NSTOCKEXCHANGE ";
                    }

                    // Same statement shape as the first pass, but fragment 2037659 replaces the
                    // embedded tdReversalDate text, and the per-row date parameter is bound
                    // instead.
                    lcSql = ResourceStringTable.ReadString(2035044) + lcStockexchangecolumn;
                    lcSql = lcSql + ResourceStringTable.ReadString(2035071);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035219);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035361);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035525);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035542) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(2037659);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035723) + ResourceStringTable.ReadString(2037881);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035883);
                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = lcSql;
                    oCmd.BindByName = true;
                    oCmd.ArrayBindCount = cbookCode.Count();
                    oCmd.Parameters.Clear();
                    ip1access.Value = p1access.ToArray();
                    ip2access.Value = p2access.ToArray();
                    icbookcode.Value = cbookCode.ToArray();
                    nuniqueid.Value = nUniqueid.ToArray();
                    cbooktype.Value = cbooktypearray.ToArray();
                    cdocno.Value = cdocnoarray.ToArray();
                    nissueqty.Value = nissueqtyarray.ToArray();
                    nrateperunit.Value = nrateperunitarray.ToArray();
                    nvalue.Value = nrateperunitarray.ToArray();
                    ccompkey.Value = CcompKey.ToArray();
                    nissuenos.Value = nissuenosarray.ToArray();
                    cstockexcode.Value = cstockexcodearray.ToArray();
                    otransactioMaxdate.Value = maxdate.ToArray();
                    oCmd.Parameters.Add(ip1access);
                    oCmd.Parameters.Add(ip2access);
                    oCmd.Parameters.Add(icbookcode);
                    oCmd.Parameters.Add(nuniqueid);
                    oCmd.Parameters.Add(cbooktype);
                    oCmd.Parameters.Add(otransactioMaxdate);
                    oCmd.Parameters.Add(cdocno);
                    oCmd.Parameters.Add(nissueqty);
                    oCmd.Parameters.Add(nrateperunit);
                    oCmd.Parameters.Add(nvalue);
                    oCmd.Parameters.Add(ccompkey);
                    oCmd.Parameters.Add(nissuenos);
                    oCmd.Parameters.Add(cstockexcode);
                    oCmd.ExecuteNonQuery();

                    // Second statement of this pass; it also binds the per-row date parameter
                    // instead of the embedded reversal date text.
                    lcSql = ResourceStringTable.ReadString(2035988);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035071);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035219);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035361);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035525);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035542) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(2036027);
                    lcSql = lcSql + ResourceStringTable.ReadString(2037998);
                    lcSql = lcSql + ResourceStringTable.ReadString(2036386);
                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = lcSql;
                    oCmd.BindByName = true;
                    oCmd.ArrayBindCount = cbookCode.Count();
                    oCmd.Parameters.Clear();
                    ip1access.Value = p1access.ToArray();
                    icbookcode.Value = cbookCode.ToArray();
                    nuniqueid.Value = nUniqueid.ToArray();
                    cbooktype.Value = cbooktypearray.ToArray();
                    cdocno.Value = cdocnoarray.ToArray();
                    lsvoucherno.Value = lsvouchernoarray.ToArray();
                    nissueqty.Value = nissueqtyarray.ToArray();
                    nrateperunit.Value = nrateperunitarray.ToArray();
                    nvalue.Value = nrateperunitarray.ToArray();
                    ccompkey.Value = CcompKey.ToArray();
                    nissuenos.Value = nissuenosarray.ToArray();
                    otransactioMaxdate.Value = maxdate.ToArray();
                    oCmd.Parameters.Add(ip1access);
                    oCmd.Parameters.Add(icbookcode);
                    oCmd.Parameters.Add(nuniqueid);
                    oCmd.Parameters.Add(cbooktype);
                    oCmd.Parameters.Add(otransactioMaxdate);
                    oCmd.Parameters.Add(cdocno);
                    oCmd.Parameters.Add(lsvoucherno);
                    oCmd.Parameters.Add(nissueqty);
                    oCmd.Parameters.Add(nrateperunit);
                    oCmd.Parameters.Add(nvalue);
                    oCmd.Parameters.Add(ccompkey);
                    oCmd.Parameters.Add(nissuenos);
                    oCmd.ExecuteNonQuery();

                    // The third statement binds the key lists built from nissuenos and the row
                    // index, the constant "D" list and the stock exchange codes.
                    lcSql = ResourceStringTable.ReadString(2036552);
                    lcSql = lcSql + ResourceStringTable.ReadString(2036613);
                    lcSql = lcSql + ResourceStringTable.ReadString(2036775);
                    lcSql = lcSql + ResourceStringTable.ReadString(2035525);
                    lcSql = lcSql + ResourceStringTable.ReadString(2036937) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(2036952);
                    lcSql = lcSql + ResourceStringTable.ReadString(2037082) + ResourceStringTable.ReadString(2037197);
                    oCmd.CommandType = CommandType.Text;
                    oCmd.CommandText = lcSql;
                    oCmd.BindByName = true;
                    oCmd.ArrayBindCount = cbookCode.Count();
                    oCmd.Parameters.Clear();
                    ip1access.Value = p1access.ToArray();
                    icbookcode.Value = cbookCode.ToArray();
                    cbooktype.Value = cbooktypearray.ToArray();
                    nuniqueid.Value = nUniqueid.ToArray();
                    ciedisno.Value = XCompKey.ToArray();
                    cmoduledel.Value = CModuledel.ToArray();
                    cvoucherdate.Value = cvoucherdatearray.ToArray();
                    cstockexcode.Value = cstockexcodearray.ToArray();
                    oCmd.Parameters.Add(ip1access);
                    oCmd.Parameters.Add(icbookcode);
                    oCmd.Parameters.Add(cbooktype);
                    oCmd.Parameters.Add(nuniqueid);
                    oCmd.Parameters.Add(ciedisno);
                    oCmd.Parameters.Add(cmoduledel);
                    oCmd.Parameters.Add(cvoucherdate);
                    oCmd.Parameters.Add(cstockexcode);
                    oCmd.ExecuteNonQuery();
                    // The commit comes only after all five executions, so an exception before this
                    // point leaves everything to the rollback in the catch block.
                    oTrans.Commit();
                }

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // Success returns message 1968092 even when dt had no rows.
                return ResourceStringTable.ReadString(1968092);
            }
            catch (Exception ex)
            {
                int lnLinenumber = 0;
                // The line number is read only when the trace contains this literal text after its
                // start. It is then the first run of digits found from six characters past marker
                // 16704, and it stays 0 otherwise.
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, "<ShortageRetailData.DataSet1.workretail_Row.cs:line"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, "<ShortageRetailData.DataSet1.workretail_Row.cs:line").Index > 0)
                        lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6), "\\d+").Value);
                }
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + System.Environment.NewLine + "\n\nAt " + System.Reflection.MethodBase.GetCurrentMethod().Name + " at Line " + lnLinenumber + "";
                // Rollback must come before the connection is closed because it runs on that
                // connection. oTrans is null when the failure happened before any statement ran.
                if (oTrans != null)
                {
                    oTrans.Rollback();
                }
                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }
                // The log entry passes the firm number and the user id joined directly to the
                // login IP address.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, "");
                return null;
            }
        }
    }
}
