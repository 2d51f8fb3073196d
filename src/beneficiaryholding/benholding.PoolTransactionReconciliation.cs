/*
 * Builds one reconciliation query from many ResourceStringTable entries, runs it on the Oracle
 * connection held by a branomex object, and returns the rows as a DataTable, or null on failure.
 * PoolTransactionReconciliation first checks the connection state and the process bitness. It then
 * derives branch and client filter fragments from the branomex fields. Next it picks one of four
 * query layouts by tnAngleselection and splices dates, firm number, financial year, the scrip
 * filter and those fragments into it, using AppendResourceStrings for runs of fixed text. Status
 * and error text go back through lobranomex.gcErrormessage.
 */
using System;
using System.Data;
using Brokerage;
using Velmera;
using Oracle.DataAccess.Client;

namespace beneficiaryholding
{
    public partial class benholding
    {
        
		/// <summary>
		/// Returns the filled table, or null when the connection is not open, when a 32-bit process
		/// runs on a 64-bit OS, or when any exception occurs; the reason is then in
		/// lobranomex.gcErrormessage. Every path from the bitness check onward closes
		/// lobranomex.gcConn, so a caller running several reports must reopen it before each call.
		/// tnAngleselection picks the layout (1 to 4), and a non-empty tcScripfilter adds a scrip
		/// condition in two places.
		/// </summary>
		public System.Data.DataTable PoolTransactionReconciliation(Int32 tnAngleselection, DateTime tdStartdate, DateTime tdEnddate, branomex lobranomex, string tcScripfilter)
		{
			string lcSql = string.Empty;
			DataTable loDataTable;
			string lcSubbranchho = "";
			string lcSubbranchcode = "";
			Int32 lnLinenumber;
			Int32 li;

			try
			{
				//checking connection already opened or not.
				if (lobranomex.gcConn.State != ConnectionState.Open)
				{
					// Returns without closing anything, since the connection is not open, and
					// nothing is logged on this path.
					lobranomex.gcErrormessage = ResourceStringTable.ReadString(1);
					return null;
				}

				//CHECKING WHETHER THE SERVER IS 64 BIT SERER OR NOT.
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
				{
					// The connection is closed before refusing, so the caller gets it back closed.
					lobranomex.gcErrormessage = ResourceStringTable.ReadString(205);
					if (lobranomex.gcConn.State == ConnectionState.Open)
					{lobranomex.gcConn.Close();}
					return null;
				}

				loDataTable = new System.Data.DataTable();
				lcSubbranchho = "";
				lcSubbranchcode = "";

				// Branch fragments are built only when the first character of gcBranchid matches
				// resource 326 and the whole id differs from resource 329; otherwise lcSubbranchho
				// and lcSubbranchcode stay empty and add nothing to the query. An empty gcBranchid
				// makes Substring(0, 1) throw ArgumentOutOfRangeException, which the catch block
				// turns into a null result.
				if (lobranomex.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
				{
					if (lobranomex.gcBranchid != ResourceStringTable.ReadString(329))
					{
						if (lobranomex.gnSubho == 1)
						{
							li = 0;
							lcSubbranchho = ResourceStringTable.ReadString(340);
							// After the opening text from resource 340, each sub-branch head sits
							// between resources 355 and 386. The loop looks one slot ahead: a
							// non-blank next entry adds separator 391, and a blank one adds
							// closing text 400 and stops, so a blank slot marks the end of the
							// list. Example with gaSubbranchho = {"A","B",""}: 340 + 355 A 386 +
							// 391 + 355 B 386 + 400.
							for (li = 0; li <= lobranomex.gaSubbranchho.Length - 1; li++)
							{
								lcSubbranchho += ResourceStringTable.ReadString(355) + lobranomex.gaSubbranchho[li] + ResourceStringTable.ReadString(386);
								if ((li + 1) <= (lobranomex.gaSubbranchho.Length - 1))
								{
									if (lobranomex.gaSubbranchho[li + 1].Trim() != string.Empty)
									{
										lcSubbranchho += ResourceStringTable.ReadString(391);
									}
									else
									{
										lcSubbranchho += ResourceStringTable.ReadString(400);
										break;
									}
								}
							}
							// Any of seven flags switches on the client fragment;
							// gnRelationshipfilter has no branch of its own below and reaches the
							// final else. The fragment is built only on the gnSubho == 1 path, so
							// a single-branch user never gets it.
							if (lobranomex.gnFamilyfilter == 1 || lobranomex.gnSubFamilyfilter == 1 || lobranomex.gnDealerfilter == 1 || lobranomex.gnTeamleaderfilter == 1 || lobranomex.gnIntroducerfilter == 1 || lobranomex.gnRelationshipfilter == 1 || lobranomex.gnCurDealerfilter == 1)
							{
								li = 0;
								lcSubbranchcode += ResourceStringTable.ReadString(403);
								for (li = 0; li <= lobranomex.gaSubbranchcode.Length - 1; li++)
								{
									// The first set flag in this chain decides the prefix for
									// every entry: family, sub-family, dealer, current dealer,
									// team leader, introducer, then fallback 672. This order
									// differs from the condition above: with both
									// gnTeamleaderfilter and gnCurDealerfilter set, prefix 529
									// wins. Separators and the early stop at a blank entry work as
									// for the sub-branch heads.
									if (lobranomex.gnFamilyfilter == 1)
									{
										lcSubbranchcode += ResourceStringTable.ReadString(416) + lobranomex.gaSubbranchcode[li] + ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnSubFamilyfilter == 1)
									{
										lcSubbranchcode += ResourceStringTable.ReadString(449) + lobranomex.gaSubbranchcode[li] + ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnDealerfilter == 1)
									{
										lcSubbranchcode += ResourceStringTable.ReadString(488) + lobranomex.gaSubbranchcode[li] + ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnCurDealerfilter == 1)
									{
										lcSubbranchcode += ResourceStringTable.ReadString(529) + lobranomex.gaSubbranchcode[li] + ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnTeamleaderfilter == 1)
									{
										lcSubbranchcode += ResourceStringTable.ReadString(578) + lobranomex.gaSubbranchcode[li] + ResourceStringTable.ReadString(386);
									}
									else if (lobranomex.gnIntroducerfilter == 1)
									{
										lcSubbranchcode += ResourceStringTable.ReadString(621) + lobranomex.gaSubbranchcode[li] + ResourceStringTable.ReadString(386);
									}
									else
									{
										lcSubbranchcode += ResourceStringTable.ReadString(672) + lobranomex.gaSubbranchcode[li] + ResourceStringTable.ReadString(386);
									}

									if ((li + 1) <= (lobranomex.gaSubbranchcode.Length - 1))
									{
										if (lobranomex.gaSubbranchcode[li + 1].Trim() != string.Empty)
										{
											lcSubbranchcode += ResourceStringTable.ReadString(391);
										}
										else
										{
											lcSubbranchcode += ResourceStringTable.ReadString(400);
											break;
										}
									}
								}
							}
						}
						else
						{
							// With gnSubho not 1, lcSubbranchho holds the single gcBranchcode
							// between resources 727 and 386, and lcSubbranchcode stays empty.
							lcSubbranchho = ResourceStringTable.ReadString(727) + lobranomex.gcBranchcode + ResourceStringTable.ReadString(386);
						}
					}
				}
				lcSql = string.Empty;
				// All four layouts splice their values in the same order: end date, start date,
				// firm number, optional scrip filter, then financial year as text, firm number and
				// financial year as number. These are followed by end and start dates again, the
				// optional scrip filter, and the firm number several times, once with the branch
				// fragments. Only the resource ids around them differ. A tnAngleselection outside
				// 1 to 4 leaves lcSql empty, and that empty text is still handed to the adapter.
				switch (tnAngleselection)
				{
					case 1:
						lcSql = AppendResourceStrings(lcSql, 97379, 135958, 97959, 1465, 136041, 1287, 1370, 136124, 136207, 97414, 97489, 136282, 136385, 136484, 136587, 136650, 136796);
						// Dates use the pattern from resource 6135 under InvariantCulture, so the
						// text does not change with the thread's culture settings, and are closed
						// by resource 6156. The end date comes before the start date here and
						// again further down.
						lcSql += ResourceStringTable.ReadString(136875) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(136968) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(137061);
						lcSql += ResourceStringTable.ReadString(137227) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						// Added only when tcScripfilter is non-empty; the resource 809 text inside
						// it becomes resource 16936 here and resource 141425 in the second
						// occurrence further down.
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(137306) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 137371, 137480, 137587, 137674, 137749, 137826, 137863, 137970, 138093, 138208, 138319, 138426, 138533, 138656, 138771, 138894, 139021, 139128, 139167, 139292, 139351, 139396, 139455, 139528, 139706);
						lcSql += ResourceStringTable.ReadString(139874) + lobranomex.gcFinancialyear + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 139981, 140149);
						lcSql += ResourceStringTable.ReadString(140327) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						// The financial year is spliced twice in two forms: gcFinancialyear
						// wrapped like the firm number, and gnFinancialyear followed by resource
						// 13298.
						lcSql += ResourceStringTable.ReadString(140428) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(140533) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(140648) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql = AppendResourceStrings(lcSql, 140763, 140858, 140998, 141164);
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(141338) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(141425)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 141490, 141527, 141612, 141705, 141843, 46908, 141985, 117191, 36063, 36138, 36205, 36284, 36359, 36444, 36545, 142074, 142238, 142406, 142495, 142592, 142689, 142772, 142847, 142928, 46831, 143025, 143106, 143197, 143292, 143383, 143474, 143555, 143632, 24933, 143705, 143901, 144101, 144355, 144482, 25179, 144521, 144560, 144611, 144664, 144737, 144869, 145001);
						lcSql += ResourceStringTable.ReadString(91796) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 145082, 145246);
						lcSql += ResourceStringTable.ReadString(87458) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 145323, 145430);
						// The branch fragments go straight after this firm-number clause. When the
						// branch check failed, both are empty and only the firm restriction
						// remains here.
						lcSql += ResourceStringTable.ReadString(145511) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSubbranchho + lcSubbranchcode;
						lcSql = AppendResourceStrings(lcSql, 145588, 145689, 145808);
						lcSql += ResourceStringTable.ReadString(145891) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 145970, 146071, 91503, 16436, 146178);
						break;
					case 2:
						lcSql = AppendResourceStrings(lcSql, 97379, 135958, 97959, 1465, 136041, 1287, 1370, 136124, 146312, 97414, 97489, 136282, 136385, 136484, 146391, 146464, 146549, 146668, 146779, 146890, 146997, 147104, 147225, 147328, 147433, 147548, 146391, 146464, 146549, 146668, 146779, 146890, 146997, 147104, 147225, 147692, 136796);
						lcSql += ResourceStringTable.ReadString(147826) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(147927) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(137061);
						lcSql += ResourceStringTable.ReadString(137227) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(137306) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 137674, 148028, 148101, 148214, 137587, 148325, 100785, 148382, 148435, 100606, 100543, 148492, 100335, 100388, 148549, 148616, 148683, 148746, 148771, 148822, 148865, 148914, 137863, 137970, 138093, 138208, 138319, 138426, 138533, 138656, 138771, 138894, 139021, 139128, 139167, 139292, 139351, 139396, 148941, 149016, 149105, 149247, 149391, 149533, 149683, 149829, 149987, 150135, 150277, 149016, 149105, 149247, 149391, 149533, 149683, 149829, 150453, 139528, 139706);
						lcSql += ResourceStringTable.ReadString(139874) + lobranomex.gcFinancialyear + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 139981, 140149);
						lcSql += ResourceStringTable.ReadString(140327) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(140428) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(140533) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(140648) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(150625);
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(141338) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(141425)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 150720, 141490, 141527, 150858, 150949, 150964, 151102, 151252, 151325, 151467, 151633, 151773, 151911, 151986, 152071, 152158, 152229, 152292, 152367, 152438, 152519, 152616, 152721, 152780, 152847, 152942, 153096, 153161, 153240, 153388, 153528, 153593, 153676, 153697, 153845, 153991, 154129, 154156, 154187, 154234, 154327, 154378, 154465, 154576, 154687, 154802, 154913, 155032, 155164, 155338, 155492, 145001);
						lcSql += ResourceStringTable.ReadString(91796) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 155638, 145246);
						lcSql += ResourceStringTable.ReadString(87458) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 145323, 145430);
						lcSql += ResourceStringTable.ReadString(145511) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSubbranchho + lcSubbranchcode;
						lcSql = AppendResourceStrings(lcSql, 155804, 155966, 91503, 156142, 156259, 156314, 16436, 156433);
						break;
					case 3:
						lcSql = AppendResourceStrings(lcSql, 97379, 135958, 97959, 1465, 136041, 1287, 1370, 136124, 146312, 97414, 97489, 136282, 136385, 136484, 156494, 146391, 146464, 146549, 146668, 146779, 146890, 146997, 147225, 156599, 156706, 147433, 147548, 146391, 146464, 146549, 146668, 146779, 146890, 146997, 147225, 156599, 156706, 156825, 136796);
						lcSql += ResourceStringTable.ReadString(147826) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(147927) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(137061);
						lcSql += ResourceStringTable.ReadString(137227) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(137306) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 137674, 148028, 148101, 148214, 156914, 148325, 100785, 148382, 148435, 100606, 100543, 148492, 100335, 100388, 148549, 157001, 148616, 148683, 148746, 148771, 148822, 148865, 148914, 137863, 137970, 138093, 138208, 138319, 138426, 138533, 138656, 138771, 138894, 139021, 139128, 139167, 139292, 139351, 139396, 148941, 149016, 149105, 149247, 149391, 149533, 149683, 157068, 157218, 150135, 150277, 149016, 149105, 149247, 149391, 149533, 149683, 157068, 157374, 139528, 139706);
						lcSql += ResourceStringTable.ReadString(139874) + lobranomex.gcFinancialyear + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 139981, 140149);
						lcSql += ResourceStringTable.ReadString(140327) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(140428) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(140533) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(140648) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(150625);
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(141338) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(141425)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 157554, 141490, 141527, 150858, 150949, 150964, 151102, 151252, 151325, 151633, 151773, 151911, 151986, 152071, 152158, 152229, 152292, 152367, 152438, 152519, 152616, 152721, 152780, 157690, 152847, 152942, 153096, 153161, 153240, 153388, 153528, 153593, 153676, 153697, 153845, 153991, 154129, 154156, 154187, 154234, 154327, 154378, 154465, 154576, 154687, 154802, 154913, 157858, 157992, 158180, 155338, 155492, 145001);
						lcSql += ResourceStringTable.ReadString(91796) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 155638, 145246);
						lcSql += ResourceStringTable.ReadString(87458) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 145323, 145430);
						lcSql += ResourceStringTable.ReadString(145511) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSubbranchho + lcSubbranchcode;
						lcSql = AppendResourceStrings(lcSql, 155804, 155966, 91503, 158372, 156259, 156314, 16436, 156433);
						break;
					case 4:
						lcSql = AppendResourceStrings(lcSql, 158491, 135958, 97959, 1465, 136041, 1287, 1370, 136124, 158526, 97414, 97489, 158611, 136282, 136385, 5194, 158716, 158860, 158996, 159132, 159264, 159396, 159542, 159669, 159799, 159939, 160115, 160188, 160297, 160443, 160581, 160719, 160853, 160987, 161135, 161265, 161425);
						lcSql += ResourceStringTable.ReadString(147826) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(147927) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(137061);
						lcSql += ResourceStringTable.ReadString(137227) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(137306) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(16936)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 137674, 161502, 148101, 148214, 156914, 148325, 100785, 148382, 148435, 100606, 100543, 148492, 100335, 100388, 148549, 148616, 148683, 148746, 148771, 148822, 148865, 161575, 137863, 137970, 138093, 138208, 138319, 138426, 138533, 138656, 138771, 138894, 139021, 139128, 139167, 139292, 139351, 139396, 148941, 161606, 161731, 161903, 162077, 162249, 162429, 162605, 162791, 162963, 161606, 161731, 163169, 163343, 163515, 162429, 163695, 139528, 139706);
						lcSql += ResourceStringTable.ReadString(139874) + lobranomex.gcFinancialyear + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 139981, 140149);
						lcSql += ResourceStringTable.ReadString(140327) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql += ResourceStringTable.ReadString(140428) + lobranomex.gnFinancialyear + ResourceStringTable.ReadString(13298);
						lcSql += ResourceStringTable.ReadString(140533) + tdEnddate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(140648) + tdStartdate.ToString(ResourceStringTable.ReadString(6135), System.Globalization.CultureInfo.InvariantCulture) + ResourceStringTable.ReadString(6156);
						lcSql += ResourceStringTable.ReadString(140763);
						if (!string.IsNullOrEmpty(tcScripfilter))
						{
							lcSql += ResourceStringTable.ReadString(141338) + tcScripfilter.Replace(ResourceStringTable.ReadString(809), ResourceStringTable.ReadString(141425)) + ResourceStringTable.ReadString(1158);
						}
						lcSql = AppendResourceStrings(lcSql, 163905, 164049, 164219, 141490, 141527, 150858, 164399, 164541, 46831, 164695, 164841, 165013, 46908, 141985, 117191, 36063, 36138, 36205, 36284, 36359, 36444, 36545, 165159, 165301, 165451, 165520, 165603, 165755, 165899, 165968, 24933, 166055, 166209, 166359, 166517, 166661, 166694, 166731, 166780, 154327, 154378, 154465, 154576, 154687, 154802, 166881, 167000, 167134, 167288, 145001);
						lcSql += ResourceStringTable.ReadString(91796) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 155638, 145246);
						lcSql += ResourceStringTable.ReadString(87458) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386);
						lcSql = AppendResourceStrings(lcSql, 145323, 145430);
						lcSql += ResourceStringTable.ReadString(145511) + lobranomex.gcFirmnumber + ResourceStringTable.ReadString(386) + lcSubbranchho + lcSubbranchcode;
						lcSql = AppendResourceStrings(lcSql, 155804, 155966, 91503, 156142, 167434, 167487, 16436, 156433);
						break;
				}

				// The adapter is kept on lobranomex.moDataadapter, replacing any adapter an
				// earlier call left there; Fill runs lcSql on gcConn and loads the returned rows
				// into loDataTable.
				lobranomex.moDataadapter = new OracleDataAdapter(lcSql, lobranomex.gcConn);
				lobranomex.moDataadapter.Fill(loDataTable);
				// On success gcErrormessage still gets text: resource 16686 followed by the row
				// count, e.g. 42 rows appends "42".
				lobranomex.gcErrormessage = ResourceStringTable.ReadString(16686) + System.Convert.ToString(loDataTable.Rows.Count);

				if (lobranomex.gcConn.State == ConnectionState.Open)
				{
					lobranomex.gcConn.Close();
				}
				return loDataTable;
			}
			catch (Exception ex)
			{
				// Recovers a line number only when the resource 16693 pattern matches the stack
				// trace at a position above 0. The text from six characters past the first
				// resource 16704 occurrence is read by Val, which takes the leading number;
				// otherwise lnLinenumber stays 0.
				lnLinenumber = 0;
				if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ResourceStringTable.ReadString(16693)))
				{if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
				{lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6)));}}
				// Combines the exception text, the method name taken by reflection and the
				// recovered line number between fixed resource texts.
				lobranomex.gcErrormessage = ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(16783) + lnLinenumber;

				//checking connection already opened or not.
				if (lobranomex.gcConn.State == ConnectionState.Open)
				{
					lobranomex.gcConn.Close();
				}
				// The log entry receives the stack trace, the composed message and the firm
				// number. It also gets the user id and login address joined without a separator,
				// plus lcSql as far as it had been built when the exception happened.
				lobranomex.WriteToErrorLog(ResourceStringTable.ReadString(167604) + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.StackTrace, lobranomex.gcErrormessage
								, lobranomex.gcFirmnumber, lobranomex.gcUserid + lobranomex.gcLoginipaddress, lcSql);
				return null;
			}
		}

		/// <summary>
		/// Appends the resource text for each id to tcSql in the given order and returns the
		/// result; repeated ids are read again each time, and an empty id list returns tcSql
		/// unchanged. Example: ids 1465, 1287 give tcSql + text(1465) + text(1287).
		/// </summary>
		private static string AppendResourceStrings(string tcSql, params int[] taIds)
		{
			foreach (int lnId in taIds)
			{
				tcSql += ResourceStringTable.ReadString(lnId);
			}
			return tcSql;
		}
	}
}
