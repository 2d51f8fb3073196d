/*
 * Builds one large Oracle query for demat holdings from numbered text fragments in
 * ResourceStringTable, inserting filter clauses, firm number, financial year and holding date
 * between them. It runs the query through an OracleDataAdapter on the caller's open connection and
 * returns the filled table. getDematholding reports its outcome only through
 * lobranomex.gcErrormessage, and returns null on a closed connection, a 32-bit process on a 64-bit
 * OS, an empty result or any exception. Every exit after the first check closes lobranomex.gcConn,
 * so the caller must reopen the connection before the next call.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Oracle.DataAccess.Client;
using System.Diagnostics;

using Velmera;
using Brokerage;

namespace beneficiaryholding
{
	public partial class benholding
	{

		public DataTable getDematholding(int tnAngleselection, int tnEntireexchange, string tcExchangecode, DateTime tdHoldingupto, branomex lobranomex, string tcBeneficiaryfilter,
									int tnEntirebranch, string tcBranchfilter, int tnEntireregion, string tcRegionfilter, int tnEntirezone, string tcZonefilter)
		{

            string lcSqlstatement = string.Empty;

			try
			{
                // The open connection is a precondition. Here nothing is closed because nothing is
                // open.
                if (lobranomex.gcConn.State != ConnectionState.Open)
                {
                    lobranomex.gcErrormessage = "Clarify - Error, Please check once with RTA.";
                    return null;
                }

                // A 32-bit process on a 64-bit OS is rejected before any query is built. A 64-bit
                // process, or any process on a 32-bit OS, passes.
                if ((System.Environment.Is64BitOperatingSystem))
                {
                    if ((!System.Environment.Is64BitProcess))
                    {
                        lobranomex.gcErrormessage = "Clarify - Version Mismatch Error";
                        if (lobranomex.gcConn.State == ConnectionState.Open)
                            lobranomex.gcConn.Close();
                        return null;

                    }
                }

                DataTable loDatatable = new DataTable();

                // Both fragments stay empty unless the branch id starts with "D" and is not
                // "D000". In that case no branch or group restriction is added from lobranomex.
                string lcSubbranchstatement = "";
                string lcGroupstatement = "";
                if (lobranomex.gcBranchid.Substring(0, 1) == "D") // Means ho user
                {
                    if (lobranomex.gcBranchid != "D000")
                    {
                        if (lobranomex.gnSubho == 1) // Means we need to ignore current branch & need to consider all the subsequent braches
                        {
                            int i = 0;
                            // The opening fragment comes from resource 340. Each sub-branch then
                            // adds one OR term with quotes doubled for the SQL literal. The
                            // closing ")" is appended only when the next entry is blank, and the
                            // loop stops there. For example, ["B1","B2",""] gives terms for B1 and
                            // B2, then ")" after B2.
                            lcSubbranchstatement = ResourceStringTable.ReadString(340);
                            for (i = 0; (i <= lobranomex.gaSubbranchho.Length - 1) ; i++)
                            {
                                lcSubbranchstatement = lcSubbranchstatement + " or trim(MCH_BRANCH)='" + lobranomex.gaSubbranchho[i].Replace("'", "''") + "' ";
                                if ((i + 1) <= (lobranomex.gaSubbranchho.Length - 1))
                                {
                                    if (lobranomex.gaSubbranchho[(i + 1)].Trim() != string.Empty)
                                    {
                                        lcSubbranchstatement = lcSubbranchstatement + "";
                                    }
                                    else
                                    {
                                        lcSubbranchstatement = lcSubbranchstatement + ")";
                                        break;
                                    }
                                }
                            }

                            // Relationship filtering is part of this test, but it has no branch of
                            // its own below. It therefore lands in the final else and matches on
                            // client code.
                            if ((lobranomex.gnFamilyfilter == 1) || (lobranomex.gnSubFamilyfilter == 1) || (lobranomex.gnDealerfilter == 1) || (lobranomex.gnTeamleaderfilter == 1) || (lobranomex.gnIntroducerfilter == 1)
                            || (lobranomex.gnRelationshipfilter == 1) || (lobranomex.gnCurDealerfilter == 1))
                            {
                                i = 0;
                                // Seeding with "1 = 0" makes the OR chain start false, so only the
                                // appended terms can match. If the array is empty, the clause
                                // matches nothing.
                                lcGroupstatement = lcGroupstatement + " and (1 = 0 ";
                                for (i = 0; (i <= lobranomex.gaSubbranchcode.Length - 1) ; i++)
                                {
                                    // Only the first set flag in this order picks the column:
                                    // family, sub-family, dealer, current dealer, team leader,
                                    // introducer, then client code. The same column is used for
                                    // every entry.
                                    if (lobranomex.gnFamilyfilter == 1)
                                    {
                                        lcGroupstatement = lcGroupstatement + " or PPF_FAMILYCODE ='" + lobranomex.gaSubbranchcode[i].Replace("'", "''") + "' ";
                                    }
                                    else if (lobranomex.gnSubFamilyfilter == 1)
                                    {
                                        lcGroupstatement = lcGroupstatement + " or PPF_SUBFAMILYCODE ='" + lobranomex.gaSubbranchcode[i].Replace("'", "''") + "' ";
                                    }
                                    else if (lobranomex.gnDealerfilter == 1)
                                    {
                                        lcGroupstatement = lcGroupstatement + " or PPD_DEALERRELATIONCODE ='" + lobranomex.gaSubbranchcode[i].Replace("'", "''") + "' ";
                                    }
                                    else if (lobranomex.gnCurDealerfilter == 1)
                                    {
                                        lcGroupstatement = lcGroupstatement + " or clients.ifn_deal_id ='" + lobranomex.gaSubbranchcode[i].Replace("'", "''") + "' ";
                                    }
                                    else if (lobranomex.gnTeamleaderfilter == 1)
                                    {
                                        lcGroupstatement = lcGroupstatement + " or PPD_DEALTEAMCODE ='" + lobranomex.gaSubbranchcode[i].Replace("'", "''") + "' ";
                                    }
                                    else if (lobranomex.gnIntroducerfilter == 1)
                                    {
                                        lcGroupstatement = lcGroupstatement + " or PPD_INTBROKERCODE ='" + lobranomex.gaSubbranchcode[i].Replace("'", "''") + "' ";
                                    }
                                    else
                                    {
                                        lcGroupstatement = lcGroupstatement + " or clients.AMC_CLIENT_CODE ='" + lobranomex.gaSubbranchcode[i].Replace("'", "''") + "' ";
                                    }

                                    // The closing parenthesis follows the same blank-successor
                                    // rule as the sub-branch loop.
                                    if ((i + 1) <= (lobranomex.gaSubbranchcode.Length - 1))
                                    {
                                        if (lobranomex.gaSubbranchcode[(i + 1)].Trim() != string.Empty)
                                        {
                                            lcGroupstatement = lcGroupstatement + "";
                                        }
                                        else
                                        {
                                            lcGroupstatement = lcGroupstatement + ")";
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            // When gnSubho is not 1, the restriction is just the user's own branch
                            // code.
                            lcSubbranchstatement = " and MCH_BRANCH ='" + lobranomex.gcBranchcode + "' ";
                        }
                    }
                }

                string lcBranch = string.Empty;
                // A value of 0 means "restrict to the given list". Any other value leaves the
                // fragment empty. The filter text is placed inside IN ( ... ) with single quotes
                // doubled.
                if (tnEntirebranch == 0)
                    lcBranch = " and (MCH_BRANCH in ( " + tcBranchfilter.Replace("'", "''") + " ) ) ";

                string lcReg = string.Empty;
                if (tnEntireregion == 0)
                    lcReg = " and (MCH_REGION in ( " + tcRegionfilter.Replace("'", "''") + " ) ) ";

                string lcZon = string.Empty;
                if (tnEntirezone == 0)
                    lcZon = " and (MCH_ZONE in ( " + tcZonefilter.Replace("'", "''") + " ) ) ";

                string lcExc = "";
                // The exchange restriction matches on isd_icode, falling back to MCH_ISIN when
                // that is null. Resource 1158 supplies the text that follows the list.
                if (tnEntireexchange == 0)
                    lcExc = lcExc + " and ((NVL(isd_icode,MCH_ISIN) in ( " + tcExchangecode.Replace("'", "''") + ResourceStringTable.ReadString(1158);

                // Fragments are appended in array order, and that order is the SQL text order. A
                // repeated id inserts the same fragment again at that point.
                foreach (int lnPartid in new int[] { 1165, 1204, 1287, 1370, 1465, 1540, 1623, 1698, 1789, 1880,
                                                     2016, 2178, 2346, 2504, 2682, 2016, 2178, 2346, 2818, 2970,
                                                     3130, 3296, 3448, 3604, 3758, 3960, 4069, 4203, 4343, 4473,
                                                     4596, 4203, 4730, 4343, 4855, 4982, 5194, 4069, 4203, 4343,
                                                     4473, 4596, 4203, 4730, 4343, 4855, 5303, 5517 })
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(lnPartid);

                // The firm number is closed with a quote here and at each later firm-number
                // insertion. Each insertion follows a different fragment.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(5622) + lobranomex.gcFirmnumber + "' ";
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(5697);
                // The sub-branch and exchange fragments are placed together after resource 5820.
                // The beneficiary filter follows resource 5933 verbatim, without quote doubling.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(5820) + lcSubbranchstatement + lcExc;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(5933) + tcBeneficiaryfilter;
                // The invariant culture keeps the month abbreviation in English whatever the
                // machine culture is. That matches Oracle's dd/MON/yyyy mask. The "- mch_trx_date
                // >= 0" test keeps transactions dated on or before the holding date.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(6038) + tdHoldingupto.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/MON/yyyy')" + " - mch_trx_date >= 0 ";

                foreach (int lnPartid in new int[] { 6191, 6256, 6321, 6392, 6453, 6514, 6571, 6658, 6747, 6846,
                                                     6943, 7042, 7125, 7200, 7287, 7370, 7463, 7572, 7689, 7792,
                                                     7887, 7994, 8087, 8192, 8285, 8370, 8457, 8490, 8581, 8634,
                                                     8780, 8956, 9011, 9104, 9151, 8581, 9190, 9346, 8956, 9534,
                                                     9637, 9688, 9743, 9788, 9891, 9948, 10098, 10278, 10345, 10450,
                                                     10509, 10560, 10621, 10785, 10981, 11044, 10450, 11155, 11278, 9743,
                                                     9788, 10560, 11426, 11580, 10278, 11764, 10450, 10509, 9891, 10621,
                                                     10785, 10278, 11044, 11865, 11920, 12070, 12151, 9743, 9788, 9891,
                                                     9948, 10098, 10278, 10345, 10450, 10509, 10560, 10621, 10785, 10981,
                                                     11044, 10450, 11155, 12248, 9743, 9788, 10560, 11426, 11580, 10278,
                                                     11764, 10450, 10509, 9891, 10621, 10785, 10278, 11044, 11865, 12446,
                                                     12646, 12773, 12907, 12952 })
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(lnPartid);

                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13013) + lobranomex.gcFirmnumber + "' ";
                // The group restriction built above is inserted here, after resource 13094. The
                // financial year sits between fragments 13211 and 13298.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13094) + lcGroupstatement;
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13211) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13301);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13370) + lobranomex.gcFirmnumber + "' ";
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13453);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13570);
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(13641) + lobranomex.gcFirmnumber + "' ";

                foreach (int lnPartid in new int[] { 13722, 13825, 13924, 14054, 14179, 14306 })
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(lnPartid);

                // The holding-date cutoff is applied a second time, in a later part of the query,
                // with the same format.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(14423) + tdHoldingupto.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "','dd/MON/yyyy')" + " - mch_trx_date >= 0 ";
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(14526) + lobranomex.gcFirmnumber + "' ";

                foreach (int lnPartid in new int[] { 14617, 14700, 14811, 14914, 15033, 15165, 15282, 15397, 15547, 15681,
                                                     15758, 15910, 15987, 16062 })
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(lnPartid);

                // The zone, region and branch IN clauses are appended in that order after resource
                // 16226. Each is empty when its entire-flag is non-zero.
                lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(16226) + lcZon + lcReg + lcBranch;

                foreach (int lnPartid in new int[] { 16299, 16322, 16381, 16436, 16489, 16540 })
                    lcSqlstatement = lcSqlstatement + ResourceStringTable.ReadString(lnPartid);


                // The adapter is stored on lobranomex, so it remains reachable there after this
                // method returns.
                lobranomex.moDataadapter = new OracleDataAdapter(lcSqlstatement, lobranomex.gcConn);

                lobranomex.moDataadapter.Fill(loDatatable);

                // An empty result returns null, the same as a failure. Callers can tell the two
                // apart only by gcErrormessage.
                if (loDatatable.Rows.Count == 0)
                {
                    lobranomex.gcErrormessage = "Clarify - No data to display";
                    if (lobranomex.gcConn.State == ConnectionState.Open)
                        lobranomex.gcConn.Close();
                    return null;
                }

                // On success the message carries the row count, for example "Clarify - Total no of
                // rows retrieved 42".
                lobranomex.gcErrormessage = "Clarify - Total no of rows retrieved "+ Convert.ToString(loDatatable.Rows.Count);

                // The connection is closed even on success, so the caller must reopen it for the
                // next query.
                if (lobranomex.gcConn.State == ConnectionState.Open)
                    lobranomex.gcConn.Close();

				return loDatatable;

			}

			catch (Exception eLoadexception)
			{

                int nErrlinenumber = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(eLoadexception.StackTrace, @"(?<=.cs:)([0-9]*)"))
                    if (System.Text.RegularExpressions.Regex.Match(eLoadexception.StackTrace, @"(?<=.cs:)([0-9]*)").Index > 0)
                        int.TryParse(System.Text.RegularExpressions.Regex.Match(eLoadexception.StackTrace, @"(?<=\.cs:[^0-9\r\n]*)[0-9]+").Value, out nErrlinenumber);
                lobranomex.gcErrormessage = "Clarify - " + eLoadexception.Message 
                    + Environment.NewLine + "Error Occured in " + System.Reflection.MethodBase.GetCurrentMethod().Name
                    + "\nLine Number " + nErrlinenumber;
				if (lobranomex.gcConn.State == ConnectionState.Open)
					lobranomex.gcConn.Close();
                
                // The log receives the SQL text built so far. If the failure happened mid-build,
                // that text is partial. The user id and login IP are joined into one argument.
                lobranomex.WriteToErrorLog("Creating Application Data" + System.Reflection.MethodBase.GetCurrentMethod().Name, eLoadexception.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcSqlstatement);

				return null;
			}
            
		}
		       
	}
}
