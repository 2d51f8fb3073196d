using System.Data;
using Oracle.DataAccess.Client;
namespace Velmera
{
	public partial class branomex
	{
		public string gcErrormessage;
		public string gcBranchid;
		public int gnCloudcomputing;
		public string gcBranchcode;
		public string gcFirmnumber;
		public int gnFinancialyear;
		public string[] gaSubbranchho;
		public string[] gaSubbranchclient;
		public string[] gaSubbranchcode;
		public string[] gaRegionfilter;
		public string[] gaZonalfilter;
		public string gcOracledmpdir;
		public string gcFinancialyear;
		public int gnHaspidnumber;
		public bool glTerminalServices;
		public string gcUserid;
		private int internalCode;
		public int gnSubho;
		public int gnClientfilter;
		public int gnFamilyfilter;
		public int gnSubFamilyfilter;
		public int gnDealerfilter;
		public int gnTeamleaderfilter;
		public int gnIntroducerfilter;
		public int gnRelationshipfilter;
		public int gnCurDealerfilter;
		public int gnCrossdealerfilter;
		public int gnIndividuallogin;
		public System.DateTime gdlogindate;
		public string gcGlobalonMarket;
		public string gcLoginipaddress;
		public double gnTotalrecords;
		public double gnRecordsover;
		public double gnErrorrecords;
		public bool glOleclass;
		public string gcRegioncode = string.Empty;
		public string gcZonalcode = string.Empty;
		public string gcChilkatkey = Brokerage.ResourceStringTable.ReadString(1718608);
		public string gcWarningmessage = string.Empty;
		public OracleConnection gcConn = new OracleConnection();
		public OracleDataAdapter moDataadapter = new OracleDataAdapter();
		public DataSet moDataset = new DataSet();
		public string gcReportorder = string.Empty;
		public string gcIgnoredecimal = string.Empty;
		public string gcRunningbalance = string.Empty;
		public string gcGlobalosonly = string.Empty;
		public string gcFinancialsorting = string.Empty;
	}
}
