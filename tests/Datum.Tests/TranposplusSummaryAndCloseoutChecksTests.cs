using System;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus jobs (Transactionsummary, focloseout): the checks they rest on.
    public class TranposplusSummaryAndCloseoutChecksTests
    {
        // No cash and no F&O settlement filter, or no bill settlement filter: its own message, the session closed;
        // a closed session: the backend message added to the last one.
        [Fact]
        public void TransactionsummaryNeedsTheSettlementFiltersAndAConnection()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Db.Login();
            // Both the cash and the F&O filter are empty while the bill filter is given.
            Assert.Null(loPos.Transactionsummary(1, "", "", " and 1 = 1", loVelmera));
            Assert.Equal("No match found for the given Branch Id or Floor Id or both", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // The failed call closed the connection, so the next check needs a new session.
            loVelmera = Db.Login();
            Assert.Null(loPos.Transactionsummary(1, " and 1 = 1", "", "", loVelmera));
            Assert.Equal("No match found for the given Branch Id or Floor Id or both", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            // All three filters are given, but on the session the last failure closed.
            Assert.Null(loPos.Transactionsummary(1, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera));
            // The message was not cleared, so the backend text follows the earlier one with no
            // separator.
            Assert.Equal("No match found for the given Branch Id or Floor Id or bothBackend connection could not be completed", loVelmera.gcErrormessage);
        }

        [Fact]
        public void FocloseoutNeedsAConnection()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Db.Login();
            // The connection is closed and the message cleared by hand, so the assertion sees only
            // what focloseout writes.
            loVelmera.gcConn.Close();
            loVelmera.gcErrormessage = "";
            Assert.Null(loPos.focloseout(1, "", "", DateTime.Today, "", "NSE", "01", 1, "", loVelmera, 0));
            Assert.Equal("Connection is not open. Please login again.", loVelmera.gcErrormessage);
        }
    }
}
