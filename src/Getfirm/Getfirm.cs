using System;

namespace Getfirm
{
    // The firms a report may take together when it ignores the firm number: every firm
    // of the session's financial year, as a subquery for an IN (...) clause. It holds no
    // quote, so it stays whole whether a caller doubles the quotes of the list (Marketprice,
    // BD) or strips them (Clientwisedetails).
    public class Getfirm
    {
        public string Getfirmlist(Velmera.branomex loVelmera)
        {
            return "select distinct firmnumber from sequence where financialyear = cast(" + Convert.ToInt64(loVelmera.gcFinancialyear) + " as varchar(8))";
        }
    }
}
