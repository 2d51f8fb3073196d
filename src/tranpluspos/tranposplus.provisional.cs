using System.Data;

namespace tranpluspos
{
    public partial class tranposplus
    {
        // PROVISIONAL (issue "tranpluspos.tranposplus jobs" writes the real ones).
        public DataTable cashplusfonetoutstandingposition(int tnAngleselection, string tcClientfilter, string tcScripfilter, string tcCashhavingfilter, string tcFohavingfilter,
            string tcFifth, string tcSixth, string tcSeventh, string tcEighth, Velmera.branomex loVelmera, string tcNotionalfilter, bool tlIncludebf)
        {
            throw new System.NotImplementedException("cashplusfonetoutstandingposition");
        }

        public DataTable cashplusfotransaction(int tnAngleselection, string tcClientfilter, string tcA, string tcB, string tcC, string tcD, string tcE,
            string tcInclause, string tcExclause, Velmera.branomex loVelmera, int tnF, string tcG, int tnH, string tcI, string tcJ, string tcK, string tcL)
        {
            throw new System.NotImplementedException("cashplusfotransaction");
        }
    }
}
