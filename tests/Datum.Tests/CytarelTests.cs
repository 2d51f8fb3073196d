/*
 * Checks the master lookups of one shared Cytarel.branomex against the rows in Rows, whose deletes
 * and inserts each case hands to Db.Exec before it runs. Run maps a job name to its lookup,
 * passing a fixed 1 and empty strings beside the mode and filters. Values turns one result column
 * into a sorted, comma-joined string, so cases compare regardless of row order. Besides the rows,
 * the cases check what each lookup leaves on the Velmera.branomex session: the gcErrormessage text
 * and whether gcConn is open or closed afterwards. Other cases cover a closed connection, caller
 * filters, a mode with no SQL and a branch login's zone and family filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // Cytarel.branomex master lookups (src/Cytarel/branomex.cs): literal SQL on the firm's masters.
    public class CytarelTests
    {
        /// <summary>
        /// One instance serves every case; inside this class the name Cytarel means this field, so
        /// each Cytarel.getX call in Run goes to it.
        /// </summary>
        static readonly Cytarel.branomex Cytarel = new Cytarel.branomex();

        // Rows of firm 1 (the login's firm 0001) of year 2024, and a few that each lookup must leave out.
        const string Rows =
            "delete from id_m; delete from gnhead; delete from dpreason; delete from contract; delete from id; delete from ldl6; delete from optemail; delete from exchangebooktype;\n" +
            "delete from tb_bankmaster; delete from tb_chqbook; delete from tb_iforder; delete from angademand; delete from pro_cli_m; delete from firmdb; delete from client1; delete from client2;\n" +
            "delete from dpmstg; delete from firmmaster; delete from exg; delete from exchange_cm; delete from courier_m;\n" +
            "insert into id_m (firmcode, id_sqno, underly, ax_dt, gn_no, remiser, exchange) values (1, 'S1', 'NIFTY', date '2024-06-01', 'B1', 'C', 'NSE'), (1, 'S2', 'BANK', date '2024-06-01', 'B2', 'C', 'NSE'), (2, 'S3', 'X', date '2024-06-01', 'B3', 'C', 'NSE');\n" +
            "insert into gnhead values (1, 2024, date '2024-06-01', 'B1', 'C', 'NSE', 'C001', 'F', '1', '******', '******', 'C', 3.5), (1, 2024, date '2024-06-01', 'B2', 'C', 'NSE', 'C002', 'F', '1', '******', '******', null, 1), (1, 2023, date '2024-06-01', 'B1', 'C', 'NSE', 'C001', 'F', '1', '******', '******', 'U', 96);\n" +
            "insert into dpreason values ('R2', 'Second'), ('R1', 'First');\n" +
            "insert into contract (firmcode, id, ex_dt, isin, len, scripname) values (1, 'C1', current_date + 10, 'INE000A01011', 50, 'ABC LTD'), (2, 'C2', current_date + 10, 'INE000B01011', 50, 'DEF LTD'), (1, 'C3', current_date - 200, 'INE000C01011', 50, 'OLD LTD');\n" +
            "insert into id (firmcode, id, ex_dt, stklot) values (1, 'I1', current_date + 10, null);\n" +
            "insert into ldl6 (firmcode, family, effect, stat) values (1, 'F1', 'Y', 'A'), (1, 'F2', 'y', 'A'), (1, 'F3', 'N', 'A'), (2, 'F4', 'Y', 'A');\n" +
            "insert into optemail values (1, 'ho@firm');\n" +
            "insert into exchangebooktype values (1, 'NSE', '01', 'NSE cash'), (1, 'BSE', '01', 'BSE cash'), (2, 'MCX', '01', 'MCX');\n" +
            "insert into tb_bankmaster values (1, 2024, 12, 12345, 'A1', 1000, 'Y', 'N', 1, 'Y', 2), (1, 2024, 11, 6789, 'A2', 0, 'N', 'N', 0, 'Y', 1), (1, 2023, 13, 1, 'A3', 0, 'N', 'N', 1, 'Y', 3);\n" +
            "insert into tb_chqbook values (1, 2024, 'CB', 'HDFC', 'R1', 100, 200, 150, 'T', 'Y'), (1, 2024, 'CB', 'ICICI', 'R2', 1, 50, 0, 'T', 'y'), (1, 2024, 'CB', 'SBI', 'R3', 1, 50, -1, 'T', 'Y');\n" +
            "insert into tb_iforder values (1, 2024, 'Y', 'T1', 'I', '', '', '', '', 0, '******', '******', current_date + 30), (1, 2024, 'y', 'T2', 'I', '', '', '', '', 1, '******', '******', current_date + 30),\n" +
            " (1, 2024, 'Y', 'T3', 'I', '', '', '', '', 0, '******', '******', date '2010-01-01'), (2, 2024, 'Y', 'T4', 'I', '', '', '', '', 0, 'X', 'X', current_date + 30);\n" +
            "insert into angademand values (1, 'D1');\n" +
            "insert into pro_cli_m (firmcode, finyear, grp_cd, pro_cli, sh_name, email_id, cl_type, firm_block, firm_lock, frozen_dt) values (1, 2024, 'DP', 'CU1', 'Custodian one', 'c@x', '', 'N', 'T', current_date + 9),\n" +
            " (1, 2024, 'DP', 'CU2', 'Custodian two', null, '', 'N', 'T', current_date + 9), (1, 2024, 'CG', 'AG1', 'Group one', null, '', 'N', 'T', current_date + 9), (1, 2024, 'DM', 'D1', 'Dealer one', null, 'DM', 'N', 'T', current_date + 9),\n" +
            " (1, 2023, 'DM', 'D0', 'Dealer old', null, 'DM', 'N', 'T', current_date + 9), (1, 2024, 'ID', 'A0000001', 'Series A', null, '', 'N', 'T', current_date + 9), (1, 2024, 'ID', 'B0000002', 'Series B', null, '', 'N', 'T', current_date + 9),\n" +
            " (1, 2024, 'FM', 'SF1', 'Subfamily one', null, 'FM', 'N', 'T', current_date + 9), (1, 2024, 'CS', 'AN1', 'Analyst one', null, 'AN', 'N', 'T', current_date + 9), (1, 2024, 'CS', 'AN2', 'Analyst gone', null, 'AN', 'N', 'T', current_date - 9),\n" +
            " (1, 2024, 'TL', 'TL1', 'Leader one', null, 'TL', 'N', 'T', current_date + 9);\n" +
            "insert into firmdb values (1, 2024, '02', 'N', 'f2', 'n2'), (1, 2024, '10', 'Y', 'f10', 'n10'), (1, 2024, '01', 'Y', 'f1', 'n1');\n" +
            "insert into client1 (firmcode, finyear, cl_code, long_name, cl_type, branch_cd, frozen_dt, t3_dt, applycb, firm_block, firm_lock, poaslipbno, poaslipbvalid, medinet_cash_acid, medinet_cash_seg) values\n" +
            " (1, 2024, 'C001', 'Client one', 'MF', 'B1', current_date + 9, date '2010-01-01', 'T', 'N', 'T', 101, 'T', 'AC1', 'CM'), (1, 2024, 'C002', 'Client two', 'MF', 'B1', current_date + 9, date '2010-01-01', 'T', 'N', 'T', 102, 'F', null, null),\n" +
            " (1, 2024, 'C003', 'AP one', 'AP', 'B1', current_date + 9, date '2010-01-01', 'T', 'N', 'T', null, null, null, null), (1, 2024, 'C004', 'BR one', 'BR', 'B1', current_date + 9, date '2010-01-01', 'T', 'N', 'T', null, null, null, null),\n" +
            " (1, 2024, 'C005', 'TL one', 'TL', 'B1', date '2010-01-01', date '2010-01-01', 'T', 'N', 'T', null, null, null, null), (1, 2024, 'C009', 'DM one', 'DM', 'B1', current_date + 9, date '2010-01-01', 'T', 'N', 'T', null, null, 'AC9', 'FO');\n" +
            "insert into client2 (firmcode, finyear, cl_code, long_name, cl_type, branch_cd, frozen_dt, firm_block, firm_lock) values (1, 2024, 'C001', 'Client one', 'MF', 'B9', current_date + 9, 'N', 'T'),\n" +
            " (1, 2024, 'C006', 'DM two', 'DM', 'B1', current_date + 9, 'N', 'T'), (1, 2024, 'C007', 'FM two', 'FM', 'B1', current_date + 9, 'N', 'T'), (1, 2024, 'C008', 'CS two', 'CS', 'B1', current_date + 9, 'N', 'T');\n" +
            "insert into dpmstg (dpmstgid, firmcode, clientname, tradeaddpincode) values (1, 1, 'DP one', ' 400001 '), (2, 1, 'DP two', 'ab1'), (3, 2, 'DP other', 'x');\n" +
            "insert into firmmaster values (1, 'P1', 'Product one', 'P1', 1, 2, 3), (1, 'P2', 'Product two', 'P2', 1, 2, 3), (2, 'P9', 'Other', 'P9', 0, 0, 0);\n" +
            "insert into exg (firmcode, branch_cd, hocode, full_name, group_cd, zflag, flag) values (1, 'Z1', 'R1', 'Zone one', '28', 'T', 'R'), (1, 'Z2', 'R2', 'Zone two', '2', 'T', 'R'),\n" +
            " (1, 'Z3', 'R1', 'Zone three', '84', 'F', 'O'), (1, 'Z4', 'R3', 'Zone four', '5', 'T', 'R');\n" +
            "insert into exchange_cm values (1, '****', '2024', '5', 'A', '0000001', 'A', 1, 100), (1, '****', '2024', '5', 'B', '0000002', 'B', 101, 200);\n" +
            "insert into courier_m (firmcode, finyear, cour_code, cour_name) values (1, 2024, 'K1', 'Courier one'), (1, 2024, 'K2', 'Courier two'), (1, 2023, 'K3', 'Courier old');\n";

        /// <summary>
        /// Takes the mode as tnAngle and two filters, tcMain and tcSub, that default to empty. Not
        /// every lookup takes all of them: Exchangebooktype gets neither mode nor filters, and
        /// Familymaster gets only the mode, after the 1. Analystmaster and Couriermaster get only
        /// tcMain, in their fifth place, so a tcSub given for those jobs is dropped.
        /// </summary>
        static DataTable Run(string tcJob, int tnAngle, Velmera.branomex loVelmera, string tcMain = "", string tcSub = "")
        {
            switch (tcJob)
            {
                case "Instrument": return Cytarel.getInstrument(tnAngle, 1, "", tcMain, tcSub, "", loVelmera);
                case "dpreason": return Cytarel.getdpreason(tnAngle, 1, "", tcMain, tcSub, "", loVelmera);
                case "Isinmaster": return Cytarel.getIsinmaster(tnAngle, 1, "", tcMain, tcSub, "", 1, loVelmera);
                case "Billprefix": return Cytarel.getBillprefix(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Familymaster": return Cytarel.getFamilymaster(1, tnAngle, "", loVelmera);
                case "Exchangebooktype": return Cytarel.getExchangebooktype(1, "", loVelmera);
                case "Bankmaster": return Cytarel.getBankmaster(tnAngle, 1, "", tcMain, tcSub, 0, loVelmera);
                case "Chqbook": return Cytarel.getChqbook(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Introducermaster": return Cytarel.getIntroducermaster(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Custodianmaster": return Cytarel.getCustodianmaster(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Ctclipgroup": return Cytarel.getCtclipgroup(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Accountgroupmaster": return Cytarel.getAccountgroupmaster(tnAngle, 1, "", tcMain, tcSub, "", loVelmera);
                case "Nbfcpoaslipbook": return Cytarel.getNbfcpoaslipbook(tnAngle, 1, "", tcMain, tcSub, "", loVelmera);
                case "dpmaster": return Cytarel.getdpmaster(tnAngle, 1, "", tcMain, tcSub, "", loVelmera);
                case "Pledgeemaster": return Cytarel.getPledgeemaster(tnAngle, 1, "", tcMain, tcSub, "", loVelmera);
                case "Productmaster": return Cytarel.getProductmaster(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Dealermaster": return Cytarel.getDealermaster(tnAngle, 1, "", tcMain, tcSub, 0, loVelmera);
                case "Relationshipmaster": return Cytarel.getRelationshipmaster(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Zonalmaster": return Cytarel.getZonalmaster(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Regionmaster": return Cytarel.getRegionmaster(tnAngle, 1, "", tcMain, tcSub, loVelmera);
                case "Seriesmaster": return Cytarel.getSeriesmaster(tnAngle, 1, "", tcMain, tcSub, "", loVelmera);
                case "Subfamily": return Cytarel.getSubfamily(tnAngle, 1, "", tcMain, tcSub, 0, loVelmera);
                case "Analystmaster": return Cytarel.getAnalystmaster(tnAngle, 1, "", "", tcMain, loVelmera);
                case "Couriermaster": return Cytarel.getCouriermaster(tnAngle, 1, "", "", tcMain, loVelmera);
                case "Teamleadermaster": return Cytarel.getTeamleadermaster(tnAngle, 1, "", tcMain, tcSub, loVelmera);
            }
            // A job name with no case throws with that name, so a misspelt InlineData or Jobs
            // entry fails plainly instead of reaching a lookup.
            throw new ArgumentException(tcJob);
        }

        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, so null and empty values look the
        /// same: two rows with no stat give ",", and three give ",,". Ordinal ordering compares
        /// char by char and puts digits before uppercase letters, so dpmaster's pincodes come out
        /// "400001,AB1" and the region names "Zone one,Zone three,Zone two".
        /// </summary>
        static string Values(DataTable toTable, string tcColumn)
        {
            return string.Join(",", toTable.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[tcColumn])).OrderBy(s => s, StringComparer.Ordinal));
        }

        // Each job (and each mode it handles) on the rows above: the values of one column and the count message.
        [Theory]
        [InlineData("Instrument", 1, "id_sqno", "S1,S2")]
        [InlineData("dpreason", 1, "code", "R1,R2")]
        [InlineData("Isinmaster", 1, "lotsize", "1,50")]
        [InlineData("Billprefix", 1, "gn_no", "B1")]
        [InlineData("Billprefix", 2, "gn_no", "B2")]
        [InlineData("Billprefix", 3, "gn_no", "B2")]
        [InlineData("Familymaster", 1, "family", "F1,F2,F4")]
        [InlineData("Familymaster", 2, "family", "F1,F2")]
        [InlineData("Familymaster", 3, "family", "F1,F2")]
        [InlineData("Familymaster", 4, "stat", ",")]
        [InlineData("Familymaster", 5, "stat", "A,A")]
        [InlineData("Exchangebooktype", 0, "exchange_cd", "BSE,NSE")]
        [InlineData("Introducermaster", 1, "testp", "T1,T2")]
        [InlineData("Introducermaster", 2, "testp", "T1")]
        [InlineData("Introducermaster", 4, "testp", "T1,T2,T4")]
        [InlineData("Custodianmaster", 1, "pro_cli", "CU1")]
        [InlineData("Ctclipgroup", 1, "dbid", "01,02")]
        [InlineData("Accountgroupmaster", 1, "pro_cli", "AG1")]
        [InlineData("Nbfcpoaslipbook", 1, "branch_cd", "B1,B9")]
        [InlineData("dpmaster", 1, "tradeaddpincode", "400001,AB1")]
        [InlineData("Pledgeemaster", 1, "cl_code", "C001,C009")]
        [InlineData("Productmaster", 1, "prodcode", "P1,P2")]
        [InlineData("Dealermaster", 1, "pro_cli", "D1")]
        [InlineData("Dealermaster", 2, "pro_cli", "C006")]
        [InlineData("Dealermaster", 3, "filler1", "1C009")]
        [InlineData("Dealermaster", 4, "pro_cli", "C009")]
        [InlineData("Relationshipmaster", 1, "cl_code", "C003")]
        [InlineData("Zonalmaster", 1, "branch_cd", "Z1,Z2")]
        [InlineData("Zonalmaster", 2, "branch_cd", "Z1,Z2,Z4")]
        [InlineData("Regionmaster", 1, "full_name", "Zone one,Zone two")]
        [InlineData("Regionmaster", 2, "full_name", "Zone one,Zone three,Zone two")]
        [InlineData("Regionmaster", 3, "bookno", ",,")]
        [InlineData("Subfamily", 1, "pro_cli", "SF1")]
        [InlineData("Subfamily", 2, "pro_cli", "C007")]
        [InlineData("Subfamily", 3, "pro_cli", "C004")]
        [InlineData("Analystmaster", 1, "sh_name", "Analyst one")]
        [InlineData("Analystmaster", 2, "sh_name", "CS two")]
        [InlineData("Couriermaster", 1, "cour_code", "K1,K2")]
        [InlineData("Couriermaster", 2, "filler1", "1K1,1K2")]
        [InlineData("Teamleadermaster", 1, "pro_cli", "TL1")]
        [InlineData("Teamleadermaster", 2, "pro_cli", "C005")]
        [InlineData("Teamleadermaster", 3, "pro_cli", "C005")]
        [InlineData("Teamleadermaster", 4, "pro_cli", "C005")]
        public void Lookup_ReturnsTheFirmsRows(string tcJob, int tnAngle, string tcColumn, string tcExpected)
        {
            // Rows deletes from every table it inserts into before inserting, so each case starts
            // from the same rows whatever an earlier case left.
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Db.Login();
            // Billprefix mode 1 expects B1, and modes 2 and 3 expect B2; the 2023 gnhead row, also
            // B1, must not add a second B1. Introducermaster mode 1 expects T1 and T2 but not T3,
            // whose date is in 2010. Mode 2 drops T2, which has 'y' and 1 where T1 has 'Y' and 0,
            // and mode 4 adds firm 2's T4.
            DataTable loTable = Run(tcJob, tnAngle, loVelmera);
            // If the lookup returns null, this assertion fails with the session's gcErrormessage
            // as its message, so the failure shows whatever text the lookup left there.
            Assert.True(loTable != null, loVelmera.gcErrormessage);
            // Familymaster mode 1 expects F1, F2 and F4 from ldl6: F2, with lower-case 'y', is in
            // like F1, F3 with 'N' is out, and firm 2's F4 is kept. Modes 2 and 3 drop F4.
            // Dealermaster mode 1 takes D1 but not the 2023 D0. Its mode 3 expects filler1
            // "1C009", the digit 1 ahead of C009, which is client1's DM client.
            Assert.Equal(tcExpected, Values(loTable, tcColumn));
            // Every other job must leave a count of the rows it gave, for example "No of Records
            // fetched = 2" for Instrument's S1 and S2; the Isinmaster case is not held to that
            // text.
            if (tcJob != "Isinmaster")
                Assert.Equal("No of Records fetched = " + loTable.Rows.Count, loVelmera.gcErrormessage);
        }

        // The lookups that read Microsoft.VisualBasic's Conversion.Val in their error handler (stubs/Microsoft.VisualBasic).
        [Theory]
        [InlineData("Bankmaster", 1, "banker", "11,12")]
        [InlineData("Bankmaster", 2, "banker", "12")]
        [InlineData("Chqbook", 1, "bankcode", "HDFC,ICICI")]
        [InlineData("Seriesmaster", 1, "id_type", "B")]
        public void Lookup_ReturnsTheFirmsRows_VisualBasic(string tcJob, int tnAngle, string tcColumn, string tcExpected)
        {
            // Runs the same body, so these cases get the same reset, login and checks, count
            // message included. Bankmaster mode 1 expects banker 11 and 12 but not 13, whose row
            // is of 2023, and mode 2 expects only 12. Chqbook keeps the first two tb_chqbook rows
            // but not the third, whose eighth value is -1.
            Lookup_ReturnsTheFirmsRows(tcJob, tnAngle, tcColumn, tcExpected);
        }

        /// <summary>
        /// Each of these 22 names becomes a one-value row for the MemberData theory below;
        /// Bankmaster, Chqbook and Seriesmaster, which Run also handles, are not listed.
        /// </summary>
        public static IEnumerable<object[]> Jobs = new[] { "Instrument", "dpreason", "Isinmaster", "Billprefix", "Familymaster", "Exchangebooktype",
            "Introducermaster", "Custodianmaster", "Ctclipgroup", "Accountgroupmaster", "Nbfcpoaslipbook", "dpmaster", "Pledgeemaster", "Productmaster",
            "Dealermaster", "Relationshipmaster", "Zonalmaster", "Regionmaster", "Subfamily", "Analystmaster", "Couriermaster", "Teamleadermaster" }.Select(s => new object[] { s });

        [Theory]
        [MemberData(nameof(Jobs))]
        public void ClosedConnection_ReturnsNullWithError99(string tcJob)
        {
            // The connection is closed before the lookup runs, and each job, in mode 1, must then
            // return null and set exactly the ERROR:99 text.
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcConn.Close();
            Assert.Null(Run(tcJob, 1, loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        // Nothing found: some lookups say so and give null (and close the connection), the others give an empty table.
        [Theory]
        [InlineData("Instrument", "No data found in the table idmicaci", true)]
        [InlineData("dpreason", "No data found in the table dpreason", true)]
        [InlineData("Zonalmaster", "NO  Records found", true)]
        [InlineData("Regionmaster", "NO  Records found", true)]
        [InlineData("Ctclipgroup", "No of Records fetched = 0", false)]
        public void NothingFound_MessageAndResult(string tcJob, string tcMessage, bool tlNull)
        {
            // The " and 1 = 0" filter, given as tcMain, is false for every row, and dpreason is
            // also emptied after Rows fills it. Each message must match exactly, including the
            // double space in "NO  Records found".
            Db.Exec(Rows + "delete from dpreason;\n");
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = Run(tcJob, 1, loVelmera, " and 1 = 0");
            Assert.Equal(tcMessage, loVelmera.gcErrormessage);
            Assert.Equal(tlNull, loTable == null);
            Assert.Equal(tlNull ? ConnectionState.Closed : ConnectionState.Open, loVelmera.gcConn.State);
        }

        // The caller's filters are added to the SQL as they are; a mistake in them (or a mode the lookup has no
        // SQL for) gives null, an "Error" message and a closed connection.
        [Fact]
        public void Filters_AreAppliedAndAWrongOneIsReported()
        {
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Db.Login();
            // The underly filter matches only S1 and the gn_no filter on 'B1' keeps it, so both
            // filters reach the SQL in the same call.
            Assert.Equal("S1", Values(Run("Instrument", 1, loVelmera, " and id_m.underly = 'NIFTY'", " and id_m.gn_no = 'B1'"), "id_sqno"));
            // Zonalmaster mode 3 is given a whole "where ..." clause rather than an " and ..."
            // one; with it, the expected zones are the same Z1, Z2 and Z4 that mode 2 gives a firm
            // login.
            Assert.Equal("Z1,Z2,Z4", Values(Run("Zonalmaster", 3, loVelmera, "where exg.firmcode = 1"), "branch_cd"));
            // Only C009 has medinet_cash_seg 'FO' (C001's is 'CM'), so the filter narrows mode 4
            // to that one row.
            Assert.Equal("C009", Values(Run("Dealermaster", 4, loVelmera, " and client1.medinet_cash_seg = 'FO'"), "pro_cli"));

            // Each entry is job/mode/filter. For both entries the split yields three parts;
            // "Billprefix/4/" ends in an empty part, so laCall[2] exists and the call gets an
            // empty filter.
            foreach (string lcCall in new[] { "Instrument/1/ and id_m.nosuch = 1", "Billprefix/4/" })
            {
                string[] laCall = lcCall.Split('/');
                Assert.Null(Run(laCall[0], int.Parse(laCall[1]), loVelmera, laCall[2]));
                Assert.StartsWith("Error", loVelmera.gcErrormessage);
                Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
                // The failed call leaves gcConn closed, so the next entry starts from a fresh
                // login.
                loVelmera = Db.Login();
            }
        }

        // getderivunderlyingposlimit's SQL closes its first inline view before its GROUP BY and names views it never
        // aliases, so Oracle and the stand-in both refuse it: the job gives null, its "Error" message, a closed connection.
        [Fact]
        public void Derivunderlyingposlimit_ReportsItsSqlError()
        {
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Db.Login();
            // The exchange code is passed already in quotes, and the date is ten days ahead of
            // today.
            Assert.Null(Cytarel.getderivunderlyingposlimit(loVelmera, "'NSE'", DateTime.Today.AddDays(10)));
            // This job's message starts "Error ORA-", unlike the "Error : ORA-" form the detail
            // reports in LiteralSqlTests give.
            Assert.StartsWith("Error ORA-", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // A branch login ("B" branch, not "BK") sees its own zone and region, or the zones of its sub-branch list.
        [Fact]
        public void BranchLogin_FiltersZonesAndRegions()
        {
            Db.Exec(Rows);
            Velmera.branomex loVelmera = Db.Login("B01");
            loVelmera.gcZonalcode = "Z2";
            loVelmera.gcRegioncode = "R1";
            // With the branch session's zone set to Z2, mode 2 now expects only Z2, where a firm
            // login gets Z1, Z2 and Z4.
            Assert.Equal("Z2", Values(Run("Zonalmaster", 2, loVelmera), "branch_cd"));
            // With region R1, mode 2 expects the two exg rows whose hocode is R1, Z1 and Z3, and
            // Z3 is included even though its zflag is 'F'.
            Assert.Equal("Zone one,Zone three", Values(Run("Regionmaster", 2, loVelmera), "full_name"));

            // With gnSubho set to 1, mode 2 is expected to follow gaZonalfilter instead of
            // gcZonalcode: Z1 and Z4 come back, and the empty last entry adds nothing.
            loVelmera.gnSubho = 1;
            loVelmera.gaZonalfilter = new[] { "Z1", "Z4", "" };
            Assert.Equal("Z1,Z4", Values(Run("Zonalmaster", 2, loVelmera), "branch_cd"));

            // the family, dealer and sub-family masters of a branch login: its own branch's rows, or its sub-branches'
            Db.Exec("update ldl6 set letter = '01' where family in ('F1', 'F4'); update ldl6 set letter = '02' where family = 'F2'; update pro_cli_m set letter = '01' where pro_cli in ('D1', 'SF1');");
            loVelmera.gaSubbranchho = new[] { "01", "02", "" };
            // With the sub-branch list '01' and '02', Familymaster mode 2 expects F1 and F2; F4
            // also has '01' but belongs to firm 2.
            Assert.Equal("F1,F2", Values(Run("Familymaster", 2, loVelmera), "family"));
            // These calls use new logins, not loVelmera with its gnSubho and lists. A B01 login
            // alone expects only F1 and D1, the '01' rows of firm 1. A B02 login finds no
            // sub-family, so Values gives an empty string.
            Assert.Equal("F1", Values(Run("Familymaster", 2, Db.Login("B01")), "family"));
            Assert.Equal("D1", Values(Run("Dealermaster", 1, Db.Login("B01")), "pro_cli"));
            Assert.Equal("", Values(Run("Subfamily", 1, Db.Login("B02")), "pro_cli"));
        }
    }
}
