/*
 * Builds one large Oracle query by joining text pieces read from ResourceStringTable with the
 * caller's two filter strings, the firm number and financial year held on loVelmera, an optional
 * branch and role restriction, and an optional internal code. It then runs the query with
 * OracleDataAdapter on loVelmera's connection and returns the rows as a DataTable. The connection
 * must already be open when Dematreversal is called, and each later exit closes it, so the caller
 * must reopen it before the next call. On a failed check, an empty result or an exception caught
 * by its handler, the method returns null and leaves a message in loVelmera.gcErrormessage.
 * Exceptions are also written to the error log together with the SQL text built so far.
 * EscapeSqlLiteral doubles single quotes in the values that are passed through it.
 */
using System;
using System.Data;
using System.Reflection;
using Oracle.DataAccess.Client;
using System.Text.RegularExpressions;
using Brokerage;

// Shortdelivery
namespace Shortage
{
    public partial class Shortdelivery
    {        
        #region DematReversalhides
        // @Accessible: Public
        // @Returns		: (i) System.Data.DataTable
        public System.Data.DataTable Dematreversal(int tnAngleselection, int tnDatasessionid, string tcBackend, string tcMainstring, string tcSubstring, string tcInternalfilter, string tcDematsettlementfilter, Velmera.branomex loVelmera, AldeRia.branomex loAldeRia, string tcInternalcode)
        {
            // The query text starts as null rather than empty. C# concatenation treats null as an
            // empty string, so the first append yields just that piece. If an exception is thrown
            // before anything is appended, the error log receives null as the SQL argument.
            string lcSqlselect = null;
            // These two fragments stay empty unless the login's branch id passes the checks below.
            // The branch fragment is spliced into the query twice, and the role-filter fragment
            // once.
            string lcSubmainstring = "";
            string lcSubinternalfilter = "";

            System.Data.DataTable loMasterdata;
            // Filled only in the catch block, with text cut from the exception's stack trace. It
            // stays empty when the pattern is not found.
            string lcLinenumber = "";

            try
            {
                // This is the only exit that does not close the connection, because it is not
                // open. Every later exit closes it, so the caller owns reopening it.
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // A 32-bit process running on a 64-bit operating system is rejected with message
                // 205 before any query is built.
                if (Environment.Is64BitOperatingSystem == true && Environment.Is64BitProcess != true)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(205);
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                // The internal filter is mandatory. Null or empty returns null with message
                // 1928465, and the connection is closed.
                if (String.IsNullOrEmpty(tcInternalfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1928465);
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                // The settlement filter is mandatory as well. Null or empty returns null with
                // message 1950370.
                if (String.IsNullOrEmpty(tcDematsettlementfilter))
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(1950370);
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                // Both fragments are cleared again, so each build starts with no branch or role
                // restriction.
                lcSubmainstring = String.Empty;
                lcSubinternalfilter = String.Empty;
                string lcSubangleselect = String.Empty;

                // The restriction applies only when the first character of gcBranchid equals piece
                // 326 and the whole id differs from piece 329. Otherwise both fragments stay
                // empty. An empty gcBranchid makes Substring throw, and a null one throws
                // NullReferenceException. Both are caught below and give null with an error
                // message.
                if (loVelmera.gcBranchid.Substring(0, 1) == ResourceStringTable.ReadString(326))
                {
                    if (loVelmera.gcBranchid != ResourceStringTable.ReadString(329))
                    {
                        // When gnSubho is 1, the branch list is built from every entry of
                        // gaSubbranchho and the role filters may add a second list. Otherwise only
                        // the login's own gcBranchcode is used.
                        if (loVelmera.gnSubho == 1)
                        {
                            // Subho, if login had to subho then all branches under that subho is mandatory.                            
                            int I;
                            // Both strings open with piece 403 and grow in step with the same
                            // separators. Their per-item prefixes differ (332775 against 92134),
                            // and only lcSubmainstring has its values passed through
                            // EscapeSqlLiteral.
                            lcSubangleselect = ResourceStringTable.ReadString(403);
                            lcSubmainstring = ResourceStringTable.ReadString(403);
                            // Worked trace for gaSubbranchho = {"A","B",""}. At I=0 item A is
                            // added, and since "B" is not blank, piece 391 follows. At I=1 item B
                            // is added, then "" is blank, so piece 400 is added and the loop
                            // breaks. An empty array leaves only piece 403, and a null array
                            // throws and is caught below.
                            for (I = 0; I <= loVelmera.gaSubbranchho.Length - 1; I++)
                            {
                                lcSubangleselect = lcSubangleselect + ResourceStringTable.ReadString(332775) + loVelmera.gaSubbranchho[I] + ResourceStringTable.ReadString(386);
                                lcSubmainstring = lcSubmainstring + ResourceStringTable.ReadString(92134) + EscapeSqlLiteral(loVelmera.gaSubbranchho[I]) + ResourceStringTable.ReadString(386);
                                // For the last array slot, (I + 1) is past the end, so nothing is
                                // appended after that item. A separator or closing piece is added
                                // only when a next slot exists.
                                if ((I + 1) <= loVelmera.gaSubbranchho.Length - 1)
                                {
                                    // A blank (after Trim) next entry ends the list. Entries after
                                    // the first blank are never read, and that blank entry itself
                                    // is never added.
                                    if (loVelmera.gaSubbranchho[I + 1].Trim() != String.Empty)
                                    {
                                        lcSubangleselect = lcSubangleselect + ResourceStringTable.ReadString(391);
                                        lcSubmainstring = lcSubmainstring + ResourceStringTable.ReadString(391);
                                    }
                                    else
                                    {
                                        lcSubangleselect = lcSubangleselect + ResourceStringTable.ReadString(400);
                                        lcSubmainstring = lcSubmainstring + ResourceStringTable.ReadString(400);
                                        break;
                                    }
                                }
                            }

                            // The role list is built only when at least one of these eight flags
                            // equals 1. The prefix for each code comes from the first match in the
                            // else-if chain below, whose order differs from this condition. For
                            // example, with both gnDealerfilter and gnTeamleaderfilter set, every
                            // code uses piece 488.
                            if (loVelmera.gnFamilyfilter == 1 || loVelmera.gnSubFamilyfilter == 1 || loVelmera.gnDealerfilter == 1 || loVelmera.gnTeamleaderfilter == 1 || loVelmera.gnIntroducerfilter == 1 || loVelmera.gnRelationshipfilter == 1 || loVelmera.gnCurDealerfilter == 1 || loVelmera.gnCrossdealerfilter == 1)
                            {
                                I = 0;
                                // The role list opens with the same piece 403 as the branch list
                                // and is then appended to lcSubinternalfilter.
                                lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(403);
                                
                                // This walks gaSubbranchcode with the same rule as the branch
                                // loop: separator 391 before a non-blank next entry, closing piece
                                // 400 and stop at the first blank one.
                                for (I = 0; I <= loVelmera.gaSubbranchcode.Length - 1; I++)
                                {
                                    if (loVelmera.gnFamilyfilter == 1)
                                    {
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(416) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnSubFamilyfilter == 1)
                                    {
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(449) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnDealerfilter == 1)
                                    {
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCurDealerfilter == 1)
                                    {
                                        // gnCurDealerfilter is tested before gnCrossdealerfilter,
                                        // so when both are set, the cross-dealer form is never
                                        // used.
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(738069) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnCrossdealerfilter == 1)
                                    {
                                        // The cross-dealer form uses the same 488 prefix as the
                                        // dealer flag, but writes each code twice with piece
                                        // 174760 between the two copies.
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(488) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(174760) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnTeamleaderfilter == 1)
                                    {
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(578) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }
                                    else if (loVelmera.gnIntroducerfilter == 1)
                                    {
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(621) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }
                                    else
                                    {
                                        // Because the outer condition guarantees that one of eight
                                        // flags is 1, this final branch runs only when
                                        // gnRelationshipfilter is the only flag set among them.
                                        lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(672) + loVelmera.gaSubbranchcode[I] + ResourceStringTable.ReadString(386);
                                    }

                                    // The same end-of-list handling as in the branch loop: the
                                    // last slot gets nothing after it, and a blank next slot
                                    // closes the list with piece 400.
                                    if ((I + 1) <= loVelmera.gaSubbranchcode.Length - 1)
                                    {
                                        if (loVelmera.gaSubbranchcode[I + 1].Trim() != String.Empty)
                                        {
                                            lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(391);
                                        }
                                        else
                                        {
                                            lcSubinternalfilter = lcSubinternalfilter + ResourceStringTable.ReadString(400);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //if login is only branch filter as his branch
                            lcSubangleselect = ResourceStringTable.ReadString(332894) + loVelmera.gcBranchcode + ResourceStringTable.ReadString(386);
                            // In this path lcSubinternalfilter stays empty, so the role filters
                            // only ever take effect for logins with gnSubho equal to 1.
                            lcSubmainstring = ResourceStringTable.ReadString(92167) + EscapeSqlLiteral(loVelmera.gcBranchcode) + ResourceStringTable.ReadString(386);
                        }
                    }
                }

                // Receives the rows from Fill. It is not returned directly; a copy is made from
                // its default view.
                loMasterdata = new System.Data.DataTable();

                // No spaces or separators are added between pieces, so the SQL is exactly these
                // pieces in this order. Reordering, removing or duplicating a line changes the
                // statement text. Several ids appear more than once by design of the sequence, for
                // example 1954764 through 1955024 twice in a row.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1950467);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1950516);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1950611);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1950710);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1950805);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1950904);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1950995);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(837478);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951092);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951199);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951308);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951387);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951484);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951646);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951804);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1951962);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1952122);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1952276);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1952426);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1952576);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1952728);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1952904);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1952969);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953026);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953085);
                // The firm number is placed between pieces 1953148 and 386. Wherever it appears,
                // it is inserted as is, without EscapeSqlLiteral.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953148) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953217);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953290);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953393);
                // The financial year is wrapped between pieces 22182 and 13298. The same closing
                // piece 13298 follows every financial-year insertion in this query.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(22182) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953488);

                // The caller's internal filter is appended verbatim and must already be valid SQL
                // text. It is followed by the branch list and then the role list. Both are empty
                // when the branch checks above did not apply.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953593) + tcInternalfilter + lcSubmainstring + lcSubinternalfilter;

                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953690);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953801);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953916);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1953983);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954046);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954109);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954176);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1859594);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954245);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1859951);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1785226);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954322);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1859706);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954409);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954486);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954547);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954630);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954764);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954894);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955024);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955156);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954764);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1954894);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955024);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955290);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955500);
                // The settlement filter is also appended verbatim, directly after the firm-number
                // clause.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(59766) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386) + tcDematsettlementfilter;
                // The branch list appears a second time here, this time without the role list.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955569) + lcSubmainstring;

                // A non-empty internal code adds an escaped clause in three places of the query:
                // here, and after the first two repeated blocks further down.
                if (!String.IsNullOrEmpty(tcInternalcode))
                {
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955640) + EscapeSqlLiteral(tcInternalcode) + ResourceStringTable.ReadString(386);
                }

                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955707);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955814);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(179788) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1955919);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956006);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(100785);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(148382);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(100543);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(100606);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(148492);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956063);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956130);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956225);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956336);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956439);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956538);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(46908);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956645);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956752);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956839);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1956934);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957015);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957116);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957211);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957300);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(24933);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957417);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957571);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957674);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957822);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957911);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957994);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958117);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957571);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957674);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957822);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1957911);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958271);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(30386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(25210);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958376);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958429);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958575);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958733);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958842);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1958957);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959036);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959119);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959244);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959386);
                // This block (1959518 through 1961812, with firm number and financial year) is
                // repeated twice more below with variations. Edits to one copy do not reach the
                // others.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959518);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959565);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959672);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959777);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959872);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959959);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960082);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960119);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960228);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960341);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960442);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960535);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960673);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960778);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960908);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961038);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961135);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961256);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961379);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961533);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961604) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961705) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961812);

                // The first block's internal-code clause uses piece 1961931, unlike the one above,
                // which uses 1955640.
                if (!String.IsNullOrEmpty(tcInternalcode))
                {
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961931) + EscapeSqlLiteral(tcInternalcode) + ResourceStringTable.ReadString(386);
                }

                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962016);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962210);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962301);
                // The firm number here is closed by piece 1962525. The two later copies of this
                // line close with 1963109 and 1963386 instead.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962422) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1962525);

                // Without an internal code, pieces 1962566 and 1962710 are added. With one, piece
                // 1962846 replaces both.
                if (String.IsNullOrEmpty(tcInternalcode))
                {
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962566);
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962710);
                }
                else
                {
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962846);
                }

                // The second copy of the block omits pieces 1959672, 1960228, 1960778, 1960908 and
                // 1961256, and adds 1962982 between 1960673 and 1961038.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959518);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959565);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959777);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959872);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959959);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960082);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960119);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960341);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960442);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960535);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960673);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962982);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961038);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961135);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961379);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961533);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961604) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961705) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961812);

                if (!String.IsNullOrEmpty(tcInternalcode))
                {
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961931) + EscapeSqlLiteral(tcInternalcode) + ResourceStringTable.ReadString(386);
                }

                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962016);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962210);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962301);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962422) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1963109);

                // Here the choice is piece 1962566 alone when there is no internal code, and piece
                // 990157 when there is one.
                if (String.IsNullOrEmpty(tcInternalcode))
                {
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962566);
                }
                else
                {
                    lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(990157);
                }

                // The third copy matches the first block piece for piece up to the financial year,
                // but it ends with 1963146 and 1963265 and takes no internal-code clause.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959518);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959565);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959672);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959777);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959872);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1959959);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960082);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960119);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960228);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960341);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960442);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960535);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960673);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960778);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1960908);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961038);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961135);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961256);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961379);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961533);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961604) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1961705) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963146);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963265);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962016);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962210);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962301);
                // From here to the end, the firm number and financial year are inserted several
                // more times, each between its own opening piece and the closing piece 386 or
                // 13298.
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1962422) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(1963386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963437);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963591);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963737);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963794);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963913) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1963984);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(120474) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964037);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(39287) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964156);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964239) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964328);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964453) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964552);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964627) + loVelmera.gcFirmnumber + ResourceStringTable.ReadString(386);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964700);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964801);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1964912);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1965013) + loVelmera.gnFinancialyear + ResourceStringTable.ReadString(13298);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1965092);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1965179);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1965274);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1965365);
                lcSqlselect = lcSqlselect + ResourceStringTable.ReadString(1965436);

                // The adapter is stored on the shared loVelmera.moDataadapter, replacing any
                // earlier one, and uses the connection that was checked as open at the start.
                loVelmera.moDataadapter = new OracleDataAdapter(lcSqlselect, loVelmera.gcConn);

                // Fill uses the already open connection and leaves it open, which is why each exit
                // below closes it explicitly.
                loVelmera.moDataadapter.Fill(loMasterdata);

                // An empty result returns the same null as a failure. Callers tell the cases apart
                // only by message 773082 in gcErrormessage.
                if (loMasterdata.Rows.Count == 0)
                {
                    loVelmera.gcErrormessage = ResourceStringTable.ReadString(773082);
                    if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                    return null;
                }

                // The connection is closed before returning, so this method leaves it closed after
                // a successful query too.
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();


                // ToTable builds a new DataTable from the default view. No sort or row filter is
                // set on that view here, so the copy holds every filled row and column.
                return loMasterdata.DefaultView.ToTable();
            }
            catch (Exception exe)
            {
                // Every exception thrown inside the try block ends here, including those from
                // Substring on the branch id, null arrays, and Oracle errors during Fill.
                lcLinenumber = string.Empty;

                // The line text is extracted only when pattern 16693 matches at a position after
                // the first character of the stack trace.
                if (Regex.IsMatch(exe.StackTrace, ResourceStringTable.ReadString(16693)))
                {
                    if (Regex.Match(exe.StackTrace, ResourceStringTable.ReadString(16693)).Index > 0)
                    {
                        // The text taken runs from six characters past the first occurrence of
                        // piece 16704 to the end of the stack trace. If that piece is absent,
                        // IndexOf returns -1 and the cut starts at index 5.
                        lcLinenumber = exe.StackTrace.Substring(exe.StackTrace.IndexOf(ResourceStringTable.ReadString(16704), 0) + 6);
                    }
                }

                // The message joins piece 16717, the exception message, a newline, piece 16764,
                // the method name obtained through reflection, piece 629940 and the extracted line
                // text.
                loVelmera.gcErrormessage = ResourceStringTable.ReadString(16717) + exe.Message + Environment.NewLine + ResourceStringTable.ReadString(16764) + System.Reflection.MethodBase.GetCurrentMethod().Name + ResourceStringTable.ReadString(629940) + lcLinenumber;

                // The log receives the method name, the full stack trace, the composed message, an
                // empty string, piece 13298, and the query text as far as it was built when the
                // exception occurred.
                loVelmera.WriteToErrorLog(System.Reflection.MethodBase.GetCurrentMethod().Name, exe.StackTrace, loVelmera.gcErrormessage, "", ResourceStringTable.ReadString(13298), lcSqlselect);

                // The connection is closed here as on every other exit after the first check, and
                // the caller gets null.
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                return null;
            }

        }

        /// <summary>
        /// Doubles each single quote, which is the SQL convention for a quote inside a
        /// single-quoted literal. For example, ab'c becomes ab''c, so the value stays one literal.
        /// Null is returned unchanged, and the method keeps no state.
        /// </summary>
        private static string EscapeSqlLiteral(string tcValue)
        {
            if (tcValue == null) return null;
            return tcValue.Replace("'", "''");
        }
        #endregion DematReversalhides
    }
}
