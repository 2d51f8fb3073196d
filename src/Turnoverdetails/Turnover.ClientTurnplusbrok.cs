/*
 * Adds to the partial Turnover class a parameterless constructor and a client
 * turnover-with-brokerage method that does no work of its own. The method hands every filter and
 * range straight to a new Velrevel.Brisalioexternal object and returns the DataTable it produces,
 * so that object's behaviour decides the whole result.
 */
using System.Data;
using Oracle.DataAccess.Client;
namespace Turnoverdetails {
    public partial class Turnover {
        /// <summary>
        /// The constructor's body is empty, so it sets nothing up.
        /// </summary>
        public Turnover() {
        }

        // The client-wise turnover with brokerage: the same report as
        // Velrevel.Brisalioexternal.getTurnplusbrok, without a tag type.
        public DataTable getClientTurnplusbrok(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, System.DateTime tdStartdate, System.DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring,
                     int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, Velmera.branomex loVelmera, string tcFirmFilter,
                     int tnEntireZone, string tcZonefilter, int tnEntireregion, string tcRegionfilter, int tnEntirebranch, string tcBranchfilter,
                     int tnEntireproduct, string tcProductfilter, string tcClientFilter, string tcStartclientcode, string tcEndclientcode, string tcStartclientname, string tcEndclientname, int tnTurnonStrike) {
            // A new Brisalioexternal is built on each call, so nothing carries over between
            // reports; the arguments go through unchecked and in the same order, with string.Empty
            // added as the final argument.
            return new Velrevel.Brisalioexternal().getTurnplusbrok(tnEntireexchange, tcExchangecode, tnEntirebooktype, tcBooktypecode, tnStartsettlement, tnEndSettlement, tdStartdate, tdEnddate, tnIgnorefirmnumber, tnAngleselection, tnDatasessionid, tcBackend, tcMainstring, tcSubstring,
                     tnIgnoreexchange, tnSebiturnover, tnAdjustrefund, loVelmera, tcFirmFilter, tnEntireZone, tcZonefilter, tnEntireregion, tcRegionfilter, tnEntirebranch, tcBranchfilter,
                     tnEntireproduct, tcProductfilter, tcClientFilter, tcStartclientcode, tcEndclientcode, tcStartclientname, tcEndclientname, tnTurnonStrike, string.Empty);
        }
    }
}
