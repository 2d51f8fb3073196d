using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace Datum.Tests
{
    // tranpluspos.tranposplus jobs of issue 15, part 2 (Transactionsummary, focloseout): the checks they rest on.
    public class TranposplusPart2Tests : IDisposable
    {
        readonly List<Velmera.branomex> maSessions = new List<Velmera.branomex>();

        Velmera.branomex Login()
        {
            Velmera.branomex loVelmera = Db.Login();
            maSessions.Add(loVelmera);
            return loVelmera;
        }

        public void Dispose()
        {
            foreach (Velmera.branomex loVelmera in maSessions)
                if (loVelmera.gcConn != null && loVelmera.gcConn.State == ConnectionState.Open)
                    loVelmera.gcConn.Close();
        }

        // No cash and no F&O settlement filter, or no bill settlement filter: its own message, the session closed;
        // a closed session: the backend message added to the last one.
        [Fact]
        public void TransactionsummaryNeedsTheSettlementFiltersAndAConnection()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Login();
            Assert.Null(loPos.Transactionsummary(1, "", "", " and 1 = 1", loVelmera));
            Assert.Equal("No match found for the given Branch Id or Floor Id or both", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            loVelmera = Login();
            Assert.Null(loPos.Transactionsummary(1, " and 1 = 1", "", "", loVelmera));
            Assert.Equal("No match found for the given Branch Id or Floor Id or both", loVelmera.gcErrormessage);
            Assert.Equal(ConnectionState.Closed, loVelmera.gcConn.State);

            Assert.Null(loPos.Transactionsummary(1, " and 1 = 1", " and 1 = 1", " and 1 = 1", loVelmera));
            Assert.Equal("No match found for the given Branch Id or Floor Id or bothBackend connection could not be completed", loVelmera.gcErrormessage);
        }

        [Fact]
        public void FocloseoutNeedsAConnection()
        {
            tranpluspos.tranposplus loPos = new tranpluspos.tranposplus();
            Velmera.branomex loVelmera = Login();
            loVelmera.gcConn.Close();
            loVelmera.gcErrormessage = "";
            Assert.Null(loPos.focloseout(1, "", "", DateTime.Today, "", "NSE", "01", 1, "", loVelmera, 0));
            Assert.Equal("Connection is not open. Please login again.", loVelmera.gcErrormessage);
        }
    }
}
