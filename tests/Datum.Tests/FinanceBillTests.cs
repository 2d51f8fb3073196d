/*
 * Tests the statement and bill listing jobs of financialstatement.financestmt and
 * Billdetails.clientbill against data written by the constant SQL scripts. Clients_Sql builds the
 * client master with an old-year client and an other-firm client that must not be listed.
 * BranchLogin_Sql turns the user into a branch login filtered to family F1, and Statement_Sql adds
 * statement settings, segments and family memberships. Each test runs its script, logs in through
 * Db, calls a job and checks the rows and the message the job leaves in gcErrormessage. Several
 * jobs close the session's connection, so those tests log in again before each further call.
 */
using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // financialstatement.financestmt and Billdetails.clientbill jobs.
    public class FinanceBillTests
    {
        // Clients of the login's client master (finyear is the year and "00"), one of an old year and one of another firm.
        private const string Clients_Sql =
            "delete from dt_i_usermaster;\ndelete from familymaster;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, familycode, subfamilycode, branchid, dealercode, teamleadercode) values " +
            "('0001', 202400, 'C1', 'Asha Rao', 'F1', 'SF1', '01', 'D1', 'T1'), ('0001', 202400, 'C2', 'Bala Iyer', 'F2', 'SF2', '02', 'D2', 'T2'), " +
            "('0001', 202300, 'C3', 'Old Year', 'F1', 'SF1', '01', 'D1', 'T1'), ('0002', 202400, 'C4', 'Other Firm', 'F1', 'SF1', '01', 'D1', 'T1');\n" +
            "insert into familymaster (firmnumber, familycode, familyname) values ('0001', 'F1', 'Rao Family'), ('0002', 'F2', 'Other firm family');\n";

        // A user who logs in from branch C01 (a sub-branch login, family filter).
        private const string BranchLogin_Sql =
            "delete from dt_branchlogin;\ndelete from dt_loginfilter;\ndelete from dt_branchmaster;\n" +
            "insert into dt_branchlogin (firmnumber, userkey, branchcode, subhologin, familyfilter, subfamilyfilter, dealerfilter, teamleaderfilter, introducerfilter, relationshipfilter, curdealerfilter, crossdealerfilter) values ('0001', 'datum', '01', 1, 1, 0, 0, 0, 0, 0, 0, 0);\n" +
            "insert into dt_loginfilter (firmnumber, userkey, filtercode) values ('0001', 'datum', 'F1');\n" +
            "insert into dt_branchmaster (firmnumber, branchcode, hobranchcode, region) values ('0001', '01', '00', 'NORTH');\n";

        // Statement settings of C1 and C2 (advisor 00 = the head office), their segments and C1's family membership.
        private const string Statement_Sql =
            Clients_Sql + "delete from ldclientmaster;\ndelete from clientsegment;\ndelete from ldfamilyclient;\ndelete from digitalstatement;\n" +
            "insert into ldclientmaster (firmnumber, financialyear, clientcode, advisecode, branchho, curbranchcode, curch, cursmncode, cfamsmncode, printflag, digitalflag) values " +
            "('0001', 2024, 'C1', '00', '01', 'B1', 'CH1', 'S1', 'FS1', 'Y', 'Y'), ('0001', 2024, 'C2', '00', '02', 'B2', 'CH2', 'S2', 'FS2', 'Y', 'Y');\n" +
            "insert into clientsegment (firmnumber, clientcode, segment, branchcode, subheadcode, activationdate, deactivationdate) values " +
            "('0001', 'C1', 'NSE', '00', '01', date '2024-05-10', null), ('0001', 'C2', 'BSE', '00', '02', date '2023-01-15', null), " +
            "('0001', 'C2', 'FO', '00', '02', date '2023-02-01', date '2024-06-20'), ('0001', 'C1', 'MCX', '00', '01', date '2024-09-01', null), " +
            "('0002', 'C4', 'NSE', '00', '01', date '2024-05-10', null);\n" +
            "insert into ldfamilyclient (firmnumber, clientcode, familycode, branchcode, familydate) values ('0001', 'C1', 'F1', '00', date '2024-05-01'), ('0001', 'C2', 'F2', '00', date '2024-11-01');\n";

        [Fact]
        public void GetExchangemaster_ReturnsTheFirmsRatesAndChecksTheConnection()
        {
            // Firm 0002's USD rate is there to prove the job reads only the login's firm: two rows
            // come back, not three.
            Db.Exec("delete from exchangemaster;\n" +
                "insert into exchangemaster (firm_nm, exmcode, exrate, update_dat, update_usr) values " +
                "('0001', 'USD', 83.25, date '2024-06-01', 'datum'), ('0001', 'EUR', 90.10, date '2024-06-01', 'datum'), ('0002', 'USD', 82, date '2024-06-01', 'x');\n");
            Velmera.branomex loVelmera = Db.Login();

            DataTable loTable = new Billdetails.clientbill().getExchangemaster(1, "", loVelmera);

            Assert.Equal("No Errors. The SQL Table `Exchangemaster` Returned Rows : 2", loVelmera.gcErrormessage);
            Assert.Equal(83.25m, Convert.ToDecimal(loTable.Select("exmcode = 'USD'")[0]["exrate"]));

            // With the connection closed by hand, the job refuses before querying and returns
            // null.
            loVelmera.gcConn.Close();
            Assert.Null(new Billdetails.clientbill().getExchangemaster(1, "", loVelmera));
            Assert.Equal("Error. No Connection Estabslished.", loVelmera.gcErrormessage);
        }

        [Fact]
        public void GetClientsubInformation_ListsTheYearsClientsWithTheirFamilyName()
        {
            Db.Exec(Clients_Sql);
            Velmera.branomex loVelmera = Db.Login();

            // Only C1 and C2 qualify: C3 has the older finyear 202300 and C4 belongs to firm 0002.
            DataTable loTable = new financialstatement.financestmt().getClientsubInformation(6, 1, "", "", "", loVelmera);

            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            DataRow loRow = loTable.Select("clientcode = 'C1'")[0];
            Assert.Equal(new object[] { "Asha Rao", "Rao Family", "01", "T1" }, new[] { loRow["clientname"], loRow["familyname"], loRow["branchid"], loRow["teamleadercode"] });
            // C2's family F2 exists only under firm 0002, so its family name is null rather than
            // the other firm's name.
            Assert.Equal(DBNull.Value, loTable.Select("clientcode = 'C2'")[0]["familyname"]);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            // The fourth argument is an extra SQL condition on the client alias a.
            Assert.Single(new financialstatement.financestmt().getClientsubInformation(6, 1, "", " and a.clientkeyname = 'C2'", "", loVelmera).Rows);
            Db.Exec(BranchLogin_Sql);
            // Db.Login("C01", true) is the branch login written by BranchLogin_Sql. Its family
            // filter code F1 matches C1's family only.
            Assert.Equal("C1", Assert.Single(new financialstatement.financestmt().getClientsubInformation(6, 1, "", "", "", Db.Login("C01", true)).Select())["clientcode"]);

            // the job closes the session's connection: a second call without a new login is refused
            Assert.Null(new financialstatement.financestmt().getClientsubInformation(6, 1, "", "", "", loVelmera));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void GetClientsegactivate_ActivationsAndDeactivationsInThePeriodWithPriorActiveClients()
        {
            Db.Exec(Statement_Sql);
            Velmera.branomex loVelmera = Db.Login();
            // The period is one quarter. C1's NSE activation falls inside it and its MCX
            // activation after it, while C2's FO deactivation falls inside it.
            DateTime ldStart = new DateTime(2024, 4, 1), ldEnd = new DateTime(2024, 6, 30);

            // Angle 2 lists activations in the period (priorflag 0) together with segments already
            // active before it (priorflag 1). The MCX row starts too late, and C4 belongs to
            // another firm.
            DataTable loTable = new financialstatement.financestmt().getClientsegactivate(2, 1, "", "", "", "", loVelmera, ldStart, ldEnd);

            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal("C1 NSE 0|C2 BSE 1", Rows(loTable));

            loVelmera = Db.Login();
            // Angle 3 lists deactivations in the period: FO closed inside it, and BSE again
            // appears as the segment active from before.
            loTable = new financialstatement.financestmt().getClientsegactivate(3, 1, "", "", "", "", loVelmera, ldStart, ldEnd);
            Assert.Equal("C2 BSE 1|C2 FO 0", Rows(loTable));
            Assert.Equal(new DateTime(2024, 6, 20), Convert.ToDateTime(loTable.Select("segment = 'FO'")[0]["deactivationdate"]));

            loVelmera = Db.Login();
            // The condition on C2 drops C1's activation.
            Assert.Equal("C2 BSE 1", Rows(new financialstatement.financestmt().getClientsegactivate(2, 1, "", " and a.clientkeyname = 'C2'", "", "", loVelmera, ldStart, ldEnd)));

            // a sub-branch login (branch 01, family F1) sees its branch's segments and its family's clients
            Db.Exec(BranchLogin_Sql);
            Assert.Equal("C1 NSE 0", Rows(new financialstatement.financestmt().getClientsegactivate(2, 1, "", "", "", "", Db.Login("C01", true), ldStart, ldEnd)));
        }

        [Fact]
        public void GetClientlisttable_AccountHoldersByAngle()
        {
            // C3's account has status C and an older client row. The login script is appended so
            // that C01 can sign in.
            Db.Exec(Clients_Sql + "delete from arremast;\n" +
                "insert into arremast (firmnumber, financialyear, cclientcode, choldername, cagentcode, cagentname, cbranchcode, cfamilyincl, cstatus, copendate) values " +
                "('0001', 2024, 'C1', 'Asha R', 'AG1', 'Agent One', '00', 1, 'A', date '2024-04-02'), ('0001', 2024, 'C2', 'Bala I', 'AG2', 'Agent Two', '02', 0, 'A', date '2024-04-03'), " +
                "('0001', 2024, 'C3', 'Closed', 'AG1', 'Agent One', '00', 1, 'C', date '2024-04-04');\n" + BranchLogin_Sql);
            financialstatement.financestmt loStmt = new financialstatement.financestmt();

            // a branch login (C01): no branch filter
            Velmera.branomex loVelmera = Db.Login("C01", true);
            // Angle 18 returns two account holders, C1 first. The agent and family come from the
            // joined tables, and the name comes from the client master rather than the shorter
            // holder name on arremast.
            DataTable loTable = loStmt.getClientlisttable(18, 1, "", "", "", "", "", loVelmera);
            Assert.Equal("Retreived - 2", loVelmera.gcErrormessage);
            Assert.Equal(new object[] { "C1", "AG1", "F1", "Asha Rao" }, new[] { loTable.Rows[0]["clientcode"], loTable.Rows[0]["cagentcode"], loTable.Rows[0]["familycode"], loTable.Rows[0]["clientname"] });
            // Several angles run on one session here, which shows this job leaves the connection
            // open. The test closes it itself afterwards.
            Assert.Equal("C1", loStmt.getClientlisttable(88, 1, "", "", "", "", "", loVelmera).Rows[0]["clientcode"]);
            // Angle 50 keeps only C2.
            Assert.Equal("C2", ((DataRow)Assert.Single(loStmt.getClientlisttable(50, 1, "", "", "", "", "", loVelmera).Rows))["clientcode"]);
            loVelmera.gcConn.Close();

            // the head office (branch id 00) filters angle 86 by the agent's branch 00
            loVelmera = Db.Login();
            // C1's agent branch is 00 and C2's is 02, so only C1 passes the head office filter.
            Assert.Equal("C1", ((DataRow)Assert.Single(loStmt.getClientlisttable(86, 1, "", "", "", "", "", loVelmera).Rows))["clientcode"]);
            Assert.Equal(2, loStmt.getClientlisttable(33, 1, "", "", "", "", "", loVelmera).Rows.Count);
            // The condition on family F2 leaves C2 and its agent.
            Assert.Equal("Agent Two", ((DataRow)Assert.Single(loStmt.getClientlisttable(33, 1, "", "", " and a.familycode = 'F2'", "", "", loVelmera).Rows))["cagentname"]);

            loVelmera.gcConn.Close();
            // This job answers a closed connection with its own message, which differs from the
            // other jobs'.
            Assert.Null(loStmt.getClientlisttable(18, 1, "", "", "", "", "", loVelmera));
            Assert.Equal("Connection isn't opened yet, please restart the application.", loVelmera.gcErrormessage);
        }

        [Fact]
        public void GetClientprintinformation_ClientsFamiliesAndFamilyHeads()
        {
            Db.Exec(Statement_Sql);
            financialstatement.financestmt loStmt = new financialstatement.financestmt();
            DateTime ldStart = new DateTime(2024, 1, 1), ldEnd = new DateTime(2024, 12, 12);

            // 1: clients with a segment closed in the period or open from before it (C2); a client filter drops that condition
            DataTable loTable = loStmt.getClientprintinformation(Db.Login(), "", 1, ldStart, ldEnd, 0, 1, "");
            // Only C2 qualifies for type 1: its FO segment closed inside the period and BSE was
            // open from before, while both of C1's segments opened inside it.
            Assert.Equal(new object[] { "C2", "Bala Iyer", "B2", "02" }, new[] { loTable.Rows[0]["clientcode"], loTable.Rows[0]["clientname"], loTable.Rows[0]["curbranchcode"], loTable.Rows[0]["inbranch"] });
            Assert.Single(loTable.Rows);
            Velmera.branomex loVelmera = Db.Login();
            Assert.Equal("C1", loStmt.getClientprintinformation(loVelmera, "C1", 1, ldStart, ldEnd, 1, 1, "").Rows[0]["clientcode"]);
            // The count message reports the single row returned for the named client.
            Assert.Equal("No of Records : 1", loVelmera.gcErrormessage);

            // 2: clients opened in the period or before it, and the members of a family statement
            loTable = loStmt.getClientprintinformation(Db.Login(), "", 1, ldStart, ldEnd, 0, 2, "");
            // Record type 1 rows are the clients and type 2 rows the family statement members.
            // Both C1 and C2 joined their families inside the period, so each appears twice.
            Assert.Equal("1 C1|1 C2|2 C1|2 C2", string.Join("|", Array.ConvertAll(loTable.Select("", "recordtype, clientcode"), r => r["recordtype"] + " " + r["clientcode"])));

            // 3: as 1, for clients of a family, with the family's member count
            loTable = loStmt.getClientprintinformation(Db.Login(), "", 1, ldStart, ldEnd, 0, 3, "");
            // C2 is the only member of its family, so the count is 1.
            Assert.Equal(new object[] { "C2", 1m }, new[] { loTable.Rows[0]["clientcode"], Convert.ToDecimal(loTable.Rows[0]["familymembers"]) });

            loVelmera.gcConn.Close();
            // The previous job already closed this session and the Close call keeps it closed, so
            // the job stops with error 99.
            Assert.Null(loStmt.getClientprintinformation(loVelmera, "", 1, ldStart, ldEnd, 0, 1, ""));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Financedigitalclifilter_StatementFilesOfTheHeadOfficesClients()
        {
            Db.Exec(Statement_Sql);
            financialstatement.financestmt loStmt = new financialstatement.financestmt();
            DateTime ldStart = new DateTime(2024, 4, 1), ldEnd = new DateTime(2024, 6, 30);
            // The trailing slash is needed because the job appends file names straight to this
            // folder, as the expected file names show.
            string lcPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "datum_digital") + "/";
            System.IO.Directory.CreateDirectory(lcPath);
            // The statement file name is Statement_, then the period end as yyyyMMdd, then the
            // client code. Only C2's file exists.
            System.IO.File.WriteAllText(lcPath + "Statement_20240630C2.pdf", "x");

            // 1: C2 (segment closed in the period, another open from before), its file is there
            Velmera.branomex loVelmera = Db.Login();
            DataTable loTable = loStmt.Financedigitalclifilter(loVelmera, "", 1, ldStart, ldEnd, 0, 1, "", "ND01", lcPath, new AldeRia.branomex());
            DataRow loRow = Assert.Single(loTable.Select());
            // Transferred marks that the expected file was found in the folder. The firm and the
            // two-year financial year are copied onto each row.
            Assert.Equal(new object[] { "C2", "Bala Iyer", "STATEMENT", lcPath + "Statement_20240630C2.pdf", "02", "B2", "S2", "FS2", "Transferred", "0001", "20242025" },
                new[] { loRow["zsubscri"], loRow["zcompname"], loRow["doctype"], loRow["filename"], loRow["inbranch"], loRow["curbranch"], loRow["cursmn"], loRow["cfamsmn"], loRow["filemoved"], loRow["firmnumber"], loRow["financialyear"] });

            // 2: clients opened in the period or before it, and family members who joined in the period; files not there
            loTable = loStmt.Financedigitalclifilter(Db.Login(), "", 1, ldStart, ldEnd, 0, 2, "", "ND48", lcPath, new AldeRia.branomex());
            // C1 and C2 come back as opened clients, plus C1 again as a family member who joined
            // in the period. C2's family date lies after this period's end, so it does not repeat.
            Assert.Equal(3, loTable.Rows.Count);
            // Family files use a backslash-joined form under the same path: Familyone, the client
            // code, the end date, then the client code again.
            Assert.Equal(lcPath + "Familyone\\C1\\20240630\\C1.pdf", loTable.Select("zsubscri = 'C1'")[0]["filename"]);
            // None of these files exist, so the rows are Not Transferred.
            Assert.Equal("Not Transferred", loTable.Rows[0]["filemoved"]);
            // the client name filter keeps the named client
            loTable = loStmt.Financedigitalclifilter(Db.Login(), "", 1, ldStart, ldEnd, 0, 2, " and a.clientname like 'Bala%'", "ND48", lcPath, new AldeRia.branomex());
            // A name condition on the client alias leaves C2 alone.
            Assert.Equal("C2", Assert.Single(loTable.Select())["zsubscri"]);

            // no client matches the filter
            loVelmera = Db.Login();
            // Client code ZZ matches nobody, so the job returns null with a message instead of an
            // empty table.
            Assert.Null(loStmt.Financedigitalclifilter(loVelmera, "ZZ", 1, ldStart, ldEnd, 0, 1, "", "ND01", lcPath, new AldeRia.branomex()));
            Assert.Equal("There are no records", loVelmera.gcErrormessage);
        }

        [Fact]
        public void ClientbillGetClientlisttable_BillDeliveryClients()
        {
            // ldbranch gives branch B1 the head office H1 and leaves B2 without one. C2 has no
            // dealer code and C1 has no sales code.
            Db.Exec(Clients_Sql + "delete from clientdatafull;\ndelete from ldbranch;\n" +
                "insert into clientdatafull (firmnumber, clientkeyname, clientcode, clientname, subhonumber, dealercode, smlcode) values " +
                "('0001', 'C1', 'C1', 'Asha Rao', 'B1', 'D1', null), ('0001', 'C2', 'C2', 'Bala Iyer', 'B2', null, 'S2'), ('0001', 'C3', 'C3', 'Old Year', 'B1', null, null);\n" +
                "insert into ldbranch (branchid, branchlvaluecode, hoid) values ('B1', 'Z9', 'H1'), ('B2', 'A1', null);\n");
            Billdetails.clientbill loBill = new Billdetails.clientbill();
            Velmera.branomex loVelmera = Db.Login();

            // The fifth argument is the bill filter, here a null-status condition that all three
            // inserted rows meet; two bills come back.
            DataTable loTable = loBill.getClientlisttable(1, 1, "", "", " and clientdatafull.clientstatus is null", "", loVelmera, "", "", "", "", "", 0, 0, "");
            Assert.Equal("Total Bills are 2", loVelmera.gcErrormessage);
            // C2 is listed before C1.
            Assert.Equal("C2|C1", loTable.Rows[0]["clientcode"] + "|" + loTable.Rows[1]["clientcode"]);
            // C1's missing smlcode shows as *NA, and its head office comes from ldbranch through
            // branch B1. The team leader code comes from the client master.
            Assert.Equal(new object[] { "*NA", "H1", "D1", "T1" }, new[] { loTable.Rows[1]["smlcode"], loTable.Rows[1]["hoid"], loTable.Rows[1]["dealercode"], loTable.Rows[1]["teamleadercode"] });
            // The client range C2 to C9 and a name fragment narrow the list to C2.
            Assert.Equal("C2", loBill.getClientlisttable(1, 1, "", "clientname", " and 1 = 1", "", loVelmera, "C2", "C9", "", "", "Iyer", 0, 0, "").Rows[0]["clientcode"]);

            // An empty bill filter is refused with a message, before any query.
            Assert.Null(loBill.getClientlisttable(1, 1, "", "", "", "", loVelmera, "", "", "", "", "", 0, 0, ""));
            Assert.Equal("Error in querying data, invalid filter selected", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Billdetaildigfilter_DigitalBillFilesOfTheSubscribers()
        {
            Db.Exec(Clients_Sql + "delete from zsubscri;\ndelete from zdealmbr;\ndelete from zbilltyp;\ndelete from digitalstatement;\n" +
                "insert into zsubscri (campcd, clientkeyname, zsubscri, zcompname, zrawbill, response_received, billdata, inbranch, curbranch, curch, cursmn, zbilltyp) values " +
                "('0001', 'C1', 'C1', 'ASHA RAO', 'RB1', 'Y', 'bill 1', '01', 'B1', 'CH1', 'S1', 'EQ'), ('0001', 'C2', 'C2', 'BALA IYER', 'RB2', 'B', 'bill 2', '02', 'B2', 'CH2', 'S2', 'EQ'), " +
                "('0001', 'C3', 'C3', 'OLD YEAR', 'RB3', 'N', 'bill 3', '01', 'B1', 'CH1', 'S1', 'EQ'), ('0002', 'C1', 'C1', 'OTHER FIRM', 'RB9', 'Y', 'bill 9', '01', 'B1', 'CH1', 'S1', 'EQ');\n" +
                "insert into zdealmbr (ecode, faname) values ('S1', 'FS1'), ('S2', 'FS2');\ninsert into zbilltyp (zbilltyp, family) values ('EQ', 'F1');\n");
            string lcPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "datum_bills");
            System.IO.Directory.CreateDirectory(lcPath);
            // The expected file name joins the folder, a backslash, and then the client code,
            // upper-case name, raw bill number, bill date and response flag with underscores. Only
            // C1's file is written.
            System.IO.File.WriteAllText(lcPath + "\\C1_ASHA RAO_RB1_2024-06-28_Y.pdf", "x");
            Billdetails.clientbill loBill = new Billdetails.clientbill();
            Velmera.branomex loVelmera = Db.Login();

            // firm 0002's bill RB9 for the client code C1 is not listed for firm 0001's client C1
            DataTable loTable = loBill.Billdetaildigfilter(1, 1, "", "Client Name", " and zsubscri.billdata is not null", "", loVelmera, "", "", "", "", "", 0, 0, "", lcPath, new DateTime(2024, 6, 28));
            // Of the four subscriber rows, two remain: C1 and C2 of firm 0001.
            Assert.Equal("Total Count: 2", loVelmera.gcErrormessage);
            Assert.Equal("C1 File Founded|C2 File Not Founded", loTable.Rows[0]["zsubscri"] + " " + loTable.Rows[0]["filestatus"] + "|" + loTable.Rows[1]["zsubscri"] + " " + loTable.Rows[1]["filestatus"]);
            // The family sales code FS1 comes from zdealmbr through the current sales code S1. The
            // financial year is given in the two-year form.
            Assert.Equal(new object[] { "BILL", "B1", "S1", "FS1", "EQ", "0001", "20242025" }, new[] { loTable.Rows[0]["doctype"], loTable.Rows[0]["curbranch"], loTable.Rows[0]["cursmn"], loTable.Rows[0]["cfamsmn"], loTable.Rows[0]["zbilltyp"], loTable.Rows[0]["campcd"], loTable.Rows[0]["zfyear"] });

            loVelmera = Db.Login();
            // The client filter text names C2 alone, so one row comes back.
            Assert.Single(loBill.Billdetaildigfilter(4, 1, "", "", " and 1 = 1", "", loVelmera, "", "", "", "", "Client in ('C2", 0, 0, "", lcPath, new DateTime(2024, 6, 28)).Rows);
            // failures (no response Y) of the filtered clients
            loVelmera = Db.Login();
            // C1 answered Y and C2 answered B, and the channel condition CH2 also matches only C2,
            // so one row is left.
            Assert.Single(loBill.Billdetaildigfilter(1, 1, "", "", " and 1 = 1", "", loVelmera, "", "", "", "", "Client in ('C1','C2", 0, 1, " and zsubscri.curch = 'CH2'", lcPath, new DateTime(2024, 6, 28)).Rows);
            loVelmera = Db.Login();
            // An empty fifth argument is refused before querying.
            Assert.Null(loBill.Billdetaildigfilter(1, 1, "", "", "", "", loVelmera, "", "", "", "", "", 0, 0, "", lcPath, new DateTime(2024, 6, 28)));
            Assert.Equal("Bill Filter Cannot Be Empty", loVelmera.gcErrormessage);
        }

        [Fact]
        public void GetFinancialstatementAndOlebilldisplay_ClosedConnectionAndTheStatementsMalformedQuery()
        {
            // the literal query of getFinancialstatement does not parse (see the report): the job answers with its error
            Velmera.branomex loVelmera = Db.Login();
            DateTime ldDate = new DateTime(2024, 6, 30);
            // The closed state checked afterwards shows the job closes the connection even when
            // its query fails.
            Assert.Null(new financialstatement.financestmt().getFinancialstatement(ldDate, ldDate, 0, 3, 1, "", "", "", "", 1, 0, 0, "", 0, "", "", loVelmera));
            Assert.StartsWith("Error in ", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // Called again on the closed session, the job stops at its connection check with code
            // x0007.
            Assert.Null(new financialstatement.financestmt().getFinancialstatement(ldDate, ldDate, 0, 3, 1, "", "", "", "", 1, 0, 0, "", 0, "", "", loVelmera));
            Assert.Equal("x0007", loVelmera.gcErrormessage);
            // Olebilldisplay on the same closed session asks for a new login.
            Assert.Null(new Billdetails.clientbill().Olebilldisplay(0, "NSE", 0, "N", 1, 1, 0, 1, 1, "", "", "", 0, false, false, "C1", "", loVelmera, new AldeRia.branomex(), new Cytarel.branomex()));
            Assert.Equal("Please Login again", loVelmera.gcErrormessage);
        }

        private static string Rows(DataTable toTable)
        {
            // Sorting by client and segment makes the joined string independent of the order the
            // query returns rows in.
            DataRow[] laRows = toTable.Select("", "clientcode, segment");
            return string.Join("|", Array.ConvertAll(laRows, r => r["clientcode"] + " " + r["segment"] + " " + r["priorflag"]));
        }

        // The LD copy of the bounced-contract filter stops at its fixed " and (( and clientdatafull..." (a syntax
        // error); Billdetaildigfilter's bounced contracts run (ClientlisttableBouncedTests).
        [Fact]
        public void Billdetaildigfilter_BouncedContractsStopAtTheFixedClientTable()
        {
            Db.Exec(Clients_Sql + "delete from zsubscri;\ndelete from zdealmbr;\ndelete from zbilltyp;\n" +
                "insert into zsubscri (campcd, clientkeyname, zsubscri, zcompname, zrawbill, response_received, billdata, inbranch, curbranch, curch, cursmn, zbilltyp) values " +
                "('0001', 'C1', 'C1', 'ASHA RAO', 'RB1', 'Y', 'bill 1', '01', 'B1', 'CH1', 'S1', 'EQ'), ('0001', 'C2', 'C2', 'BALA IYER', 'RB2', 'B', 'bill 2', '02', 'B2', 'CH2', 'S2', 'EQ');\n" +
                "insert into zdealmbr (ecode, faname) values ('S1', 'FS1'), ('S2', 'FS2');\n");
            Velmera.branomex loVelmera = Db.Login();
            // The 1 in the thirteenth argument selects the bounced-contract listing.
            Assert.Null(new Billdetails.clientbill().getClientlisttable(1, 1, "", "", " and 1 = 1", "", loVelmera, "", "", "", "", "C", 1, 0, ""));
            Assert.StartsWith("Message: ORA-00900: syntax error at or near \"and\"", loVelmera.gcErrormessage);
        }
    }
}
