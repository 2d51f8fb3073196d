using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Datum.Tests
{
    // AldeRia.branomex.getClientlisttable (second pass: the angles whose texts were re-decided), and the bounced-contract
    // modes of tranpluspos.tranposplus.getClientlisttable and Billdetails.clientbill.Billdetaildigfilter (287318 " union ").
    public class ClientlisttableBouncedTests
    {
        // Clients C1 (cash and F&O trades), C2 (cash), C3 (F&O) with trades of 27 June 2024; C1's bill bounced (response B)
        // with its bill data, C2's bounced before any bill data, C3's was answered (Y).
        const string Bounced_Sql =
            "delete from dt_i_usermaster;\ndelete from cashtrades;\ndelete from fotrades;\ndelete from settlementmaster;\ndelete from zsubscri;\ndelete from zdealmbr;\ndelete from zbilltyp;\n" +
            "insert into dt_i_usermaster (firmnumber, finyear, clientkeyname, clientname, branchid, clienttype, familycode, dealercode, activeflag, subfamilycode) values " +
            "('0001', 202425, 'C1', 'Zeta', 'B1', 'I', 'F1', 'D1', 'Y', 'S1'), ('0001', 202425, 'C2', 'Alpha', 'B1', 'I', 'F1', null, 'Y', 'S1'), ('0001', 202425, 'C3', 'Beta', 'B2', 'I', 'F2', 'D2', 'Y', 'S2');\n" +
            "insert into settlementmaster (firmnumber, financialyear, exchangecode, booktypecode, settlementno, closeflag, status) values ('0001', 2024, 'NSE', '1', 101, 0, 'O'), ('0001', 2024, 'NFO', 'F', 201, 0, 'O');\n" +
            "insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate) values " +
            "('0001', 'NSE', '1', 101, date '2024-06-27', 'C1', 'INFY', 'B', 10, 1500), ('0001', 'NSE', '1', 101, date '2024-06-27', 'C2', 'INFY', 'S', 3, 1500);\n" +
            "insert into fotrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, quantity, marketrate, bfflag) values " +
            "('0001', 'NFO', 'F', 201, date '2024-06-27', 'C1', 'NIFTY', 'B', 50, 100, 0), ('0001', 'NFO', 'F', 201, date '2024-06-27', 'C3', 'NIFTY', 'S', 50, 100, 0);\n" +
            "insert into zsubscri (campcd, clientkeyname, zsubscri, zcompname, zrawbill, response_received, billdata, inbranch, curbranch, curch, cursmn, zbilltyp) values " +
            "('0001', 'C1', 'C1', 'ZETA', 'RB1', 'B', 'bill 1', '01', 'B1', 'CH1', 'S1', 'EQ'), ('0001', 'C2', 'C2', 'ALPHA', 'RB2', 'B', null, '01', 'B1', 'CH1', 'S1', 'EQ'), " +
            "('0001', 'C3', 'C3', 'BETA', 'RB3', 'Y', 'bill 3', '02', 'B2', 'CH2', 'S2', 'EQ');\n" +
            "insert into zdealmbr (ecode, faname) values ('S1', 'FS1'), ('S2', 'FS2');\ninsert into zbilltyp (zbilltyp, family) values ('EQ', 'F1');\n";

        [Fact]
        public void Bounced_contracts_of_the_trading_clients_and_of_the_bill_files()
        {
            Db.Exec(Bounced_Sql);
            // tranposplus, angles 1 (clients with trades) and 7 (trades of the open settlements): bounced bills with or without bill data
            foreach (object[] laCase in new[] {
                new object[] { 1, "clientcode segment", "C1 CASH,C1 FO,C2 CASH" },
                new object[] { 7, "clientcode segment settlementno", "C1 CASH 101,C1 FO 201,C2 CASH 101" } })
            {
                Velmera.branomex loVelmera = Db.Login();
                DataTable loTable = new tranpluspos.tranposplus().getClientlisttable((int)laCase[0], 1, "", "CODE", " and ct.settlementno = 101", " and ft.exchange = 'NFO'", "", loVelmera,
                    "", "", "", "", "", 1, 0, "", 0, new DateTime(2024, 6, 27));
                Assert.True(loTable != null, laCase[0] + ": " + loVelmera.gcErrormessage);
                Assert.Equal("No of Records : 3", loVelmera.gcErrormessage);
                Assert.Equal((string)laCase[2], string.Join(",", loTable.Rows.Cast<DataRow>().Select(r => string.Join(" ", ((string)laCase[1]).Split(' ').Select(c => Convert.ToString(r[c]).Trim()))).OrderBy(s => s, StringComparer.Ordinal)));
            }
            // clientbill: the bill files of the bounced subscribers among the listed clients
            Velmera.branomex loSession = Db.Login();
            DataTable loBills = new Billdetails.clientbill().Billdetaildigfilter(1, 1, "", "", " and 1 = 1", "", loSession, "", "", "", "", "Client in ('C1','C2','C3", 1, 0, "", System.IO.Path.GetTempPath(), new DateTime(2024, 6, 28));
            Assert.True(loBills != null, loSession.gcErrormessage);
            Assert.Equal("Total Count: 2", loSession.gcErrormessage);
            Assert.Equal(new[] { "C1|B", "C2|B" }, loBills.Rows.Cast<DataRow>().Select(r => Db.Row(r, "zsubscri", "response_received")).OrderBy(s => s).ToArray());
        }
    }
}
