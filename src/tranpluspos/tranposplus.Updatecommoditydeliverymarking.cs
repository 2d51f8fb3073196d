/*
 * Reads item rows from an XML file and marks the matching Barinvntry records for delivery in
 * Oracle, using one array-bound UPDATE inside a transaction. The connection must already be open
 * and the process must be 64-bit, and the file name must point to an existing file; if any of
 * these checks fails, gcErrormessage is set, the connection is closed and false is returned. The
 * selected XML columns are copied into parallel arrays, one element per row, and bound as
 * parameter arrays, so a single ExecuteNonQuery applies every row. On success gcErrormessage holds
 * the row count. On an exception the transaction is rolled back, the connection is closed and the
 * error is logged.
 */
using System;
using System.Linq;
using System.Data;
using System.IO;
using System.Xml;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using Oracle.DataAccess.Client;
using System.Dynamic;
using System.Text.RegularExpressions;

namespace tranpluspos
{
    public partial class tranposplus
    {
        public bool Updatecommoditydeliverymarking(Velmera.branomex loVelmera, string tcXmlFilename, double tnRateofDelivery, string tcFiltercriteria)
        {
            // Declared outside the try so the catch block can log the SQL text; it is still empty
            // if the failure happens before the statement is built.
            string mycmdstr = string.Empty;
            // Stays null until BeginTransaction runs, which tells the catch block whether there is
            // anything to roll back.
            OracleTransaction loOratran = null;
            OracleCommand mycmd = loVelmera.gcConn.CreateCommand();
            try
            {
                DataTable loOMdata = new DataTable();

                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = Resources.Resource_1_MVE.GetValue(1, loVelmera.gclanguage);//"Connection to server failed. Aborting process...";
                    return false;
                }

                // Rejects a 32-bit process running on a 64-bit operating system.
                if ((Environment.Is64BitOperatingSystem) & (!Environment.Is64BitProcess))
                {
                    loVelmera.gcErrormessage = Resources.Resource_1_MVE.GetValue(205, loVelmera.gclanguage);//"Please use 64-bit executable. Aborting process..."
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    { loVelmera.gcConn.Close(); }
                    return false;
                }

                if (string.IsNullOrEmpty(tcXmlFilename))
                {
                    loVelmera.gcErrormessage = Resources.Resource_1_MVE.GetValue(2445357, loVelmera.gclanguage);//No file name. Aborting process..."
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    { loVelmera.gcConn.Close(); }
                    return false;
                }
                if (System.IO.File.Exists(tcXmlFilename) == false)
                {
                    loVelmera.gcErrormessage = Resources.Resource_1_MVE.GetValue(2445464, loVelmera.gclanguage) + tcXmlFilename.Trim() + Resources.Resource_1_MVE.GetValue(1924851, loVelmera.gclanguage);//"The file " + tcXmlFilename.Trim() + " was not found. Aborting process...";
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    { loVelmera.gcConn.Close(); }
                    return false;
                }
                // If a column read below is missing from the file, the lookup throws inside the
                // loop and the catch block handles it.
                loOMdata.ReadXml(tcXmlFilename); //reads schema and data inside the xml file
                string[] barcode = new string[loOMdata.Rows.Count];
                string[] cfirmnumber = new string[loOMdata.Rows.Count];
                string[] calbarcode = new string[loOMdata.Rows.Count];
                string[] cprefix = new string[loOMdata.Rows.Count];
                int[] ndefaultpack = new int[loOMdata.Rows.Count];
                double[] nsellprice = new double[loOMdata.Rows.Count];
                int[] ndelivery = new int[loOMdata.Rows.Count];
                double[] ndeliveryrate = new double[loOMdata.Rows.Count];

                int lni=0;
                for (lni = 0; lni <= loOMdata.Rows.Count - 1; lni++)
                {
                    barcode[lni] = Convert.ToString(loOMdata.Rows[lni]["Barcode_str"]); //converts column Barcode_str on the data from Xml to string
                    cfirmnumber[lni] = Convert.ToString(loOMdata.Rows[lni]["Firmnumber_str"]); //converts data on the field to string
                    calbarcode[lni] = Convert.ToString(loOMdata.Rows[lni]["Alt_Barcode_str"]);
                    cprefix[lni] = Convert.ToString(loOMdata.Rows[lni]["Prefix"]);
                    ndefaultpack[lni] = Convert.ToInt32(loOMdata.Rows[lni]["DefaultPack_num"]);
                    nsellprice[lni] = Convert.ToDouble(loOMdata.Rows[lni]["Sellprice_lon"]);
                    // Every row gets the same Ship_ind value, 1.
                    ndelivery[lni] = 1;
                    // When the filter criteria equals "BARCODE" in any letter case, the rate
                    // passed in is used for every row; otherwise each row uses its own
                    // Delivery_rate column. A null tcFiltercriteria throws here and ends up in the
                    // catch block.
                    ndeliveryrate[lni] = tcFiltercriteria.ToString().ToUpperInvariant().Equals("BARCODE") ? tnRateofDelivery : Convert.ToDouble(loOMdata.Rows[lni]["Delivery_rate"]);
                }
                // With zero XML rows no transaction is opened, and the method still returns true
                // with the message " 0".
                if (barcode.Count() != 0)
                {
                    mycmd.CommandType = System.Data.CommandType.Text;
                    loOratran = loVelmera.gcConn.BeginTransaction();
                    mycmd.Transaction = loOratran;

                    // The key comparison has three cases. When alt_barcode is 0 and defaultpack is
                    // 0 or null, the row is compared with its own parent_str. When defaultpack is
                    // 1, it is compared with the barcode. Otherwise a key is built: the prefix,
                    // then alt_barcode joined to the barcode left-padded to 15 with zeros, with
                    // the first and last characters dropped. For example, alt "2" and barcode
                    // "123" give "2000000000000123", and substr(2,14) turns that into
                    // "00000000000012".
                    mycmdstr = @"Update Barinvntry b  
Set 
Ship_ind=:ldelivary, 
delivery_rate =:delivery_rate,
timestamp_chr = to_char(sysdate,'YYYYMMDDHH24MISS'),Lupdate_dat = sysdate
Where 
b.firmnumber_str = :firmnumber  
and b.keyfield_str= (case when :alt_barcode=0 and (:defaultpack = 0 or :defaultpack is null) then b.parent_str 
when :alt_barcode=0 and :defaultpack = 1 then :barcode 
when :alt_barcode=0 and :defaultpack = 1 then :barcode 
else  concat(concat(:prefix,substr(concat(:alt_barcode,lpad(:barcode,15,'0')),2,length(concat(:alt_barcode,lpad(:barcode,15,'0')))-2)) ) end)
and b.sellind_num = :sell_price ";
                    // Skips rows that already have the same ship_ind and delivery_rate, so
                    // unchanged records keep their timestamp and Lupdate_dat.
                    mycmdstr = mycmdstr + @" and  not 
    ( ( b.keyfield_str= (case when :alt_barcode=0 and (:defaultpack = 0 or :defaultpack is null) then b.parent_str 
          when :alt_barcode=0 and :defaultpack = 1 then :barcode
          when :alt_barcode=0 and :defaultpack = 1 then :barcode
         else  concat(concat(:prefix,substr(concat(:alt_barcode,lpad(:barcode,15,'0')),2,length(concat(:alt_barcode,lpad(:barcode,15,'0')))-2)) ) end))and b.ship_ind = :ldelivary  and Delivery_rate = :Delivery_rate )";

                    mycmd.CommandText = mycmdstr;
                    mycmd.CommandType = System.Data.CommandType.Text;
                    // Binding by name is needed because placeholders such as :barcode appear many
                    // times and in a different order than the Parameters.Add calls.
                    mycmd.BindByName = true;
                    // Runs the statement once for each array element in a single round trip, so
                    // every parameter array must have exactly this length.
                    mycmd.ArrayBindCount = barcode.Count();

                    OracleParameter pbarcode = new OracleParameter("barcode", OracleDbType.Char, 10, ParameterDirection.Input);
                    OracleParameter pfirmnumber = new OracleParameter("firmnumber", OracleDbType.Char, 10, ParameterDirection.Input);
                    OracleParameter paltbarcode = new OracleParameter("alt_barcode", OracleDbType.Char, 4, ParameterDirection.Input);
                    OracleParameter pprefix = new OracleParameter("prefix", OracleDbType.Char, 15, ParameterDirection.Input);
                    OracleParameter pdefaultpack = new OracleParameter("defaultpack", OracleDbType.NChar, 7, ParameterDirection.Input);
                    OracleParameter psellprice = new OracleParameter("sell_price", OracleDbType.NChar, 9, ParameterDirection.Input);
                    OracleParameter pdelivery = new OracleParameter("ldelivary", OracleDbType.NChar, 1, ParameterDirection.Input);
                    OracleParameter pdeliveryrate = new OracleParameter("delivery_rate", OracleDbType.Double, 16, ParameterDirection.Input);

                    // Each Value is a whole array, and element i of every array comes from XML row
                    // i.
                    pbarcode.Value = barcode.ToArray();
                    pfirmnumber.Value = cfirmnumber.ToArray();
                    paltbarcode.Value = calbarcode.ToArray();
                    pprefix.Value = cprefix.ToArray();
                    pdefaultpack.Value = ndefaultpack.ToArray();
                    psellprice.Value = nsellprice.ToArray();
                    pdelivery.Value = ndelivery.ToArray();
                    pdeliveryrate.Value = ndeliveryrate.ToArray();

                    mycmd.Parameters.Add(pbarcode);
                    mycmd.Parameters.Add(pfirmnumber);
                    mycmd.Parameters.Add(paltbarcode);
                    mycmd.Parameters.Add(pprefix);
                    mycmd.Parameters.Add(pdefaultpack);
                    mycmd.Parameters.Add(psellprice);
                    mycmd.Parameters.Add(pdelivery);
                    mycmd.Parameters.Add(pdeliveryrate);

                    mycmd.ExecuteNonQuery();
                    // Commits all array-bound updates together; an earlier failure leaves none of
                    // them committed.
                    loOratran.Commit();
                }
                // On success the message field carries a leading space followed by the number of
                // rows read, not an error.
                loVelmera.gcErrormessage = " " + loOMdata.Rows.Count.ToString();
                return true;
            }
            catch (Exception e)
            {
                int lnLinenumber = 0;

                // Pulls the first "line N" number out of the stack trace when line information is
                // present; otherwise lnLinenumber stays 0.
                if (Regex.IsMatch(e.StackTrace, "line [0-9]"))
                {
                    if (Conversion.Val(Regex.Match(e.StackTrace, "line [0-9]").Index) > 0)
                    { lnLinenumber = Convert.ToInt32(Regex.Match(e.StackTrace, "line ([0-9]+)").Groups[1].Value); }
                }
                
                loVelmera.gcErrormessage = Resources.Resource_1_MVE.GetValue(16717, loVelmera.gclanguage) + e.Message + Environment.NewLine + "Method: " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Line:" + lnLinenumber;
                // Rolls back only if BeginTransaction was reached.
                if (loOratran != null) { loOratran.Rollback(); }
                if (loVelmera.gcConn.State == ConnectionState.Open)
                { loVelmera.gcConn.Close(); }
                // Logs the method name, stack trace, message, firm, user with IP address, and the
                // SQL text that was built.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, e.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, mycmdstr);
                return false;
            }
        }
    }
}
