/*
 * Builds two Oracle queries over turnover data and runs each through the connection held by the
 * passed Velmera.branomex object. Each query is made by joining text fragments from
 * ResourceStringTable with filters built from the caller's flags, codes, settlement numbers and
 * dates. Rows land in the private foTurnoverTable and refundTurnoverTable fields, and the row
 * count or error text is left in the object's gcErrormessage, so callers read shared state after a
 * call instead of a return value. A flag value of 0 switches a filter on, and code values pass
 * through EscapeSqlLiteral before being quoted. Exceptions are caught, not rethrown: the message,
 * a parsed line number and the SQL text are written to the object's error log.
 */
#region "Comments"

using System;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Chilkat;
using Oracle.DataAccess.Client;
using Brokerage;


#endregion

namespace Turnoverdetails
{
	public partial class Turnover
	{
		// To Get the Turnover details for futures and Options

		private DataTable foTurnoverTable;
		/// <summary>
		/// Holds the rows of the last successful getTurnoverrefund call; a failed call leaves the
		/// earlier table in place, as foTurnoverTable does for getTurnoverforfo.
		/// </summary>
		private DataTable refundTurnoverTable;

		/// <summary>
		/// Each filter fragment is built separately and is empty when switched off; the fragments
		/// are joined into one statement whose shape depends on tnAngleselection, and the result is
		/// filled into foTurnoverTable.
		/// </summary>
		public void getTurnoverforfo(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, string tcFirmnumber, Velmera.branomex loVelmera)
		{
			// Declared outside the try so the catch block can log whatever SQL text had been built
			// when the failure happened.
			string lcSqlcmd = string.Empty;
			try
			{
				string lcTableprefix = null;

				// The table name is fixed, and the builders below splice it into the query at
				// several points.
				string lcTablename = "gttaxable_exposure_bm";
				string lcExchangestring = null;
				string lcBooktypestring = null;
				string lcSett = null;
				string lcFirmnumberstring = null;

				string lcDatestring = null;

				string lcinternalstring = null;
				// These clause fragments are read once and placed near the end of both query
				// shapes.
				string lcClauseone = ResourceStringTable.ReadString(387830);
				string lcClausetwo = ResourceStringTable.ReadString(387835);
				string lcCondition = null;
				string selectPeriod = null;
				string lcClosing = null;
				string selectMonth = null;

				DataTable loDataTable = new DataTable();

				string lcSetofqueries = null;

				// The prefix is put in front of every column reference in the filters of this
				// method.
				lcTableprefix = ResourceStringTable.ReadString(387789);
				// A flag of 0 restricts the query to the escaped exchange code; any other value
				// leaves out the exchange filter.
				if (tnEntireexchange == 0)
				{
					lcExchangestring = ResourceStringTable.ReadString(287664) + lcTableprefix + ResourceStringTable.ReadString(387861) + EscapeSqlLiteral(tcExchangecode) + ResourceStringTable.ReadString(386);
				}
				else
				{
					lcExchangestring = "";
				}

				// Both flags must be 0, so a whole-exchange request drops the book type filter
				// even when tnEntirebooktype is 0.
				if (tnEntireexchange == 0 && tnEntirebooktype == 0)
				{
					lcBooktypestring = ResourceStringTable.ReadString(287664) + lcTableprefix + ResourceStringTable.ReadString(387895) + EscapeSqlLiteral(tcBooktypecode) + ResourceStringTable.ReadString(386);
				}
				else
				{
					lcBooktypestring = "";
				}

				lcSett = "";
				// The settlement filter is skipped for selection 11, for 6 and 206 of either sign,
				// and for 9 and 5009.
				if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11)
				{
					if (Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9 && tnAngleselection != 5009 && Math.Abs(tnAngleselection) != 206)
					{
						// Both bounds 0 mean no restriction; 4 and 4 give a single-value fragment;
						// 3 and 8, or 0 and 7, take the range branch with both bounds.
						if (tnStartsettlement == 0 && tnEndSettlement == 0)
						{
							lcSett = "";
						}
						else if (tnStartsettlement == tnEndSettlement)
						{
							lcSett = ResourceStringTable.ReadString(287664) + lcTableprefix + ResourceStringTable.ReadString(387914) + tnStartsettlement + ResourceStringTable.ReadString(13298);
						}
						else
						{
							lcSett = ResourceStringTable.ReadString(287664) + lcTableprefix + ResourceStringTable.ReadString(387931) + tnStartsettlement + ResourceStringTable.ReadString(287664) + lcTableprefix + ResourceStringTable.ReadString(387950) + tnEndSettlement + ResourceStringTable.ReadString(13298);
						}
					}
				}

				// Equal dates give a one-day fragment, otherwise a start-to-end range. Dates are
				// formatted with the invariant culture and a format read from the resource table,
				// so the text does not depend on the machine's regional settings.
				lcDatestring = "";
				if (Convert.ToString(tdStartdate) != null)
				{
					if (Convert.ToString(tdEnddate) != null)
					{
						if (tdStartdate == tdEnddate)
						{
							lcDatestring = ResourceStringTable.ReadString(13298) + lcTableprefix + ResourceStringTable.ReadString(387969) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
						}
						else
						{
							lcDatestring = ResourceStringTable.ReadString(13298) + lcTableprefix + ResourceStringTable.ReadString(388008) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(419211) + lcTableprefix + ResourceStringTable.ReadString(388090) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
						}
					}
				}

				// A value of 0 filters on the escaped firm number; any other value puts in the
				// plain resource fragment 13298 instead.
				lcFirmnumberstring = (tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(287664) + lcTableprefix + ResourceStringTable.ReadString(388131) + EscapeSqlLiteral(tcFirmnumber) + ResourceStringTable.ReadString(386) : ResourceStringTable.ReadString(13298));

				// Built with the table prefix twice and joined just before lcClosing at the end of
				// the statement.
				lcSetofqueries = ResourceStringTable.ReadString(287664) + lcTableprefix + ResourceStringTable.ReadString(419254) + lcTableprefix + ResourceStringTable.ReadString(419303);

				// The switch uses the absolute value, so -7 acts like 7. Any selection outside 7,
				// 207, 17 and 217 leaves these four fragments null, and C# concatenation turns
				// null into empty text. Selection 3, for example, builds the query without period,
				// closing, condition or internal text.
				switch (Math.Abs(tnAngleselection))
				{
					case 7:
					case 207:
					{
						selectPeriod = ResourceStringTable.ReadString(2536899);
						lcClosing = ResourceStringTable.ReadString(2537043);
						lcCondition = ResourceStringTable.ReadString(388548);
						lcinternalstring = ResourceStringTable.ReadString(453029);
						break;
					}
					case 17:
					case 217:
					{
						selectPeriod = ResourceStringTable.ReadString(2537112);
						lcClosing = ResourceStringTable.ReadString(2537244);
						lcCondition = ResourceStringTable.ReadString(2537313);
						lcinternalstring = ResourceStringTable.ReadString(344139);
						break;
					}
				}

				// The initial value is always replaced below: 7 and 207 take one month fragment,
				// and every other selection, 17 and 217 included, takes the other.
				selectMonth = ResourceStringTable.ReadString(13298);
				if (Math.Abs(tnAngleselection) == 7 || Math.Abs(tnAngleselection) == 207)
				{
					selectMonth = ResourceStringTable.ReadString(421394);
				}
				else
				{
					selectMonth = ResourceStringTable.ReadString(421487);
				}

				// The two shapes differ only in a few fragments: 2537470, 2537794, 2537990,
				// 2538071, 2538476, 2538720 and 2538843 here, against 2539500, 2539744, 2539865,
				// 2539986, 2540286, 2540490 and 2540613 in the else branch. The rest is identical,
				// so a change to shared parts must be made in both.
				if (Math.Abs(tnAngleselection) == 207 || Math.Abs(tnAngleselection) == 217)
				{
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(150949) + selectMonth + ResourceStringTable.ReadString(13298) + selectPeriod;
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537344) + lcTablename + ResourceStringTable.ReadString(2537459);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537470);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537794);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537875) + lcTablename + ResourceStringTable.ReadString(2537459);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537470);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537990);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(450443) + lcTablename + ResourceStringTable.ReadString(459161);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2538071);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(450443) + lcTablename + ResourceStringTable.ReadString(2538411);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2538476);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2538720);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2538476);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2538843);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(460888);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(461080) + lcTablename + ResourceStringTable.ReadString(460254);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(460367) + lcTablename + ResourceStringTable.ReadString(460529);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539007);
					// Filters join in a fixed order: condition, date, exchange, book type,
					// settlement and firm. The caller's tcMainstring and tcSubstring follow,
					// appended word for word with no escaping.
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(426978) + lcCondition + ResourceStringTable.ReadString(347967) + lcDatestring + lcExchangestring;
					lcSqlcmd = lcSqlcmd + lcBooktypestring + lcSett + lcFirmnumberstring;
					lcSqlcmd = lcSqlcmd + tcMainstring + tcSubstring + lcinternalstring + ResourceStringTable.ReadString(2539249) + lcClauseone + ResourceStringTable.ReadString(427126);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539350) + lcClausetwo + ResourceStringTable.ReadString(2539391) + lcSetofqueries + ResourceStringTable.ReadString(343987) + lcClosing;
				}
				else
				{
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(150949) + selectMonth + ResourceStringTable.ReadString(13298) + selectPeriod;
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537344) + lcTablename + ResourceStringTable.ReadString(2537459);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539500);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539744);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2537875) + lcTablename + ResourceStringTable.ReadString(2537459);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539500);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539865);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(450443) + lcTablename + ResourceStringTable.ReadString(459161);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539986);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(450443) + lcTablename + ResourceStringTable.ReadString(2538411);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2540286);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2540490);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2540286);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2540613);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(460888);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(461080) + lcTablename + ResourceStringTable.ReadString(460254);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(460367) + lcTablename + ResourceStringTable.ReadString(460529);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539007);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(426978) + lcCondition + ResourceStringTable.ReadString(347967) + lcDatestring + lcExchangestring;
					lcSqlcmd = lcSqlcmd + lcBooktypestring + lcSett + lcFirmnumberstring;
					lcSqlcmd = lcSqlcmd + tcMainstring + tcSubstring + lcinternalstring + ResourceStringTable.ReadString(2539249) + lcClauseone + ResourceStringTable.ReadString(427126);
					lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2539350) + lcClausetwo + ResourceStringTable.ReadString(2539391) + lcSetofqueries + ResourceStringTable.ReadString(343987) + lcClosing;
				}

				// The adapter is kept on the shared object. ADO.NET's Fill opens a closed
				// connection itself and closes it again afterwards.
				loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
				loVelmera.moDataadapter.Fill(loDataTable);
				// The field is assigned only after Fill returns, so an exception keeps the
				// previous table and gcErrormessage holds error text instead of a row count.
				loVelmera.gcErrormessage = "Rows Affected " + Convert.ToString(loDataTable.Rows.Count);
				foTurnoverTable = loDataTable;
			}
			catch (Exception e)
			{
				// The number is read from the stack trace just past the position of fragment 16704
				// plus six characters. Val parses the leading digits and gives 0 when there are
				// none. It stays 0 when "Line" is missing or found only at position 0.
				int lnLinenumber = 0;
				if (Regex.IsMatch(e.StackTrace, "Line"))
				{
					if (Regex.Match(e.StackTrace,"Line").Index > 0)
					{
						lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(e.StackTrace.Substring(e.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
					}
				}
				// The method name comes from reflection, so the message names the catching method
				// even if the call chain is deeper.
				loVelmera.gcErrormessage = "Error :" + e.Message + Environment.NewLine + "---------------\r\nError in Function : " + MethodBase.GetCurrentMethod().Name + " @ Line : " + lnLinenumber;
				// The full SQL and firm number are logged so the failing statement can be rerun as
				// it was built.
				loVelmera.WriteToErrorLog("getTurnoverforfo", e.StackTrace, loVelmera.gcErrormessage, tcFirmnumber, ResourceStringTable.ReadString(13298), lcSqlcmd);
			}
		}

		// To Get the Turnover details for refunded trades

		public void getTurnoverrefund(int tnEntireexchange, string tcExchangecode, int tnEntirebooktype, string tcBooktypecode, int tnStartsettlement, int tnEndSettlement, DateTime tdStartdate, DateTime tdEnddate, int tnIgnorefirmnumber, int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, int tnIgnoreexchange, int tnSebiturnover, int tnAdjustrefund, string tcFirmnumber, Velmera.branomex loVelmera)
		{
			// Uses the same filter pattern as getTurnoverforfo but with its own fragments and no
			// table prefix, and fills refundTurnoverTable with a single statement shape.
			string lcSqlcmd = string.Empty;

			try
			{
				string lcExchangestring = null;

				string lcBooktypestring = null;

				string lcSett = null;

				string lcFirmnumberstring = null;

				string lcDatestring = null;

				string lcColumns = null;
				string lcGroupby = null;

				DataTable loDataTable = new DataTable();

				// A flag of 0 adds the escaped exchange code; otherwise there is no exchange
				// filter.
				lcExchangestring = tnEntireexchange == 0 ? ResourceStringTable.ReadString(2540810) + EscapeSqlLiteral(tcExchangecode) + ResourceStringTable.ReadString(386) : "";

				if (tnEntireexchange == 0 && tnEntirebooktype == 0)
				{
					lcBooktypestring = ResourceStringTable.ReadString(2540867) + EscapeSqlLiteral(tcBooktypecode) + ResourceStringTable.ReadString(386);
				}
				else
				{
					lcBooktypestring = "";
				}

				lcSett = "";
				// Unlike getTurnoverforfo, selection 5009 is not excluded here, so 5009 with both
				// flags 0 and bounds 3 and 8 gets a settlement range in this query only.
				if (tnEntireexchange == 0 && tnEntirebooktype == 0 && tnAngleselection != 11 && Math.Abs(tnAngleselection) != 6 && tnAngleselection != 9)
				{
					if (Math.Abs(tnAngleselection) != 206)
					{
						if (tnStartsettlement == 0 && tnEndSettlement == 0)
						{
							lcSett = "";
						}
						else if (tnStartsettlement == tnEndSettlement)
						{
							lcSett = ResourceStringTable.ReadString(373344) + tnStartsettlement + ResourceStringTable.ReadString(13298);
						}
						else
						{
							lcSett = ResourceStringTable.ReadString(331383) + tnStartsettlement + ResourceStringTable.ReadString(331436) + tnEndSettlement + ResourceStringTable.ReadString(13298);
						}
					}
				}

				lcDatestring = "";

				// Equal dates use a single-day fragment; otherwise both bounds are written with
				// the same invariant-culture format.
				if (Convert.ToString(tdStartdate) != null && Convert.ToString(tdEnddate) != null)
				{
					if (tdStartdate == tdEnddate)
					{
						lcDatestring = ResourceStringTable.ReadString(330311) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314563);
					}
					else
					{
						lcDatestring = ResourceStringTable.ReadString(330695) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(373395) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(314681);
					}
				}
				// Here a nonzero flag gives empty text, where getTurnoverforfo puts in fragment
				// 13298.
				lcFirmnumberstring = tnIgnorefirmnumber == 0 ? ResourceStringTable.ReadString(331984) + EscapeSqlLiteral(tcFirmnumber) + ResourceStringTable.ReadString(386) : "";

				// Selections other than 7, 207, 17 and 217 leave the columns and grouping null, so
				// they join as empty text.
				int lnAngleselection = Math.Abs(tnAngleselection);
				if (lnAngleselection == 7 || lnAngleselection == 207)
				{
					lcColumns = ResourceStringTable.ReadString(375473);
					lcGroupby = ResourceStringTable.ReadString(375794);
				}
				else if (lnAngleselection == 17 || lnAngleselection == 217)
				{
					lcColumns = ResourceStringTable.ReadString(2540920);
					lcGroupby = ResourceStringTable.ReadString(377714);
				}

				// Order: column list, then the date filter, then the exchange, book type,
				// settlement and firm filters and the caller's two strings, then the grouping.
				lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(150949) + lcColumns + ResourceStringTable.ReadString(13298);
				lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(2541001) + lcDatestring;
				lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(13298) + lcExchangestring + lcBooktypestring + lcSett + lcFirmnumberstring + tcMainstring + tcSubstring;
				lcSqlcmd = lcSqlcmd + ResourceStringTable.ReadString(313858) + lcGroupby;

				loVelmera.moDataadapter = new OracleDataAdapter(lcSqlcmd, loVelmera.gcConn);
				loVelmera.moDataadapter.Fill(loDataTable);
				// Assigned right after Fill and before the row-count message, so a failure keeps
				// the earlier table.
				refundTurnoverTable = loDataTable;
				loVelmera.gcErrormessage = "Rows Affected " + Convert.ToString(loDataTable.Rows.Count);
			}
			catch (Exception e)
			{
				int lnLinenumber = 0;
				if (Regex.IsMatch(e.StackTrace, "Line"))
				{
					if (Regex.Match(e.StackTrace,"Line").Index > 0)
					{
						lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(e.StackTrace.Substring(e.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));
					}
				}
				loVelmera.gcErrormessage = "Error :" + e.Message + Environment.NewLine + "---------------\r\nError in Function : " + MethodBase.GetCurrentMethod().Name + " @ Line : " + lnLinenumber;
				loVelmera.WriteToErrorLog("getTurnoverrefund", e.StackTrace, loVelmera.gcErrormessage, tcFirmnumber, ResourceStringTable.ReadString(13298), lcSqlcmd);

			//Close the opened connection if any
				if (loVelmera.gcConn.State == ConnectionState.Open)
				{
					// Closes the shared connection on failure if it is still open, so later calls
					// start from a closed connection.
					loVelmera.gcConn.Close();
				}
			}
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside a quoted SQL literal: O'Neil becomes
		/// O''Neil. Null returns null, which concatenation writes as empty text.
		/// </summary>
		private static string EscapeSqlLiteral(string tcValue)
		{
			return tcValue == null ? null : tcValue.Replace("'", "''");
		}
	}
}
