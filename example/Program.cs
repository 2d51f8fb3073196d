using System;
using System.Data;
using System.IO;
using Oracle.DataAccess.Client;

// Datum's example: writes a few sample rows (sample.sql) into the local database that
// db/start made, logs in through Velmera.branomex.Initconnection and runs one report,
// the bank master lookup, printing its rows and gcErrormessage.
// The data source comes from DATUM_DB (default 127.0.0.1:5432/datum).
class Program
{
    static int Main()
    {
        string lcSource = Environment.GetEnvironmentVariable("DATUM_DB") ?? "127.0.0.1:5432/datum";
        using (OracleConnection loConn = new OracleConnection("Data Source=" + lcSource + "; User ID=datum; Password=datum"))
        {
            loConn.Open();
            OracleCommand loCmd = loConn.CreateCommand();
            loCmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.sql"));
            loCmd.ExecuteNonQuery();
        }

        Velmera.branomex loVelmera = new Velmera.branomex();
        string lcLogin = loVelmera.Initconnection(lcSource, "datum", "datum", "0001", "20242025", "", "", 1, DateTime.Today, "", false, "127.0.0.1", 0);
        Console.WriteLine("Initconnection: " + lcLogin + " (" + loVelmera.gcErrormessage + ")");
        if (lcLogin != "LOGIN")
        {
            return 1;
        }

        DataTable loBanks = new Cytarel.branomex().getBankmaster(1, 1, "", "", "", 0, loVelmera);
        if (loBanks != null)
        {
            foreach (DataRow loRow in loBanks.Rows)
            {
                Console.WriteLine(string.Join(" | ", loRow.ItemArray));
            }
        }
        Console.WriteLine(loVelmera.gcErrormessage);
        return loBanks == null ? 1 : 0;
    }
}
