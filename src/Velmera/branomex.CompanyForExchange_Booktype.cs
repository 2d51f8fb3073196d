/*
 * Builds one Oracle SELECT for the report mode in tnAngleselection, runs it on the shared gcConn
 * and returns the rows as a DataTable, or null on any failure with the reason left in
 * gcErrormessage. The SQL text is made by joining numbered ResourceStringTable fragments with the
 * session firm number, a chosen security-code column and the caller's tcMainstring. Exchange and
 * book type values go in as the bound parameters :exchangecode and :booktypecode, each added only
 * when its placeholder is in the final text. The connection must already be open; the error path
 * closes it, so later calls return null at the first check until the caller reopens it.
 */
using System;
using System.Data;

using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using System.Text.RegularExpressions;
using Chilkat;
using System.Data.Common;
using Brokerage;

namespace Velmera
{
    public partial class branomex
    {

        /// <summary>
        /// tnAngleselection picks the query: cases 1 and 5 through 19 each build their own text,
        /// with 13 and 15 sharing one. tnFullstkcode matters only in cases 1, 10 and 12, where it
        /// works with glOleclass to choose the code column. tcMainstring is raw SQL text placed
        /// into the statement, in most cases at its end, so it must read as a valid continuation of
        /// whatever precedes it. A zero-row result is an empty table, not null; null always means a
        /// failure.
        /// </summary>
        public DataTable CompanyForExchange_Booktype(string tcExchangecode, string tcBooktypecode, int tnFullstkcode, string tcDbfalias, int tnIndexorder
                                                    , int tnDatasessionid, string tcMainstring, int tnAngleselection)
        {
            // Created before the query runs and passed to Fill, so a query that matches nothing
            // still returns this empty table with its columns.
            DataTable loTcode = new DataTable();
            // Starts empty so that cases 13, 14 and 15, which append to lcSql instead of assigning
            // it, begin from nothing, and so the catch block can log whatever text had been built
            // when a failure happened.
            string lcSql = string.Empty;
            // lcFullcode holds the select-list entry for the security code; lcSecuritytypecode
            // holds a filter fragment used by cases 1, 10 and 12.
            string lcFullcode, lcSecuritytypecode;
            // Receives the source line parsed from the stack trace in the catch block; it stays 0
            // when no line number can be found.
            Int32 lnLinenumber;

            try
            {
                // A connection that is not Open stops the call before any SQL is built. It is not
                // reopened here; the message text comes from fragment 1 of the table.
                if (gcConn.State != ConnectionState.Open)
                {
                    gcErrormessage = ResourceStringTable.ReadString(1);
                    return null;
                }

                // Only a 32-bit process on a 64-bit OS is turned away; a 32-bit OS, or a 64-bit
                // process, passes on.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        gcErrormessage = "Must use Agent.exe 32bit program";
                        // The shared connection is closed on this path, so every later call on
                        // this object also fails at the state check above until it is reopened.
                        if (gcConn.State == ConnectionState.Open) gcConn.Close();
                        return null;
                    }

                }

                // Cleared here because only cases 1, 10 and 12 assign it; the other cases never
                // read it.
                lcFullcode = string.Empty;

