/*
 * Builds an Oracle SELECT that lists member rows with their branch and POADATA values for the
 * current firm and financial year, runs it on the open connection held by loVelmera, and returns
 * the filled DataTable. The statement's shape depends on the absolute value of the angle selection
 * (16 to 21): a single SELECT, or two or three SELECTs joined by union. Before building, the
 * method checks that the connection is open and that a 64-bit OS is running a 64-bit process. It
 * then builds optional branch filters from loVelmera's arrays and flags and appends them, with the
 * caller's condition strings, to every SELECT part. On success gcErrormessage holds a row count;
 * on any exception the message is set, the connection is closed, the error is logged, and null is
 * returned.
 */
#pragma warning disable 648,652
using System; 
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Oracle.DataAccess.Client;
using Ms = Oracle.DataAccess.Client;
using System.Reflection;
using Brokerage;
namespace Shortage
{	
	public partial class Shortdelivery
	{
		
		/// <summary>
		/// Returns null in three cases: a closed connection, a 32-bit process on a 64-bit OS, or
		/// any exception. Callers must check for null and read loVelmera.gcErrormessage.
		/// tcMainstring and tcSubstring are spliced into the WHERE clauses as raw SQL text. If the
		/// absolute value of tnAngleselection is not 16 to 21, no case matches and lcSQLselect
		/// stays empty when it reaches the adapter.
		/// </summary>
		public System.Data.DataTable getClientlisttable( int tnAngleselection, int tnDatasessionid, string tcDbfalias, string tcOrdercriteria, string tcMainstring, string tcSubstring, string tcBackend, Velmera.branomex loVelmera, DateTime tdPoadate )
		{
			// Set to empty before the try block so the catch block can always pass it to the error
			// log, even if the failure happens before any SQL is built.
			string lcSQLselect = string.Empty;
			System.Data.DataTable loPrimarydatatable;
			string lcSubhofilter, lcSubbranchcodefilter;
			int lnSubhocnt, lnLinenumber;
			
		try
			{
				// The connection is only checked here, not opened. If it is closed, the method
				// returns null at once and leaves the connection as it is.
				if (loVelmera.gcConn.State != ConnectionState.Open )
				{
					
					loVelmera.gcErrormessage = "Unable to Connect to the Database. Please Refer to the Help Menu | && Go to What\'s New Tab to Load Firm" ;
					
					
					return default( System.Data.DataTable );
				}
				
				// On a 32-bit OS this whole check is skipped. Only a 32-bit process on a 64-bit OS
				// is turned away, and that path also closes the connection.
				if (System.Environment.Is64BitOperatingSystem==true)
				{
					if (System.Environment.Is64BitProcess==false)
					{
						loVelmera.gcErrormessage = "Active Ledger x86 Solutions has Crashed. Please restart Active Ledger." ;
						if (loVelmera.gcConn.State == ConnectionState.Open ) {loVelmera.gcConn.Close();}
						return default( System.Data.DataTable );
					}
				}

				
				// A new table is made on each call, so Fill never appends rows to the result of an
				// earlier call.
				loPrimarydatatable = new System.Data.DataTable();
				
				
				// Both filters start empty, so users outside the restricted branch path get
				// nothing extra appended to the SQL.
				lcSubhofilter = "" ;
				lcSubbranchcodefilter = "" ;
				lnSubhocnt = 0;
				lcSubhofilter = "";
				
				// Branch filtering applies only when gcBranchid starts with "1" and is not exactly
				// "10". An empty gcBranchid makes Substring throw, which ends in the catch block
				// and a null return.
				if (loVelmera.gcBranchid.Substring( 0, 1 ) =="1")
				{
					if (loVelmera.gcBranchid !="10")
					{
						// When gnSubho is 1, the filter is an OR list over the sub-branch array.
						// Otherwise it is a single equality on the user's own branch code, built
						// in the else below.
						if (loVelmera.gnSubho==1)
						{
							lnSubhocnt = 0;
							lcSubhofilter = " and(" ;
							lnSubhocnt = 0;
							// Each element is added after the prefix read from resource 92134,
							// then a closing quote. If the next element is non-blank, " OR "
							// follows. If it is blank, " )" closes the group and the loop stops.
							// For example, {"A","B",""} gives " and(" + prefix + "A' " + " OR " +
							// prefix + "B' " + " )".
							for (int i = lnSubhocnt; i <= Information.UBound( loVelmera.gaSubbranchho); i++)
							{
								lcSubhofilter = lcSubhofilter + ResourceStringTable.ReadString(92134) + loVelmera.gaSubbranchho[i] + "\' " ;
								if (i + 1 <= Information.UBound( loVelmera.gaSubbranchho))
								{
									if (!string.IsNullOrEmpty( loVelmera.gaSubbranchho[i + 1].Trim() ))
									{
										lcSubhofilter = lcSubhofilter + " OR " ;
									}
									else
									{
										lcSubhofilter = lcSubhofilter + " )" ;
										break; 
									}
								}
							}
							// The code filter is built only on the sub-branch path, and only when
							// at least one of these eight flags is 1. It is appended after
							// lcSubhofilter, so both groups are ANDed onto each query.
							if (loVelmera.gnFamilyfilter==1 || loVelmera.gnSubFamilyfilter==1 || loVelmera.gnDealerfilter==1 || loVelmera.gnTeamleaderfilter==1 || loVelmera.gnIntroducerfilter==1 || loVelmera.gnRelationshipfilter==1 || loVelmera.gnCurDealerfilter==1 || loVelmera.gnCrossdealerfilter==1)
							{
								lnSubhocnt = 0;
								lcSubbranchcodefilter = lcSubbranchcodefilter + " and(" ;
								lnSubhocnt = 0;
								// The if/else chain below uses only the first set flag, in this
								// order: Family, SubFamily, Dealer, CurDealer, Crossdealer,
								// Teamleader, Introducer, and otherwise relationship manager. So
								// with both gnFamilyfilter and gnDealerfilter set, every code is
								// compared with Familycode.
								for (int i = lnSubhocnt; i <= Information.UBound( loVelmera.gaSubbranchcode); i++)
								{
									if (loVelmera.gnFamilyfilter==1)
									{
										lcSubbranchcodefilter = lcSubbranchcodefilter + " myrelationship.Familycode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									else if (loVelmera.gnSubFamilyfilter==1)
									{
										lcSubbranchcodefilter = lcSubbranchcodefilter + " myrelationship.Subfamilycode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									else if (loVelmera.gnDealerfilter==1)
									{
										lcSubbranchcodefilter = lcSubbranchcodefilter + " myrelationship.Dealercode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									else if (loVelmera.gnCurDealerfilter==1)
									{
										// This is the only branch that compares against
										// mymembersfields instead of myrelationship.
										lcSubbranchcodefilter = lcSubbranchcodefilter + " mymembersfields.Dealercode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									else if (loVelmera.gnCrossdealerfilter==1)
									{
										// Each code adds two ORed comparisons, one on Dealercode
										// and one on Crossdealercode. Both stay inside the same
										// parenthesized group.
										lcSubbranchcodefilter = lcSubbranchcodefilter + " myrelationship.Dealercode=\'" + loVelmera.gaSubbranchcode[i] + "\' OR myrelationship.Crossdealercode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									else if (loVelmera.gnTeamleaderfilter==1)
									{
										lcSubbranchcodefilter = lcSubbranchcodefilter + " myrelationship.Teamleadercode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									else if (loVelmera.gnIntroducerfilter==1)
									{
										lcSubbranchcodefilter = lcSubbranchcodefilter + " myrelationship.Introducercode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									else
									{
										lcSubbranchcodefilter = lcSubbranchcodefilter + " myrelationship.relationshipmgrcode=\'" + loVelmera.gaSubbranchcode[i] + "\' " ;
									}
									// Same end rule as the sub-branch loop: a blank next element
									// closes the group with " )" and stops the loop.
									if (i + 1 <= Information.UBound( loVelmera.gaSubbranchcode ))
									{
										if (!string.IsNullOrEmpty( loVelmera.gaSubbranchcode[i + 1].Trim() ))
										{
											lcSubbranchcodefilter = lcSubbranchcodefilter + " OR " ;
										}
										else
										{
											lcSubbranchcodefilter = lcSubbranchcodefilter + " )" ;
											break; 
										}
									}
								}
							}
						}
						else
						{
							// This restricts the rows to the user's own branch code. The closing
							// part of the condition comes from resource 737813.
							lcSubhofilter = " and branch.Branchnumber='" + loVelmera.gcBranchcode + ResourceStringTable.ReadString(737813) ;
						}
					}
				}
				// Math.Abs lets a negative selection pick the same query as its positive value, so
				// -17 runs case 17.
				switch( System.Math.Abs(tnAngleselection) )
				{
					
					// Two SELECTs with the same column list are joined by union. The first part
					// takes tcMainstring and the second takes tcSubstring, and both get the same
					// branch filters. Union removes rows that are identical across the two parts.
					case 16:
						lcSQLselect = "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						// The rest of the first part's text comes from resource strings. The
						// second part uses a different set of resources, from 1811457 onward, for
						// its matching clauses.
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1810658);
						// The firm number is placed inside a quote opened here. The text read from
						// resource 168322 follows it directly.
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1810788);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1810895);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1810994);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811121);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811240);
						// The financial year is embedded as an unquoted number. The suffix comes
						// from resource 13298.
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						// The caller's string goes first and the branch filters last. Each filter
						// starts with " and", so it must follow a condition that is already there.
						lcSQLselect = lcSQLselect + tcMainstring + lcSubhofilter + lcSubbranchcodefilter;
						lcSQLselect = lcSQLselect + " union ";
						lcSQLselect = lcSQLselect + "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811457);
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811580);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811681);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811784);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1810994);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811121);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811240);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						// The order clause goes after the whole union, so it sorts the combined
						// result by select-list column names. The match is exact and
						// case-sensitive: only "Acount" and "Name" are special. Any other value,
						// including null, sorts by Membercode.
						switch( tcOrdercriteria ) 
						{
							case "Acount": 
								lcSQLselect = lcSQLselect + " order by accno";
								break;
							case "Name": 
								lcSQLselect = lcSQLselect + " order by name";
								break;
							default: 
								lcSQLselect = lcSQLselect + " order by Membercode";
								break;
							
						}
						
						break;
					
					// Same shape as case 16, but the first part uses different resource strings.
					// The second part reuses resources 1811457, 1811580 and 1811681 from case 16.
					case 17:
						lcSQLselect = "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811865);
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811986);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812089);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289544);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289663);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289774);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcMainstring + lcSubhofilter + lcSubbranchcodefilter;
						lcSQLselect = lcSQLselect + " union ";
						lcSQLselect = lcSQLselect + "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811457);
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811580);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1811681);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812184);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289544);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289663);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289774);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						// As in case 16, the second part gets tcSubstring and not tcMainstring.
						lcSQLselect = lcSQLselect + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						switch( tcOrdercriteria ) 
						{
							case "Acount": 
								lcSQLselect = lcSQLselect + " order by accno";
								break;
							case "Name": 
								lcSQLselect = lcSQLselect + " order by name";
								break;
							default: 
								lcSQLselect = lcSQLselect + " order by Membercode";
								break;
							
						}
						
						break;
					
					// Three SELECTs are joined by union. Unlike cases 16 and 17, every part gets
					// both tcMainstring and tcSubstring. The first two parts each insert the firm
					// number twice.
					case 18:
						lcSQLselect = "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812265);
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812419);
						// The second firm-number insertion sits between resource 1812536 and the
						// usual closing text from 168322.
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812536) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812615);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289544);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289663);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289774);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcMainstring + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						lcSQLselect = lcSQLselect + " union ";
						lcSQLselect = lcSQLselect + "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						// The second part's resource sequence is the same one case 21 later uses
						// as its only SELECT.
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812702);
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812870);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812993) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812184);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289544);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289663);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289774);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcMainstring + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						lcSQLselect = lcSQLselect + " union ";
						lcSQLselect = lcSQLselect + "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						// The third part adds a date bound that the other parts do not have.
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813078);
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813218);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813321);
						// Keeps only POADATA rows dated strictly before tdPoadate. The date is
						// formatted with the invariant culture, so the month is an English
						// three-letter abbreviation whatever the machine's culture. The resulting
						// text is passed to to_date without a format mask.
						lcSQLselect = lcSQLselect + " and poadata.poadate<to_date(\'" + tdPoadate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\')";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812184);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289544);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289663);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289774);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcMainstring + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						switch( tcOrdercriteria ) 
						{
							case "Acount": 
								lcSQLselect = lcSQLselect + " order by accno";
								break;
							case "Name": 
								lcSQLselect = lcSQLselect + " order by name";
								break;
							default: 
								lcSQLselect = lcSQLselect + " order by Membercode";
								break;
							
						}
						
						break;
					
					// A single SELECT whose column list and trailing clauses come wholly from
					// resource strings. It gets both caller strings and the branch filters.
					// tcOrdercriteria is not used here; resources 290793 and 1127020 supply the
					// ending.
					case 19:
						lcSQLselect = "select ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1127488);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813515);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813602);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813742) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813827);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813950);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814077);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814207);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcMainstring + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(290793);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1127020);
						break;
					
					// Two SELECTs are joined by union, both using the resource column lists
					// 1127488 and 1813515. The first part takes tcMainstring and the second takes
					// tcSubstring. The closing resources go after the second part, so they follow
					// the whole union.
					case 20:
						lcSQLselect = "select ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1127488);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813515);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(343197);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814330) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814391);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814486);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814589);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814694);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcMainstring + lcSubhofilter + lcSubbranchcodefilter;
						lcSQLselect = lcSQLselect + " union ";
						lcSQLselect = lcSQLselect + "select ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1127488);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1813515);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814791);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(765200) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1496492);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1498149);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814886);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1814991);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(290793);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1127020);
						break;
					
					// A single SELECT built from the same resources as the second part of case 18,
					// with both caller strings and the branch filters, then the usual order
					// clause.
					case 21:
						lcSQLselect = "select ";
						lcSQLselect = lcSQLselect + "members.membercode, ";
						lcSQLselect = lcSQLselect + "members.accno, ";
						lcSQLselect = lcSQLselect + "MEMBERS.NAME, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS1, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS2, ";
						lcSQLselect = lcSQLselect + "MEMBERS.ADDRESS3, ";
						lcSQLselect = lcSQLselect + "MEMBERS.svccharge ,";
						lcSQLselect = lcSQLselect + "branch.branchName, ";
						lcSQLselect = lcSQLselect + "branch.branchNumber ,";
						lcSQLselect = lcSQLselect + "POADATA.poadate ,";
						lcSQLselect = lcSQLselect + "POADATA.poastatus ,";
						lcSQLselect = lcSQLselect + "POADATA.inldgvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.pospullvalue ,";
						lcSQLselect = lcSQLselect + "POADATA.okconslntval  ";
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812702);
						lcSQLselect = lcSQLselect + " WHERE MEMBERS.firmnumber='" + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812870);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812993) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(168322);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(1812184);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289544);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289663);
						lcSQLselect = lcSQLselect + ResourceStringTable.ReadString(289774);
						lcSQLselect = lcSQLselect + " and  POADATA.finyear=" + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSQLselect = lcSQLselect + tcMainstring + tcSubstring + lcSubhofilter + lcSubbranchcodefilter;
						switch( tcOrdercriteria ) 
						{
							case "Acount": 
								lcSQLselect = lcSQLselect + " order by accno";
								break;
							case "Name": 
								lcSQLselect = lcSQLselect + " order by name";
								break;
							default: 
								lcSQLselect = lcSQLselect + " order by Membercode";
								break;
							
						}
						
						break;
					
				} // end switch
				// The new adapter replaces any earlier one stored on loVelmera. It uses the shared
				// connection, which is already open, and Fill leaves it open after a successful
				// call.
				loVelmera.moDataadapter = new Oracle.DataAccess.Client.OracleDataAdapter( lcSQLselect, loVelmera.gcConn);
				loVelmera.moDataadapter.Fill( loPrimarydatatable );
				// On success the message holds the row count; for example, 42 rows gives "Number
				// of records affected 42".
				loVelmera.gcErrormessage = "Number of records affected " + loPrimarydatatable.Rows.Count;
				return loPrimarydatatable;
			}
			catch(Exception ex)
			{
				
				// The line number stays 0 unless the stack trace contains ":line", which happens
				// only when line information is present in the trace.
				lnLinenumber = 0;
				if(System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line"))
				{
					// A match at position 0 is excluded, so extraction needs text before the first
					// ":line".
					if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace , ":line" ).Index > 0)
					{
						// Starts six characters past where the text from resource 16704 begins,
						// then takes the first run of digits. That number becomes the reported
						// line.
						lnLinenumber = Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0 ) + 6), "\\d+").Value);
					}
				} 
				// The method name comes from reflection at run time, so the message names the
				// method wherever the exception was caught.
				loVelmera.gcErrormessage = "An critical Error '" + ex.Message + Environment.NewLine + "In Module : " + System.Reflection.MethodBase.GetCurrentMethod().Name + ",Line: " + lnLinenumber;
				// Closing the connection here means later calls fail the open-state check at the
				// top until the connection is reopened elsewhere.
				if (loVelmera.gcConn.State == ConnectionState.Open ) {loVelmera.gcConn.Close();}
				// The log receives a "Shortage--" prefixed method name, the stack trace, the
				// message, the firm, the user id joined with the login IP address, and the SQL
				// text as far as it was built, which may be empty or partial.
				loVelmera.WriteToErrorLog("Shortage--" + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace,loVelmera.gcErrormessage ,loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress,lcSQLselect );
				
				// Returns null. The reason is left in gcErrormessage for the caller.
				return default( System.Data.DataTable );
			} // try
		}
		
	}
}
