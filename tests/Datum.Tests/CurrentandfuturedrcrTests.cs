using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal.getCurrentandfuturedrcr (src/Velrevel/Brisalioexternal.Currentandfuturedrcr.cs). Its report statement
    // reads " DT_I_USERMASTER.FIRMNUMBER firmnumber," (340461) directly followed by ", round(sum(nvl(" (340896): the other
    // readers of 340461 need its comma (1846245 " count(*) noofrecords," after it) and the other readers of 340896 need
    // its comma (column lists 388273... in brokqry.CashTurnover.cs), so no split within the original lengths closes (1836103,
    // on the 1846245 side, is already past its length). Further on the code's own pieces stop it even so: line 68's
    // literal " AND DUEDATE ..." right after " where " (347967, which brokqry.CashTurnover.cs:111 follows with " " and a
    // 2-7 character table prefix, no room for " and"), and line 82's literal " AND FIRMNUMBER IN (" + the firm list
    // without quotes (a varchar compared with a number). So the job ends in its own error path (a syntax error).
    public class CurrentandfuturedrcrTests
    {
        [Fact]
        public void getCurrentandfuturedrcr_ReportStatement_ErrorPath()
        {
            // The same date is used for every date argument, which is also the later of the two
            // payment dates.
            DateTime ldDate = new DateTime(2024, 6, 28);
            // tdclient rows without a bank payment date: the cut-over check is skipped.
            Db.Exec("delete from tdclient;\n" +
                "insert into tdclient (firmnumber, financialyear, clientcode, bankpaymentdate, paymentdate) values\n" +
                " ('0001', '2024', 'C1', null, '2024-06-27 10:00'), ('0001', '2024', 'C2', null, '2024-06-28 09:00');");
            // A new login, so the message checked below can only come from this call.
            Velmera.branomex loVelmera = Db.Login();
            // The firm list is passed already quoted. The error path returns null.
            Assert.Null(new Velrevel.Brisalioexternal().getCurrentandfuturedrcr(ldDate, ldDate, 0, 1, 1, "", "", "", "", ldDate, 1, "Settlement", "'0001'", "", 1, "", 1, "", 1, "", 1, "", loVelmera, ldDate, 0, ldDate, 0));
            // This job prefixes its message with "Error - ", unlike the "Error : " of
            // getClientlisttable.
            Assert.StartsWith("Error - ORA-00900: syntax error at or near \",\"", loVelmera.gcErrormessage);
            Assert.Contains("-In Procedure - getCurrentandfuturedrcr", loVelmera.gcErrormessage);
            // The job's error path closes the connection.
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }
    }
}