                // Any value without a case, such as 2, 3, 4 or 20, leaves lcSql empty. Neither
                // placeholder is then found, and Fill gets an empty command; the resulting
                // exception is handled by the catch block.
                switch (tnAngleselection)
                {
                    case 1:
                        // The code column depends on two values. With glOleclass false, only
                        // tnFullstkcode 1 selects SECURITYFULLCODE. With glOleclass true, only -2
                        // does. Any other value selects USERSECURITYCODE under the alias
                        // SECURITYFULLCODE, so callers see the same column name either way.
                        // Example: glOleclass false with tnFullstkcode -2 gives the aliased user
                        // code.
                        if (glOleclass == false)
                        {
                            if (tnFullstkcode == 1)
                                lcFullcode = "A.SECURITYFULLCODE";
                            else
                                lcFullcode = "A.USERSECURITYCODE AS SECURITYFULLCODE";
                       }
                        else
                        {
                            // The same check sits in cases 10 and 12; a change to the column rule
                            // has to be made in all three places.
                            if (tnFullstkcode == -2)
                                lcFullcode = "A.SECURITYFULLCODE";
                            else
                                lcFullcode = "A.USERSECURITYCODE AS SECURITYFULLCODE";
                        }
                        // Reset so that book types other than EQTY, WARR and ETFS put an empty
                        // string between the fragments that wrap it further down.
                        lcSecuritytypecode = string.Empty;

                           // Book type codes match case-sensitively and exactly: "eqty" or "EQTY "
                           // gets no security-type fragment.
                           if (  tcBooktypecode == "EQTY" || (tcBooktypecode == "WARR" || tcBooktypecode == "ETFS"))
                           {
                               lcSecuritytypecode = ResourceStringTable.ReadString(1678726);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1678805);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1678878);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1678955);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679034);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679115);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679188);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679285);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679378);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679487);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679592);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679705);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679794);
                               lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679899);
                           }

                           // With both the exchange and the book type empty, case 1 builds the
                           // same text as case 6 and leaves the switch early. That text has no
                           // placeholders, so no parameter is bound, and tcMainstring is not
                           // appended.
                           if (tcExchangecode == string.Empty)
                           {
                               // If only the exchange is empty, control drops to the full case-1
                               // query below and :exchangecode is bound to the empty string.
                               if (tcBooktypecode == string.Empty)
                               {
                                   lcSql = ResourceStringTable.ReadString(1679996);
                                   lcSql = lcSql + ResourceStringTable.ReadString(1680071);
                                   lcSql = lcSql + ResourceStringTable.ReadString(1680144);
                                   lcSql = lcSql + ResourceStringTable.ReadString(1680187) + gcFirmnumber + ResourceStringTable.ReadString(386);
                                   break;
                               }
                           } 
                        // The chosen code column follows the opening fragment directly, so the
                        // fragment has to end where a select-list item can start.
                        lcSql = ResourceStringTable.ReadString(1680250) + lcFullcode;
                        lcSql = lcSql + ResourceStringTable.ReadString(1680305);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680376);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680447);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680522);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680605);
                        // lcSecuritytypecode sits between two fixed fragments and may be empty,
                        // depending on the book type test above.
                        lcSql = lcSql + ResourceStringTable.ReadString(1680688) + lcSecuritytypecode + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680751);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680830);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        // The session firm number is joined into the text rather than bound;
                        // fragment 386 follows it here and in most cases. Cases 7, 9, 16, 17, 18
                        // and 19 use fragment 168322 instead.
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        // Only the placeholder name goes into the text; the value comes from
                        // tcExchangecode when the parameters are added after the switch.
                        lcSql = lcSql + ResourceStringTable.ReadString(1681051) + ":exchangecode" + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681114) + ":booktypecode" + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681179);
                        // tcMainstring is the last thing in the case-1 statement, so any ordering
                        // or extra condition the caller needs travels in it.
                        lcSql = lcSql + ResourceStringTable.ReadString(1681290) + tcMainstring;
                        break;
                    // Case 5 has no code column choice; it filters on both placeholders and ends
                    // with tcMainstring.
                    case 5:
                        lcSql = ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681464);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681545);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681626);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681697);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681798);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681879);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681976);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682089);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        // Cases 5, 8 and 14 put nothing right after :exchangecode; the next
                        // fragment, 1682164, carries whatever joins the two conditions.
                        lcSql = lcSql + ResourceStringTable.ReadString(1681051) + ":exchangecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1682164) + ":booktypecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1682229);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681290) + tcMainstring;
                        break;
                    // Case 6 is the firm-only query with no placeholders and no tcMainstring. Case
                    // 1 also reaches it when both codes are empty.
                    case 6:
                        lcSql = ResourceStringTable.ReadString(1679996);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680071);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680144);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680187) + gcFirmnumber + ResourceStringTable.ReadString(386);
                       break;
                    // Case 7 uses fragment 168322 after the firm number and appends tcMainstring
                    // directly after :booktypecode, so the caller's text has to continue from the
                    // bound value.
                    case 7:
                        lcSql = ResourceStringTable.ReadString(1682340);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682417);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682468) + ":exchangecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1682531) + ":booktypecode" + tcMainstring;
                        break;
                    // Case 8 shares its head with case 5 and some middle fragments with case 1,
                    // but ends with fragment 1682738 before tcMainstring.
                    case 8:
                        lcSql = ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680522);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680605);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682604);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682677);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681051) + ":exchangecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1682164) + ":booktypecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1682229);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682738) + tcMainstring;
                        break;
                    // Case 9 also uses 168322 after the firm number and, like case 7, places
                    // tcMainstring straight after :booktypecode.
                    case 9:
                        lcSql = ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682825);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680305);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682900);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682417);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682468) + ":exchangecode" + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681114) + ":booktypecode" + tcMainstring;
                        break;
                    
                    case 10:
                        // Case 10 repeats the code column rule of case 1 but uses a fixed
                        // security-type list; the book type does not affect it.
                        if (glOleclass == false)
                        {
                            if (tnFullstkcode == 1)
                                lcFullcode = "A.SECURITYFULLCODE";
                            else
                                lcFullcode = "A.USERSECURITYCODE AS SECURITYFULLCODE";
                        }
                        else
                        {
                            if (tnFullstkcode == -2)
                                lcFullcode = "A.SECURITYFULLCODE";
                            else
                                lcFullcode = "A.USERSECURITYCODE AS SECURITYFULLCODE";
                        }
                        lcSecuritytypecode = ResourceStringTable.ReadString(1682969);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1683046);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1683121);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1683200);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1683275);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1683386);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1683481);

                        // The head fragment is 1681385, not the 1680250 used by case 1, and the
                        // security-type list is wrapped by 1683580 and 1683641.
                        lcSql = ResourceStringTable.ReadString(1681385) + lcFullcode;
                        lcSql = lcSql + ResourceStringTable.ReadString(1680305);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680376);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680447);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680522);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680605);
                        lcSql = lcSql + ResourceStringTable.ReadString(1683580) + lcSecuritytypecode + ResourceStringTable.ReadString(1683641);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680830);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681051) + ":exchangecode" + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681114) + ":booktypecode" + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681179);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681290) + tcMainstring;
                        break;
                    // Case 11 has only the :exchangecode placeholder in its own fragments, so
                    // normally just the exchange parameter is bound.
                    case 11:
                        lcSql = ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682825);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680305);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680376);
                        lcSql = lcSql + ResourceStringTable.ReadString(1683708);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681051) + ":exchangecode";
                        // A fixed fragment takes the place of a book type condition here.
                        lcSql = lcSql + ResourceStringTable.ReadString(1683785);
                        lcSql = lcSql + ResourceStringTable.ReadString(1683888) + tcMainstring;
                        break;
                    // Case 12 reuses some of the security-type fragments of case 1 under its own
                    // head, 1683983.
                    case 12:
                        if (glOleclass == false)
                        {
                            if (tnFullstkcode == 1)
                                lcFullcode = "A.SECURITYFULLCODE";
                            else
                                lcFullcode = "A.USERSECURITYCODE AS SECURITYFULLCODE";
                        }
                        else
                        {
                            if (tnFullstkcode == -2)
                                lcFullcode = "A.SECURITYFULLCODE";
                            else
                                lcFullcode = "A.USERSECURITYCODE AS SECURITYFULLCODE";
                        }
                        lcSecuritytypecode = ResourceStringTable.ReadString(1683983);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1678805);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1678878);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679705);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679487);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679592);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679794);
                        lcSecuritytypecode = lcSecuritytypecode + ResourceStringTable.ReadString(1679899);

                        lcSql = ResourceStringTable.ReadString(1681385) + lcFullcode;
                        lcSql = lcSql + ResourceStringTable.ReadString(1684052);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684121);
                        lcSql = lcSql + ResourceStringTable.ReadString(1628195);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681464);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681545);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684190) + lcSecuritytypecode + ResourceStringTable.ReadString(1683641);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681626);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684249);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681051) + ":exchangecode" + ResourceStringTable.ReadString(13298);
                        // Book type is the second placeholder here as well. After it, the firm
                        // number is joined in a second time through fragment 1684405, ahead of
                        // tcMainstring.
                        lcSql = lcSql + ResourceStringTable.ReadString(1684348) + ":booktypecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1683888);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684405) + gcFirmnumber + ResourceStringTable.ReadString(386) + tcMainstring;
                        break;
                    // Cases 13 and 15 share one text with no placeholders. The session firm number
                    // appears twice, each time with a different closing fragment.
                    case 13:
                    case 15:

                        // lcSql is still empty when this case starts, so appending gives the same
                        // result as assigning.
                        lcSql = lcSql + ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680447);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682825);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680305);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680376);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680751);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684468);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684405) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682738) + tcMainstring;
                        break;
                    // Case 14 is the longest head; it binds both placeholders and adds a third
                    // firm-number condition through fragment 1685561.
                    case 14:
                        lcSql = lcSql + ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680522);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680605);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682604);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680688);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684545);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684648);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684731);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684830);
                        lcSql = lcSql + ResourceStringTable.ReadString(1684945);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685056);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685175);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685270);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685349);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685460);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680901);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(386);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681051) + ":exchangecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1682164) + ":booktypecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(1685561) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682738) + tcMainstring;
                       break;
                    // Case 16 binds only the exchange. tcMainstring comes right after
                    // :exchangecode, in the middle of the statement, and two fixed fragments
                    // follow it.
                    case 16:
                        lcSql = ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685628);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682417);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        // Because caller text lands between the placeholder and later fragments,
                        // it must leave the statement open for fragments 313858 and 1685709.
                        lcSql = lcSql + ResourceStringTable.ReadString(1682468) + ":exchangecode" + tcMainstring;
                        lcSql = lcSql + ResourceStringTable.ReadString(313858);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685709);
                        break;
                    
                    // Cases 17 and 18 differ only in their head and final fragments; both place
                    // tcMainstring after fragment 13298 and before the closing fragments.
                    case 17:
                        lcSql = ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685628);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682417);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682468) + ":exchangecode" + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681114) + ":booktypecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(13298) + tcMainstring;
                        lcSql = lcSql + ResourceStringTable.ReadString(313858);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685709);
                        break;
                    // Case 18 starts with fragment 1685758 instead of the shared head 1681385 and
                    // ends with 1685922.
                    case 18:
                        lcSql = ResourceStringTable.ReadString(1685758);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685833);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682417);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682468) + ":exchangecode" + ResourceStringTable.ReadString(13298);
                        lcSql = lcSql + ResourceStringTable.ReadString(1681114) + ":booktypecode";
                        lcSql = lcSql + ResourceStringTable.ReadString(13298) + tcMainstring;
                        lcSql = lcSql + ResourceStringTable.ReadString(313858);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685922);
                        break;
                    
                    // Case 19 follows case 16 but inserts two extra head fragments; only the
                    // exchange is bound.
                    case 19:
                        lcSql = ResourceStringTable.ReadString(1681385);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685969);
                        lcSql = lcSql + ResourceStringTable.ReadString(1686048);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682417);
                        lcSql = lcSql + ResourceStringTable.ReadString(1680984) + gcFirmnumber + ResourceStringTable.ReadString(168322);
                        lcSql = lcSql + ResourceStringTable.ReadString(1682468) + ":exchangecode" + tcMainstring;
                        lcSql = lcSql + ResourceStringTable.ReadString(313858);
                        lcSql = lcSql + ResourceStringTable.ReadString(1685709);
                        break;
                }
                // The adapter goes into the shared field moDataadapter, replacing any earlier one,
                // and uses the shared connection.
                moDataadapter = new OracleDataAdapter(lcSql, gcConn);
                // The Contains checks scan the whole text, caller parts included, so a parameter
                // is added exactly when its placeholder appears. ODP.NET binds by position unless
                // BindByName is set, and in every case here :exchangecode comes before
                // :booktypecode, matching the order the parameters are added.
                if (lcSql.Contains(":exchangecode")) moDataadapter.SelectCommand.Parameters.Add(":exchangecode", tcExchangecode);
                if (lcSql.Contains(":booktypecode")) moDataadapter.SelectCommand.Parameters.Add(":booktypecode", tcBooktypecode);
                // Fill runs the statement with the connection already open and adds the columns
                // and rows to loTcode. A SQL error thrown here ends up in the catch block.
                moDataadapter.Fill(loTcode);
                // gcErrormessage also carries this success text with the row count, so callers
                // tell success from failure by the null return, not by the message.
                this.gcErrormessage = "Equity/Exchange/Booktype No : " + loTcode.Rows.Count.ToString();
                return loTcode;
            }
            catch (System.Exception err)
            {
                // Starts at 0, so the log line still forms when the trace has no line information.
                lnLinenumber = 0;
                // The pattern needs ":lin" followed by one or more "e" characters and then more
                // text. The match must not be at index 0, which rules out a trace that begins with
                // it.
                if (Regex.IsMatch(err.StackTrace, @":line+(.+)"))
                {
                    if (Regex.Match(err.StackTrace, @":line+(.+)").Index > 0)
                    {
                        lnLinenumber = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Val(err.StackTrace.Substring(err.StackTrace.IndexOf(":line", 0) + 6)));
                    }

                }
                // GetCurrentMethod here yields this method's own name, so the message names the
                // method and then the parsed line.
                this.gcErrormessage = "CompanyForExchange_Booktype: " + err.Message + Environment.NewLine + "Code Line : " + System.Reflection.MethodBase.GetCurrentMethod().Name + " Error Line :" + lnLinenumber + "";
                // The shared connection is closed on any failure; together with the first check,
                // later calls return null until the caller opens it again.
                if (gcConn.State == ConnectionState.Open) gcConn.Close();
                // The log gets the trace, the composed message, the firm number, the user id run
                // together with the login IP, and the SQL text as far as it was built.
                WriteToErrorLog("CompanyForExchange_Booktype", err.StackTrace, gcErrormessage, gcFirmnumber, gcUserid + gcLoginipaddress, lcSql);
                // Null is the only failure signal; the details stay in gcErrormessage.
                return null;
            }

        }
    }
}
