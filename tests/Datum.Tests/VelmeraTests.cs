/*
 * Checks the session class's database jobs and helper routines against seeded Oracle tables, with
 * each test working on its own session object from Db.Login. Query methods give their result
 * twice: as the returned DataTable, and as a status text left in gcErrormessage. Several of them
 * close gcConn when they finish, so a second call on the same object is expected to fail with a
 * closed-connection message, and tests that need another query take a new session. The date check,
 * unit conversion, filter building and code mapping routines are judged by their return values
 * alone.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using Oracle.DataAccess.Client;
using Xunit;

namespace Datum.Tests
{
    // The session class's own jobs (Velmera.branomex), each through a login.
    public class VelmeraTests
    {
        /// <summary>
        /// Firm 0001 has four companies and firm 0002 has one. Under NSE and EQTY, firm 0001 has
        /// three rows, and the one with a suspended trade status and no listing date is the row the
        /// NSE/EQTY list is expected to leave out. The book type master adds a BSE/EQTY pair that
        /// has no companies. Each statement ends with ";\n".
        /// </summary>
        const string Companies =
            "delete from companymaster;\ndelete from booktypemaster;\n" +
            "insert into companymaster (firmnumber, exchangecode, booktypecode, securityfullcode, usersecuritycode, companyname, isincode, securitytypecode, scripcode, series, facevalue, marketlot, ticksize, groupcode, industrycode, listingdate, tradestatus) values " +
            "('0001', 'NSE', 'EQTY', 'INFY-EQ', 'INFY', 'Infosys', 'INE009A01021', 'EQ', '10999', 'EQ', 5, 1, 0.05, 'A', 'IT', date '1995-06-08', 'A'), " +
            "('0001', 'NSE', 'EQTY', 'TCS-BE', 'TCS', 'Tata Consultancy', 'INE467B01029', 'BE', '11536', 'BE', 1, 1, 0.05, 'A', 'IT', date '2004-08-25', 'A'), " +
            "('0001', 'NSE', 'EQTY', 'XYZ-EQ', 'XYZ', 'Xyz Suspended', 'INE000X01011', 'EQ', '99999', 'EQ', 10, 1, 0.05, 'Z', 'MISC', null, 'S'), " +
            "('0001', 'NSE', 'DEBT', 'GOI-GS', 'GOI27', 'GOI 2027', 'IN0020170026', 'GS', '70001', 'GS', 100, 1, 0.01, 'G', 'GOVT', date '2017-01-02', 'A'), " +
            "('0002', 'NSE', 'EQTY', 'WIP-EQ', 'WIPRO', 'Wipro (other firm)', 'INE075A01022', 'EQ', '3787', 'EQ', 2, 1, 0.05, 'A', 'IT', null, 'A');\n" +
            "insert into booktypemaster (firmnumber, exchangecode, booktypecode, booktypename, settlementtype) values " +
            "('0001', 'NSE', 'EQTY', 'Equity', 'N'), ('0001', 'NSE', 'DEBT', 'Debt', 'D'), ('0001', 'BSE', 'EQTY', 'Equity', 'N');\n";

        [Fact]
        public void CompanyForExchange_Booktype_ListsTheFirmsCompaniesOfAnExchangeAndBooktype()
        {
            Db.Exec(Companies);
            Velmera.branomex loVelmera = Db.Login();

            // The order text is appended to the query, so the two rows come back sorted by company
            // name, and the last argument, 1, is the angle selection.
            DataTable loRows = loVelmera.CompanyForExchange_Booktype("NSE", "EQTY", 1, "", 1, 1, " order by A.COMPANYNAME", 1);
            // On success the status gives the row count after a fixed prefix.
            Assert.Equal("Equity/Exchange/Booktype No : 2", loVelmera.gcErrormessage);
            // For the equity book type each row also carries an equityscrip flag of "Y".
            Assert.Equal(new object[] { "INFY-EQ", "Infosys", "Y", "TCS-BE", "Tata Consultancy", "Y" },
                new object[] { loRows.Rows[0]["securityfullcode"], loRows.Rows[0]["companyname"], loRows.Rows[0]["equityscrip"], loRows.Rows[1]["securityfullcode"], loRows.Rows[1]["companyname"], loRows.Rows[1]["equityscrip"] });

            // no exchange and no book type: every company of the firm; user codes when tnFullstkcode is not 1
            Assert.Equal(4, loVelmera.CompanyForExchange_Booktype("", "", 1, "", 1, 1, "", 1).Rows.Count);
            // With 0 in the third argument, the debt company's user security code is returned in
            // the securityfullcode column.
            loRows = loVelmera.CompanyForExchange_Booktype("NSE", "DEBT", 0, "", 1, 1, "", 1);
            Assert.Equal("GOI27", loRows.Rows[0]["securityfullcode"]);
            // With these arguments the result has no equityscrip column at all, not just an empty
            // one.
            Assert.False(loRows.Columns.Contains("equityscrip"));
        }

        /// <summary>
        /// Each angle selection from 5 through 19 is paired with the row count it should return for
        /// the NSE/EQTY seed.
        /// </summary>
        [Theory]
        [InlineData(5, 2)]
        [InlineData(6, 4)]
        [InlineData(7, 1)]
        [InlineData(8, 2)]
        [InlineData(9, 3)]
        [InlineData(10, 2)]
        [InlineData(11, 3)]
        [InlineData(12, 2)]
        [InlineData(13, 4)]
        [InlineData(14, 3)]
        [InlineData(15, 4)]
        [InlineData(16, 2)]
        [InlineData(17, 1)]
        [InlineData(18, 2)]
        [InlineData(19, 2)]
        public void CompanyForExchange_Booktype_EachAngleselection(int tnAngleselection, int tnRows)
        {
            Db.Exec(Companies);
            Velmera.branomex loVelmera = Db.Login();

            DataTable loRows = loVelmera.CompanyForExchange_Booktype("NSE", "EQTY", 1, "", 1, 1, "", tnAngleselection);
            // The status text is the failure message, so a null result shows the method's own
            // error.
            Assert.True(loRows != null, loVelmera.gcErrormessage);
            Assert.Equal(tnRows, loRows.Rows.Count);
            // The status must report the same count as the table, which ties the message to the
            // rows actually returned.
            Assert.Equal("Equity/Exchange/Booktype No : " + tnRows, loVelmera.gcErrormessage);
        }

        [Fact]
        public void CompanyForExchange_Booktype_ABooktypeCodeWithAnApostrophe()
        {
            // In SQL the apostrophe is doubled inside the literal, but the method receives the
            // plain code "T'T". A match therefore shows the quote reaches the query intact, with
            // no break in the statement.
            Db.Exec(Companies + "insert into companymaster (firmnumber, exchangecode, booktypecode, securityfullcode, usersecuritycode, companyname, securitytypecode, tradestatus) values ('0001', 'NSE', 'T''T', 'ABC-BE', 'ABC', 'Abc Trade', 'BE', 'A');\n" +
                "insert into booktypemaster (firmnumber, exchangecode, booktypecode, booktypename, settlementtype) values ('0001', 'NSE', 'T''T', 'Trade to trade', 'W');\n");
            Velmera.branomex loVelmera = Db.Login();

            Assert.Equal(new[] { "ABC-BE" }, Db.Column(loVelmera.CompanyForExchange_Booktype("NSE", "T'T", 1, "", 1, 1, "", 1), "securityfullcode"));
            // Angle 7 returns the book type's name, not the companies' codes.
            Assert.Equal(new[] { "Trade to trade" }, Db.Column(loVelmera.CompanyForExchange_Booktype("NSE", "T'T", 1, "", 1, 1, "", 7), "booktypename"));
        }

        [Fact]
        public void CompanyForExchange_Booktype_ClosedConnectionAndABadFilter()
        {
            Db.Exec(Companies);
            Velmera.branomex loVelmera = Db.Login();

            // The filter text is pasted into the query, so an unknown column makes it fail. The
            // method then returns null, puts its own name at the start of the error, writes the
            // failing SQL to logfiles\errorlog.txt beside the assembly, and closes the connection.
            Assert.Null(loVelmera.CompanyForExchange_Booktype("NSE", "EQTY", 1, "", 1, 1, " and A.NOSUCHCOLUMN = 1", 1));
            Assert.StartsWith("CompanyForExchange_Booktype: ", loVelmera.gcErrormessage);
            Assert.Contains("SQL Query : Select A.SECURITYFULLCODE, A.COMPANYNAME", File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "logfiles\\errorlog.txt"));
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // The same object does not reconnect. Its next call finds the connection closed and
            // reports the ERROR:99 message instead.
            Assert.Null(loVelmera.CompanyForExchange_Booktype("NSE", "EQTY", 1, "", 1, 1, "", 1));
            Assert.Equal("Connection to the Database could not be established - ERROR:99", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Checklockstatus_LockedSettlementAndFinanceLockDates()
        {
            // Settlement 5 is locked and settlement 6 is not. The finance row (settlement 0,
            // finance 'Y') carries both a lock date and a finalise date, and the lock date is the
            // later of the two.
            Db.Exec("delete from booklock;\n" +
                "insert into booklock (firmnumber, exchangecode, booktypecode, vallan, finance, locked, lockeddate, finalisedate) values " +
                "('0001', 'NSE', 'EQTY', 5, 'N', 'Y', null, null), ('0001', 'NSE', 'EQTY', 6, 'N', 'N', null, null), " +
                "('0001', 'NSE', 'EQTY', 0, 'Y', 'Y', date '2024-06-30', date '2024-03-31');\n");
            Velmera.branomex loVelmera = Db.Login();
            // This date falls after the finalise date but before the lock date, so it is blocked
            // by the lock and not by finalisation.
            DateTime ldDate = new DateTime(2024, 6, 28);

            // A result of 0 means the date may not be used; the message tells the user to pick
            // another date.
            Assert.Equal(0, loVelmera.checklockstatus("LOCKED", "NSE", "EQTY", 5, "", ldDate, false));
            Assert.Equal("Date is before books were locked up to please Select another date", loVelmera.gcErrormessage);
            // The message is reset by hand so the next assertion can show that the unlocked call
            // sets no message of its own.
            loVelmera.gcErrormessage = "";
            Assert.Equal(1, loVelmera.checklockstatus("LOCKED", "NSE", "EQTY", 6, "", ldDate, false));
            Assert.Equal("", loVelmera.gcErrormessage);

            // finance: locked up to 30 June, finalised up to 31 March
            Assert.Equal(0, loVelmera.checklockstatus("LOCKED", "NSE", "EQTY", 0, "", ldDate, true));
            // In FINALISEDATE mode the same date passes, because it lies after the finalise date,
            // and the status keeps its prefix with no count.
            Assert.Equal(1, loVelmera.checklockstatus("FINALISEDATE", "NSE", "EQTY", 0, "", ldDate, true));
            Assert.Equal("No of Records : ", loVelmera.gcErrormessage);
            // A date equal to the finalise date still counts as finalised and is refused.
            Assert.Equal(0, loVelmera.checklockstatus("FINALISED", "NSE", "EQTY", 0, "", new DateTime(2024, 3, 31), true));
            // BSE has no booklock row, so the date is allowed.
            Assert.Equal(1, loVelmera.checklockstatus("LOCKED", "BSE", "EQTY", 0, "", ldDate, true));

            // checklockstatus needs an open connection and does not open one itself. Once the
            // connection is closed it returns 0 with its own message.
            loVelmera.gcConn.Close();
            Assert.Equal(0, loVelmera.checklockstatus("LOCKED", "NSE", "EQTY", 5, "", ldDate, false));
            Assert.Equal("Connection to database needs to be open", loVelmera.gcErrormessage);
        }

        [Fact]
        public void ClientSecurity_UsersUnderTheLoginBySecurityLevel()
        {
            // Under supervisor datum, U1 and U2 are active branch users at levels 1 and 2, and U3
            // is a region user at level 3. U4 is inactive, and U5 reports to a different
            // supervisor.
            Db.Exec("delete from usersecurity;\n" +
                "insert into usersecurity (firmnumber, userid, username, seclevel, supervisorid, branchcode, regioncode, active) values " +
                "('0001', 'U1', 'Branch user one', 1, 'datum', 'B01', null, 'Y'), ('0001', 'U2', 'Branch user two', 2, 'datum', 'B02', null, 'Y'), " +
                "('0001', 'U3', 'Region user', 3, 'datum', null, 'R1', 'Y'), ('0001', 'U4', 'Inactive', 1, 'datum', 'B01', null, 'N'), " +
                "('0001', 'U5', 'Other supervisor', 1, 'boss', 'B01', null, 'Y');\n");
            Velmera.branomex loVelmera = Db.Login();
            // The caller's table holds one user that exists (U1) and one that does not (C2).
            DataTable loClients = new DataTable();
            loClients.Columns.Add("clientcode", typeof(string));
            loClients.Rows.Add("U1");
            loClients.Rows.Add("C2");
            // AcceptChanges marks the rows Unchanged, so a later Delete leaves a row in Rows with
            // state Deleted. A row still in the Added state would be removed outright instead.
            loClients.AcceptChanges();

            // Only the active branch users under this supervisor come back. The region user, the
            // inactive user and the other supervisor's user are left out.
            DataTable loRows = loVelmera.ClientSecurity(loClients, 1, 0, "test", 1, "clientcode", false, 1, "");
            Assert.Equal("No of Records : 2", loVelmera.gcErrormessage);
            Assert.Equal(new object[] { "U1", "U2" }, new object[] { loRows.Rows[0]["userid"], loRows.Rows[1]["userid"] });
            // Operation 0 only reads, so the caller's table keeps both its rows.
            Assert.Equal(2, loClients.Rows.Count);

            // With 3 in the eighth argument only one user is found.
            Assert.Single(loVelmera.ClientSecurity(loClients, 1, 0, "test", 1, "clientcode", false, 3, "").Rows);
            // operation 1 drops the rows of the caller's table whose user (the value of the field) is among those found
            loVelmera.ClientSecurity(loClients, 1, 1, "test", 1, "clientcode", false, 1, " and U.BRANCHCODE = 'B01'");
            // Only U1 is matched by the branch filter, so only its row is marked Deleted, and C2
            // stays untouched.
            Assert.Equal(new[] { DataRowState.Deleted, DataRowState.Unchanged }, new[] { loClients.Rows[0].RowState, loClients.Rows[1].RowState });
        }

        [Fact]
        public void Getsetupparameters_TheFirmsRowForTheYear()
        {
            // Firm 0001 has rows for two financial years, and a second firm has one row for the
            // current year.
            Db.Exec("delete from registeredclinic;\n" +
                "insert into registeredclinic (ccliniccode, ccompcode, cregnumber, cclinicname, cwebsite, cremarksonsticker) values " +
                "('0001', '20242025', 'REG-1', 'Datum Broking', 'www.datum.example', 'Remark 1'), ('0001', '20232024', 'REG-0', 'Datum Broking old', null, null), " +
                "('0002', '20242025', 'REG-2', 'Other firm', null, null);\n");
            Velmera.branomex loVelmera = Db.Login();

            // The row is chosen by the session's firm and financial year, so exactly one of the
            // three matches.
            DataTable loRows = loVelmera.getsetupparameters(1, 1);
            Assert.Equal("Total Records Found: 1", loVelmera.gcErrormessage);
            Assert.Equal(new object[] { "REG-1", "Datum Broking", "www.datum.example" },
                new object[] { loRows.Rows[0]["cregnumber"], loRows.Rows[0]["cclinicname"], loRows.Rows[0]["cwebsite"] });

            // The remark variant returns the sticker remark but not the website column.
            loRows = loVelmera.GetSetupParametersCheckRemark(1, 1);
            Assert.Equal("Remark 1", loRows.Rows[0]["cremarksonsticker"]);
            Assert.False(loRows.Columns.Contains("cwebsite"));
            // Once both calls have run the connection is closed, and getsetupparameters then
            // refuses with its own message instead of reopening.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            Assert.Null(loVelmera.getsetupparameters(1, 1));
            Assert.Equal("Connection doesn't exists .", loVelmera.gcErrormessage);

            // A fresh session is needed because the old one's connection is closed.
            loVelmera = Db.Login();
            loVelmera.gcFinancialyear = "20252026";
            // A year with no row gives an empty table, not null, along with its own status text.
            Assert.Empty(loVelmera.GetSetupParametersCheckRemark(1, 1).Rows);
            Assert.Equal("No Records Found", loVelmera.gcErrormessage);
        }

        [Fact]
        public void WriteToErrorLog_AppendsToTheLogBesideTheAssembly()
        {
            Velmera.branomex loVelmera = Db.Login();
            string lcLog = AppDomain.CurrentDomain.BaseDirectory + "logfiles\\errorlog.txt";
            // The log is appended to across runs, so a GUID in the title makes this run's entry
            // unique.
            string lcTitle = "VelmeraTests " + Guid.NewGuid();
            // Saved so the test can show that logging leaves gcErrormessage unchanged.
            string lcMessage = loVelmera.gcErrormessage;

            loVelmera.WriteToErrorLog("Message one", "at nowhere", lcTitle, "0001", "datum127.0.0.1", "select 1 from dual");
            Assert.Equal(lcMessage, loVelmera.gcErrormessage);
            string lcText = File.ReadAllText(lcLog);
            // The entry writes the user login, title and message on consecutive lines; note the
            // two spaces after "Message".
            Assert.Contains("User Login : datum127.0.0.1" + Environment.NewLine + "Title : " + lcTitle + Environment.NewLine + "Message  : Message one", lcText);
            Assert.Contains("SQL Query : select 1 from dual", lcText);
            // The log ends with the fixed separator line and a newline, so this entry is the last
            // one written.
            Assert.EndsWith("-------------------------------Ram Problem----------------------------------" + Environment.NewLine, lcText);
        }

        [Fact]
        public void Closingmarketrate_BuildsTheMarketRateView()
        {
            // The view is dropped first, so Closingmarketrate has to create it. Firm 1 has two
            // rates and firm 2 has one, and only equity 10 has a fundamentals row.
            Db.Exec("drop view if exists vw_getmarketrate;\n" +
                "delete from md_history_ccy;\ndelete from md_dataprovider_key;\ndelete from md_cu_fundamentalfd;\ndelete from ac_currency;\n" +
                "insert into ac_currency (ccy_bcode, isocode, ccy_name) values (840, 'USD', 'US Dollar'), (978, 'EUR', 'Euro');\n" +
                "insert into md_history_ccy (firmnumber, session_key, equity_key, c_val, c_price, weeks_high, weeks_low, ldfxrate, ptfsycldelta, emr_tstamp) values " +
                "(1, 1, 10, 1.234567, 83.5, 84, 81.25, 1, 0.5, timestamp '2024-06-28 15:30:00'), (1, 1, 11, 0.9, 90.1, 91, 88, 1.08, 0.25, timestamp '2024-06-28 15:30:00'), " +
                "(2, 1, 12, 1, 1, 1, 1, 1, 0, timestamp '2024-06-28 15:30:00');\n" +
                "insert into md_dataprovider_key (firmnumber, session_key, equity_key, dataprovider_key, ccy1_bcode, emr_tstamp, trbc_sector) values " +
                "(1, 1, 10, 9010, 840, timestamp '2024-06-28 15:30:00', 5), (1, 1, 11, 9011, 978, timestamp '2024-06-28 15:30:00', 6), (2, 1, 12, 9012, 840, null, null);\n" +
                "insert into md_cu_fundamentalfd (firmnumber, session_key, equity_key, trbc_sector, msci_sectorcode) values (1, 1, 10, 51, 45);\n");
            Velmera.branomex loVelmera = Db.Login();

            // The call creates the view, returns an empty table with "count is 0", and leaves the
            // connection closed.
            DataTable loRows = loVelmera.Closingmarketrate(1, false, 1);
            Assert.Equal("count is 0", loVelmera.gcErrormessage);
            Assert.Empty(loRows.Rows);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // With false and angle 1 the view spans both firms, so all three rates appear.
            loRows = Db.Query("select * from vw_getmarketrate order by equity_key");
            Assert.Equal(3, loRows.Rows.Count);
            // The view's equity_key holds the data provider key (9010), not the equity key 10.
            // Oracle NUMBER arrives as decimal.
            Assert.Equal(9010m, loRows.Rows[0]["equity_key"]);
            // c_val is rounded to four places (1.234567 gives 1.2346). Where a fundamentals row
            // exists, its sectors (51, 45) are used rather than the provider's 5. The timestamp is
            // formatted day-month-year on a 12-hour clock, so 15:30 shows as 03:30. The second
            // rate has no fundamentals row, so its sector is 0 here.
            Assert.Equal(new object[] { "USD", "1.2346", "51", "45", "28-06-2024 03:30:00", "EUR", "0" },
                new object[] { loRows.Rows[0]["isocode"], loRows.Rows[0]["c_val"].ToString().Trim(), loRows.Rows[0]["trbc_sector"].ToString().Trim(), loRows.Rows[0]["msci_sectorcode"].ToString().Trim(), loRows.Rows[0]["emrts"], loRows.Rows[1]["isocode"], loRows.Rows[1]["trbc_sector"].ToString().Trim() });

            // the firm's own rates, with the derivatives' delta (the view is made anew)
            Db.Exec("drop view vw_getmarketrate;\n");
            // A new session is taken because the previous call closed the connection.
            loVelmera = Db.Login();
            Assert.NotNull(loVelmera.Closingmarketrate(1, true, 2));
            loRows = Db.Query("select * from vw_getmarketrate order by equity_key");
            // Angle 2 keeps only firm 1's two rates.
            Assert.Equal(2, loRows.Rows.Count);
            // The delta 0.5 shows as .5000. In this variant the second rate takes its sector, 6,
            // from the provider row.
            Assert.Equal(new object[] { ".5000", "6" }, new object[] { loRows.Rows[0]["ptfsycldelta"].ToString().Trim(), loRows.Rows[1]["trbc_sector"].ToString().Trim() });
            Assert.Equal("28-06-2024 03:30:00", loRows.Rows[0]["emrts"]);

            Db.Exec("drop view vw_getmarketrate;\n");
            loVelmera = Db.Login();
            // With true and angle 1 the firm filter is gone again, so all three rates are back.
            Assert.NotNull(loVelmera.Closingmarketrate(1, true, 1));
            Assert.Equal(3, Db.Query("select * from vw_getmarketrate").Rows.Count);
        }

        [Fact]
        public void Closingmarketrate_InvalidFirmNumberAndClosedConnection()
        {
            Velmera.branomex loVelmera = Db.Login();
            // A non-numeric firm number fails before any query runs.
            loVelmera.gcFirmnumber = "FIRM1";
            Assert.Null(loVelmera.Closingmarketrate(1, false, 2));
            Assert.Equal("Invalid firm number", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
            // The first failure closed the connection, so the retry gets the connection error
            // instead of the firm error.
            Assert.Null(loVelmera.Closingmarketrate(1, false, 2));
            Assert.Equal("Connectionerror", loVelmera.gcErrormessage);
        }

        [Fact]
        public void LD_ExecProcedure_RunsAPackageFunctionWithInAndOutParameters()
        {
            Db.Exec("delete from ac_currency;\ninsert into ac_currency (ccy_bcode, isocode, ccy_name) values (840, 'USD', 'US Dollar'), (356, 'INR', 'Indian Rupee');\n");
            Velmera.branomex loVelmera = Db.Login();
            // An input entry is written as name|v|i|value, and an output entry as just name|o.
            ArrayList laParameters = new ArrayList { "p_bcode|v|i|356", "p_isocode|o" };

            // With 0 in the fourth argument the connection is closed afterwards. The returned
            // output value is trimmed before comparing.
            Assert.Equal("INR", loVelmera.LD_ExecProcedure("ac_conv.get_isocode_name", laParameters, 0, new OracleCommand(), null, loVelmera).Trim());
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Db.Login();
            laParameters[0] = "p_bcode|v|i|840";
            Assert.Equal("USD", loVelmera.LD_ExecProcedure("ac_conv.get_isocode_name", laParameters, 1, new OracleCommand(), null, loVelmera));
            loVelmera = Db.Login();
            // With no output parameter, the call returns "SUCCESS" instead of a value.
            Assert.Equal("SUCCESS", loVelmera.LD_ExecProcedure("ac_conv.get_isocode_name", new ArrayList { "p_bcode|v|i|840" }, 1, new OracleCommand(), null, loVelmera));
            loVelmera = Db.Login();
            // A code with no currency returns an empty output, not an error.
            Assert.Equal("", loVelmera.LD_ExecProcedure("ac_conv.get_isocode_name", new ArrayList { "p_bcode|v|i|999", "p_isocode|o" }, 1, new OracleCommand(), null, loVelmera));

            loVelmera = Db.Login();
            // An unknown function makes the return value start with "DB Error - ", while
            // gcErrormessage gets a different prefix.
            Assert.StartsWith("DB Error - ", loVelmera.LD_ExecProcedure("ac_conv.no_such_function", laParameters, 0, new OracleCommand(), null, loVelmera));
            Assert.StartsWith("Error occured - ", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Getdescription_SecurityEventAndCorporateActionNames()
        {
            Velmera.branomex loVelmera = Db.Login();
            DataTable loSecurity = new DataTable();
            loSecurity.Columns.Add("CHR_SECRTYNME");
            loSecurity.Columns.Add("Name");
            loSecurity.Columns.Add("INSTID");
            loSecurity.Rows.Add("Infosys Ltd", "Infosys", "EV01");
            loSecurity.Rows.Add("Wipro Ltd", "Wipro", "EV02");
            DataTable loActions = new DataTable();
            loActions.Columns.Add("CHR_ACTNCOD");
            loActions.Columns.Add("Name");
            loActions.Rows.Add("LDDIV", "Dividend");
            loActions.Rows.Add("LDCACNY", "Currency change");

            // The event code is trimmed, so "LDSEC " behaves as LDSEC and returns the first row's
            // full name. LDNEWSEC returns the short name and LDCAMASN the INSTID.
            Assert.Equal("Infosys Ltd", loVelmera.getdescription("LDSEC ", loSecurity, loActions));
            Assert.Equal("Infosys", loVelmera.getdescription("LDNEWSEC", loSecurity, loActions));
            Assert.Equal("EV01", loVelmera.getdescription("LDCAMASN", loSecurity, loActions));
            // A code with no mapping gives an empty string, not an error.
            Assert.Equal("", loVelmera.getdescription("LDOTHER", loSecurity, loActions));
            // A corporate action code is looked up by value in the action table's CHR_ACTNCOD
            // column.
            Assert.Equal("Currency change", loVelmera.getdescription("LDCACNY", loSecurity, loActions));
            // The lookups leave the security table unchanged.
            Assert.Equal(2, loSecurity.Rows.Count);
            // An empty security table gives the security-file error text.
            Assert.Equal("ERROR- Record not found in Security Description File", loVelmera.getdescription("LDSEC", new DataTable(), loActions));
            loActions.Rows.RemoveAt(1);
            // Once the LDCACNY row is removed the action lookup fails and reports the
            // corporate-action-file error.
            Assert.Equal("ERROR- Record not found in Corporate Action File", loVelmera.getdescription("LDCACNY", loSecurity, loActions));
        }

        [Fact]
        public void Qtytounitconversion_ConvertsByUnitOfTradingAndMeasurement()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Expected results: 10 metric tonnes to kilograms with factor 5000 gives 50, 20 in the
            // same unit with factor 5 gives 4, and 10 lots of 3 give 30. Unit codes are trimmed,
            // so " BA " matches BA.
            Assert.Equal(50, loVelmera.Qtytounitconversion(10, "MT", "KG", 5000, "B"));
            Assert.Equal(4, loVelmera.Qtytounitconversion(20, " BA ", "BA", 5, "B"));
            Assert.Equal(2, loVelmera.Qtytounitconversion(10, "BA", "PCS", 1, "B"));
            Assert.Equal(30, loVelmera.Qtytounitconversion(10, "LOT", "", 3, "B"));
            // A lot factor below 1 leaves the quantity at 10.
            Assert.Equal(10, loVelmera.Qtytounitconversion(10, "LOT", "", 0.5, "B"));
            // A unit pair with no conversion gives 0 and sets no error message.
            Assert.Equal(0, loVelmera.Qtytounitconversion(10, "MT", "LTR", 5, "B"));
            Assert.Equal("", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Datecheck_DatesWithinTheFinancialYear()
        {
            Velmera.branomex loVelmera = Db.Login();
            DateTime ldStart = new DateTime(2024, 4, 1), ldEnd = new DateTime(2025, 3, 31);
            // Both dates lie inside the financial year and are in order, so the check returns 1.
            Assert.Equal(1, loVelmera.datecheck(new DateTime(2024, 6, 1), new DateTime(2024, 6, 28), ldStart, ldEnd));
            // A start date one day before the year begins is refused.
            Assert.Equal(0, loVelmera.datecheck(new DateTime(2024, 3, 31), new DateTime(2024, 6, 28), ldStart, ldEnd));
            Assert.Equal("Start date is not a valid financial years dates", loVelmera.gcErrormessage);
            // An end date one day after the year ends is refused.
            Assert.Equal(0, loVelmera.datecheck(new DateTime(2024, 6, 1), new DateTime(2025, 4, 1), ldStart, ldEnd));
            Assert.Equal("End date is not a valid financial years dates", loVelmera.gcErrormessage);
            // When both dates are inside the year but reversed, the order rule applies instead.
            Assert.Equal(0, loVelmera.datecheck(new DateTime(2024, 6, 28), new DateTime(2024, 6, 1), ldStart, ldEnd));
            Assert.Equal("End date should be greater  than or equal to Start date", loVelmera.gcErrormessage);
        }

        [Fact]
        public void Inputstringsplitter_BuildsTheFilterOfEachAngle()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Angle 1 turns each ';'-separated item into a quoted tuple of its comma parts and
            // joins the tuples with "or". The apostrophe is doubled, and the trailing ';' adds
            // nothing.
            Assert.Equal("where ((('0001', 'C1') or ('0001', 'O''NEIL') ) ", loVelmera.Inputstringsplitter("0001,C1;0001,O'NEIL;", 1));
            // Angle 2 pairs the two parts with fixed column names and joins the pair with "and".
            Assert.Equal("where (((birth_captital_city = 'A') and (birth_captital_val = '1')) ) ", loVelmera.Inputstringsplitter("A,1", 2));
            // Angle 7 starts with "and" instead of "where", so it extends an existing filter.
            Assert.Equal("and ((rec_trn_type = 'BUY') or (rec_trn_type = 'SELL') ) ", loVelmera.Inputstringsplitter("BUY;SELL", 7));
            // Angle 13 leaves the parentheses empty whatever the input.
            Assert.Equal("where () ", loVelmera.Inputstringsplitter("A,1", 13));
        }

        [Fact]
        public void GetStockexchangecodeAndGetLocalAddress()
        {
            Velmera.branomex loVelmera = Db.Login();
            // Each transaction code maps to a category word after trimming; an unknown code gives
            // an empty string.
            Assert.Equal(new[] { "accountwise", "securities", "accounting", "others", "explicit", "" },
                new[] { loVelmera.getStockexchangecode("VNAV"), loVelmera.getStockexchangecode(" TFR3 "), loVelmera.getStockexchangecode("CSHB"), loVelmera.getStockexchangecode("CASH"), loVelmera.getStockexchangecode("BLFD"), loVelmera.getStockexchangecode("XXXX") });
            // A null code returns null and sets a message starting with "Error: ".
            Assert.Null(loVelmera.getStockexchangecode(null));
            Assert.StartsWith("Error: ", loVelmera.gcErrormessage);

            // GetLocalAddress is static and needs no session; only a non-null result is checked.
            Assert.NotNull(Velmera.branomex.GetLocalAddress());
        }
    }
}
