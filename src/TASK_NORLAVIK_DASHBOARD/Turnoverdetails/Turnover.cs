using System.Data;
using Oracle.DataAccess.Client;
namespace Turnoverdetails {
    public partial class Turnover {
        private DataTable cashTurnoverTable;
        private DataTable foTurnoverTable;
        private DataTable refundTurnoverTable;
        private DataTable fourthTable;
        public Turnover() {
        }
    }
}
