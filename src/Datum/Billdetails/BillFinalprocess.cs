using System.Data;

namespace Billdetails
{
    public partial class clientbill
    {
        // PROVISIONAL (issue "financialstatement and Billdetails jobs" writes the real one).
        private DataTable BillFinalprocess(string tcClientcode, ref double tnNetqty, ref double tnNetamt, string tcBooktypecode, int tnFirst, int tnSecond,
            bool tlFirst, bool tlSecond, bool tlThird, string tcOperationtype, DataSet toBoth, DataTable toBilldetails, DataTable toTransactiondetails,
            Velmera.branomex loVelmera, AldeRia.branomex loAldeRia)
        {
            throw new System.NotImplementedException("BillFinalprocess");
        }
    }
}
