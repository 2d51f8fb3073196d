using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // Velrevel.Brisalioexternal jobs: Grossledgerplusnetposition (src/Velrevel/Brisalioexternal.Grossledgerplusnetposition.cs),
    // NetFinaldelivery (src/Velrevel/Brisalioexternal.NetFinaldelivery.cs) and getRMreport (src/Velrevel/Brisalioexternal.RMreport.cs):
    // the checks each job makes before its report statement (the statements themselves have no texts yet).
    public class BrisalioReportChecksTests
    {
        static readonly Velrevel.Brisalioexternal Brisalio = new Velrevel.Brisalioexternal();
        static readonly DateTime Day = new DateTime(2024, 6, 28);

        /// <summary>
        /// The three wrappers differ only in the firm filter; every other argument is fixed.
        /// </summary>
        static DataTable Grossledger(Velmera.branomex loVelmera, string tcFirmfilter)
        {
            return Brisalio.Grossledgerplusnetposition(Day, Day, 0, 1, 1, "", "", tcFirmfilter, "NSE", "BSE", "", "", "", "", "", "", "", "",
                1, "", 1, "", 1, "", loVelmera, 0, Day, 0, Day, 0);
        }

        static DataTable Netfinaldelivery(Velmera.branomex loVelmera, string tcFirmfilter)
        {
            return Brisalio.NetFinaldelivery(1, tcFirmfilter, Day, 0, "", "", loVelmera, 0, "", null, 1, "", 1, "", 1, "");
        }

        static DataTable Rmreport(Velmera.branomex loVelmera, string tcFirmfilter)
        {
            return Brisalio.getRMreport(Day, Day, 0, 1, "", tcFirmfilter, "NSE", "BSE", "", 1, "", 1, "", 1, "", 1, "", loVelmera, 0, Day, 0);
        }

        /// <summary>
        /// The stop contract: no table, a message with the given start, and the connection closed.
        /// </summary>
        static void AssertStopped(DataTable loData, Velmera.branomex loVelmera, string tcMessage)
        {
            Assert.Null(loData);
            Assert.StartsWith(tcMessage, loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);
        }

        // A closed connection is refused by each job with its own message, before any query.
        [Fact]
        public void ClosedConnection_EachJobRefuses()
        {
            Velmera.branomex loVelmera = Db.Login();
            loVelmera.gcConn.Close();
            AssertStopped(Grossledger(loVelmera, "0001"), loVelmera, "Access denied");
            AssertStopped(Netfinaldelivery(loVelmera, "0001"), loVelmera, "Unable to connect to database... \n Please contact software support...");
            AssertStopped(Rmreport(loVelmera, "0001"), loVelmera, "Connection lost");
        }

        // With the firm's cut-off row read (a cut-off inside the last 12 hours locks the day), an empty firm filter
        // stops each job with its message and closes the connection.
        [Fact]
        public void EmptyFirmFilter_EachJobStops()
        {
            // Firm 0001's row is locked an hour ago; firm 0002's row is there so the job must pick
            // the logged-in firm's own row.
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0001', '20242025', 'Y', now() - interval '1 hour', now() - interval '1 hour'), ('0002', '20242025', 'N', null, null);");
            Velmera.branomex loVelmera = Db.Login();
            AssertStopped(Grossledger(loVelmera, ""), loVelmera, "Firm is empty. You cannot proceed further.");
            // Each stop closed the connection, so every job needs a fresh login.
            loVelmera = Db.Login();
            // A single space counts as an empty firm filter for this job.
            AssertStopped(Netfinaldelivery(loVelmera, " "), loVelmera, "Invalid client selection");
            loVelmera = Db.Login();
            AssertStopped(Rmreport(loVelmera, null), loVelmera, "Please select the firm");
        }

        // The jobs read the logged-in firm's cut-off row as row 0: without one they end in their error path.
        [Fact]
        public void NoCutoffRow_ErrorPath()
        {
            // Only firm 0002 has a row, so reading row 0 of the firm's cut-off table fails with
            // the DataTable message.
            Db.Exec("delete from sbucutoff; insert into sbucutoff values ('0002', '20242025', 'Y', now(), now());");
            Velmera.branomex loVelmera = Db.Login();
            AssertStopped(Grossledger(loVelmera, "0001"), loVelmera, "Exception occurred while processing, Err:There is no row at position 0.");
            loVelmera = Db.Login();
            AssertStopped(Netfinaldelivery(loVelmera, "0001"), loVelmera, "Procedue : There is no row at position 0.");
            loVelmera = Db.Login();
            AssertStopped(Rmreport(loVelmera, "0001"), loVelmera, "Error : There is no row at position 0.");
        }
    }
}
