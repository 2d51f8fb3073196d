/*
 * Holds one login's session settings (user, branch and sub-branch codes, filter flags, financial
 * year, table names, date pattern and text options) in public fields, together with an Oracle
 * connection, data adapter and dataset. Two helpers read resource strings by numeric id, and
 * Loginoperatorfilter turns the login's fields into a SQL fragment for other code to add to its
 * queries.
 */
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
		/// <summary>
		/// Read from the resource table by id each time an instance is created.
		/// </summary>
		public string gcChilkatkey = Brokerage.ResourceStringTable.ReadString(1718608);
		public string gcWarningmessage = string.Empty;
		/// <summary>
		/// The connection, adapter and dataset start empty; nothing here opens the connection or
		/// fills the dataset.
		/// </summary>
		public OracleConnection gcConn = new OracleConnection();
		public OracleDataAdapter moDataadapter = new OracleDataAdapter();
		public DataSet moDataset = new DataSet();
		public string gcReportorder = string.Empty;
		public string gcIgnoredecimal = string.Empty;
		public string gcRunningbalance = string.Empty;
		public string gcGlobalosonly = string.Empty;
		public string gcFinancialsorting = string.Empty;
		public string gnSchema = string.Empty;
		public string gcCompanyprefix = "LDX";
		public string gclanguage = string.Empty;
		public string gcDatepattern = "dd/MMM/yyyy";
		public string gcNsdlDummyrajivisin = string.Empty;
		public string gcNSDLDPname = string.Empty;
		public string gcCDSLDummyrajivisin = string.Empty;
		public string gcCDSLDPname = string.Empty;
		public string gcCmptable = string.Empty;
		/// <summary>
		/// Default table names are plain names, and these public fields can be set to other names
		/// before queries are built.
		/// </summary>
		public string gcStatemst = "statemst";
		public string gcPartymst = "partymst";
		public string gcClientother = "clientother";
		public string gcClientbeneficiary = "clientbeneficiary";
		public string gnDpmaster = "dpmaster";
		public string GscreenCaptions = string.Empty;

		/// <summary>
		/// Both this and getErrorKeyValues read the same resource table, so a given id gives the
		/// same string from either.
		/// </summary>
		public string getMessage(int tnId)
		{
			return Brokerage.ResourceStringTable.ReadString(tnId);
		}

		public string getErrorKeyValues(int tnId)
		{
			return Brokerage.ResourceStringTable.ReadString(tnId);
		}

		// The login's own filter for a query: tnType 1 gives the login id; otherwise, for a
		// login from a sub branch, the condition that keeps the rows to the login's branches
		// (tcTable names the table, or its prefix ending in a dot; tcColumn the branch column).
		public string Loginoperatorfilter(string tcTable, string tcColumn, int tnType, bool tlAnd)
		{
			if (tnType == 1)
			{
				return gcUserid;
			}
			// Any login other than a sub-branch one (gnSubho not 1), or one with no branch list,
			// gets an empty string, so the caller adds no condition.
			if (gnSubho != 1 || gaSubbranchho == null)
			{
				return string.Empty;
			}
			// A table ending in a dot ignores tcColumn, so "a." gives "a.Branchcode", while
			// "partymst" with "br" gives "partymst.br".
			string lcColumn = tcTable.EndsWith(".") ? tcTable + "Branchcode" : tcTable + "." + tcColumn;
			// With branches {"B1","B2"} and tlAnd true this returns " AND a.Branchcode IN
			// ('B1','B2') ".
			return (tlAnd ? " AND " : " ") + lcColumn + " IN ('" + string.Join("','", gaSubbranchho) + "') ";
		}
	}
}
