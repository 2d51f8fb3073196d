using System;
using System.Data;
using Oracle.DataAccess.Client;

namespace Getfirm
{
    // The firms a report may take together when it ignores the firm number: every firm
    // of the session's financial year, as a plain comma list (0001,0002): the callers escape or strip
    // quotes (Replace("'", "''") / Replace("'", "")) and quote the items themselves (Replace(",", "','")).
    public class Getfirm
    {
        public string Getfirmlist(Velmera.branomex loVelmera)
        {
            DataTable loFirms = new DataTable();
            OracleDataAdapter loAdapter = new OracleDataAdapter("select distinct firmnumber from sequence where financialyear = :financialyear order by firmnumber", loVelmera.gcConn);
            loAdapter.SelectCommand.Parameters.Add(new OracleParameter("financialyear", loVelmera.gcFinancialyear));
            loAdapter.Fill(loFirms);
            string lcFirmlist = string.Empty;
            foreach (DataRow loRow in loFirms.Rows)
            {
                lcFirmlist += (lcFirmlist.Length == 0 ? "" : ",") + Convert.ToString(loRow["firmnumber"]).Trim();
            }
            return lcFirmlist;
        }
    }
}
