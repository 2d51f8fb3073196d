using System;
using System.Data;
using System.IO;
using System.Reflection;
using Xunit;

namespace Datum.Tests
{
    public class H3Scratch
    {
        [Fact]
        public void Scratch()
        {
            string lcSpec = File.ReadAllText("/tmp/h3/spec.txt");
            string[] laLines = lcSpec.Split('\n');
            if (File.Exists("/tmp/h3/rows.sql")) Db.Exec(File.ReadAllText("/tmp/h3/rows.sql"));
            var sw = new StringWriter();
            foreach (string lcLine in laLines)
            {
                if (lcLine.Trim() == "") continue;
                // angle zone region branch product
                string[] p = lcLine.Trim().Split(' ');
                int lnAngle = int.Parse(p[0]);
                int lnZone = p.Length > 1 ? int.Parse(p[1]) : 1;
                int lnRegion = p.Length > 2 ? int.Parse(p[2]) : 1;
                Velmera.branomex loVelmera = Db.Login();
                string lcLog = AppDomain.CurrentDomain.BaseDirectory + "logfiles\\errorlog.txt";
                if (File.Exists(lcLog)) File.Delete(lcLog);
                var loB = new brokerage.brokqry();
                loB.getCashTurnover(0, "NSE?~BSE", 1, "", 0, 0, new DateTime(2024, 6, 3), new DateTime(2024, 6, 4), 0, lnAngle, 0, "", "", "", 0, 0, 0, loVelmera, "", lnZone, "Z1", lnRegion, "R1", 1, "", 1, "");
                sw.WriteLine("=== " + lcLine + " : " + loVelmera.gcErrormessage);
                var t = (DataTable)typeof(brokerage.brokqry).GetField("table1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loB);
                if (t != null && loVelmera.gcErrormessage.StartsWith("No"))
                {
                    foreach (DataColumn c in t.Columns) sw.Write(c.ColumnName + " | ");
                    sw.WriteLine();
                    foreach (DataRow r in t.Rows) sw.WriteLine(string.Join(" | ", r.ItemArray));
                }
                if (File.Exists(lcLog)) { string s = File.ReadAllText(lcLog); int i = s.LastIndexOf("SQL Query : "); int j = s.IndexOf("Work Size", i); sw.WriteLine(s.Substring(i, j - i)); }
            }
            File.WriteAllText("/tmp/h3/out.txt", sw.ToString());
        }
    }
}
