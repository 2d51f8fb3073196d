/*
 * Turns an Oracle error message into a short category text and stores it in gcErrormessage on the
 * passed branomex object; the method returns nothing, so callers read the result from that field
 * afterwards. The category comes from a chain of substring searches over the message. The first
 * branch that finds any of its patterns wins, so branch order decides the label when a message
 * holds several codes or a pattern is a prefix of another code. Only the first category and the
 * catch path write an entry through WriteToErrorLog, passing the object's gcFirmnumber. Any
 * exception while classifying is caught and turned into a message with a line number taken from
 * the stack trace, which is then logged, and the object's gcConn is closed if it is open.
 */
using System;

namespace OracleErrortrap
{
	/// <summary>
	/// oraerror contains a function that maps an oracle error message to an error text
	/// </summary>
	public static class oraerror
	{
		/// <summary>
		/// takes the passed oracle error message and stores the matching error text in gcErrormessage
		/// </summary>
		/// <param name="tcErrormessage"></param>
		/// <param name="lobranomex"></param>
		public static void Oraclegenericerror(string tcErrormessage, Velmera.branomex lobranomex)
		{
			// Receives the cut-out text only on the ORA-28557 path below and stays empty on every
			// other path; the outcome of the method is carried in lobranomex.gcErrormessage, not
			// here.
			string lcErrortext = string.Empty;

			#region try
			// One try covers all the classification, so a null message (IndexOf then throws
			// NullReferenceException) or an out-of-range Substring ends in the catch below instead
			// of reaching the caller.
			try
			{
				#region General Check
				// Codes are looked up only when ORA-28556 is absent; a message containing
				// ORA-28556 skips every category and goes either to the ORA-28557 cut or to the
				// plain prefixed text.
				if (tcErrormessage.IndexOf("ORA-28556") == -1)
				{
					// Each test is a substring search anywhere in the message, so a short pattern
					// covers every longer code that begins with it: ORA-017 matches ORA-01722 and
					// ORA-009 matches ORA-00942. Because this list is tested first, such messages
					// land here before any later, more specific test is checked.
					if (tcErrormessage.IndexOf("ORA-000") != -1 ||
						tcErrormessage.IndexOf("ORA-100") != -1 ||
						tcErrormessage.IndexOf("ORA-002") != -1 ||
						tcErrormessage.IndexOf("ORA-003") != -1 ||
						tcErrormessage.IndexOf("ORA-004") != -1 ||
						tcErrormessage.IndexOf("ORA-009") != -1 ||
						tcErrormessage.IndexOf("ORA-010") != -1 ||
						tcErrormessage.IndexOf("ORA-011") != -1 ||
						tcErrormessage.IndexOf("ORA-012") != -1 ||
						tcErrormessage.IndexOf("ORA-016") != -1 ||
						tcErrormessage.IndexOf("ORA-017") != -1 ||
						tcErrormessage.IndexOf("ORA-018") != -1 ||
						tcErrormessage.IndexOf("ORA-020") != -1 ||
						tcErrormessage.IndexOf("ORA-022") != -1 ||
						tcErrormessage.IndexOf("ORA-023") != -1 ||
						tcErrormessage.IndexOf("ORA-024") != -1 ||
						tcErrormessage.IndexOf("ORA-025") != -1 ||
						tcErrormessage.IndexOf("ORA-027") != -1 ||
						tcErrormessage.IndexOf("ORA-028") != -1 ||
						tcErrormessage.IndexOf("ORA-029") != -1 ||
						tcErrormessage.IndexOf("ORA-030") != -1 ||
						tcErrormessage.IndexOf("ORA-032") != -1 ||
						tcErrormessage.IndexOf("ORA-040") != -1 ||
						tcErrormessage.IndexOf("ORA-090") != -1 ||
						tcErrormessage.IndexOf("ORA-1000") != -1 ||
						tcErrormessage.IndexOf("ORA-1001") != -1 ||
						tcErrormessage.IndexOf("ORA-1002") != -1 ||
						tcErrormessage.IndexOf("ORA-1003") != -1 ||
						tcErrormessage.IndexOf("ORA-1004") != -1 ||
						tcErrormessage.IndexOf("ORA-1005") != -1 ||
						tcErrormessage.IndexOf("ORA-1006") != -1 ||
						tcErrormessage.IndexOf("ORA-1007") != -1 ||
						tcErrormessage.IndexOf("ORA-1008") != -1 ||
						tcErrormessage.IndexOf("ORA-1009") != -1 ||
						tcErrormessage.IndexOf("ORA-1010") != -1 ||
						tcErrormessage.IndexOf("ORA-1011") != -1 ||
						tcErrormessage.IndexOf("ORA-1012") != -1 ||
						tcErrormessage.IndexOf("ORA-102") != -1 ||
						tcErrormessage.IndexOf("ORA-1013") != -1 ||
						tcErrormessage.IndexOf("ORA-1014") != -1 ||
						tcErrormessage.IndexOf("ORA-1015") != -1 ||
						tcErrormessage.IndexOf("ORA-1016") != -1 ||
						tcErrormessage.IndexOf("ORA-1017") != -1 ||
						tcErrormessage.IndexOf("ORA-1026") != -1 ||
						tcErrormessage.IndexOf("ORA-1027") != -1 ||
						tcErrormessage.IndexOf("ORA-1034") != -1 ||
						tcErrormessage.IndexOf("ORA-1035") != -1 ||
						tcErrormessage.IndexOf("ORA-104") != -1 ||
						tcErrormessage.IndexOf("ORA-1036") != -1 ||
						tcErrormessage.IndexOf("ORA-1037") != -1 ||
						tcErrormessage.IndexOf("ORA-1038") != -1 ||
						tcErrormessage.IndexOf("ORA-1039") != -1 ||
						tcErrormessage.IndexOf("ORA-1040") != -1 ||
						tcErrormessage.IndexOf("ORA-1041") != -1 ||
						tcErrormessage.IndexOf("ORA-1042") != -1 ||
						tcErrormessage.IndexOf("ORA-1043") != -1 ||
						tcErrormessage.IndexOf("ORA-000") != -1 ||
						tcErrormessage.IndexOf("ORA-1044") != -1 ||
						tcErrormessage.IndexOf("ORA-1045") != -1 ||
						tcErrormessage.IndexOf("ORA-1046") != -1 ||
						tcErrormessage.IndexOf("ORA-105") != -1 ||
						tcErrormessage.IndexOf("ORA-1047") != -1 ||
						tcErrormessage.IndexOf("ORA-1048") != -1 ||
						tcErrormessage.IndexOf("ORA-1049") != -1 ||
						tcErrormessage.IndexOf("ORA-1050") != -1 ||
						tcErrormessage.IndexOf("ORA-1051") != -1 ||
						tcErrormessage.IndexOf("ORA-1052") != -1 ||
						tcErrormessage.IndexOf("ORA-1053") != -1 ||
						tcErrormessage.IndexOf("ORA-1054") != -1 ||
						tcErrormessage.IndexOf("ORA-1055") != -1 ||
						tcErrormessage.IndexOf("ORA-1056") != -1 ||
						tcErrormessage.IndexOf("ORA-1057") != -1 ||
						tcErrormessage.IndexOf("ORA-1058") != -1 ||
						tcErrormessage.IndexOf("ORA-106") != -1 ||
						tcErrormessage.IndexOf("ORA-1060") != -1 ||
						tcErrormessage.IndexOf("ORA-1061") != -1 ||
						tcErrormessage.IndexOf("ORA-1062") != -1 ||
						tcErrormessage.IndexOf("ORA-1063") != -1 ||
						tcErrormessage.IndexOf("ORA-1064") != -1 ||
						tcErrormessage.IndexOf("ORA-1065") != -1 ||
						tcErrormessage.IndexOf("ORA-1067") != -1 ||
						tcErrormessage.IndexOf("ORA-1068") != -1)
					{
						// Set before the log call because the next line passes gcErrormessage to
						// the log as its third argument.
						lobranomex.gcErrormessage = "No_Data exists";
						// This is the only category that writes a log entry; every later branch
						// just sets the text. The raw message goes in as the second argument, with
						// the fixed strings Connection_failure and Generalerr and a trailing empty
						// string.
						lobranomex.WriteToErrorLog("Connection_failure", tcErrormessage, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, "Generalerr", "");
					}
					else if (tcErrormessage.IndexOf("ORA-19") != -1 ||
						tcErrormessage.IndexOf("ORA-23") != -1 ||
						tcErrormessage.IndexOf("ORA-28") != -1 ||
						tcErrormessage.IndexOf("ORA-30") != -1 ||
						tcErrormessage.IndexOf("ORA-31") != -1 ||
						tcErrormessage.IndexOf("ORA-32") != -1 ||
						tcErrormessage.IndexOf("ORA-33") != -1 ||
						tcErrormessage.IndexOf("ORA-34") != -1 ||
						tcErrormessage.IndexOf("ORA-35") != -1 ||
						tcErrormessage.IndexOf("ORA-37") != -1 ||
						tcErrormessage.IndexOf("ORA-38") != -1 ||
						tcErrormessage.IndexOf("ORA-40") != -1 ||
						tcErrormessage.IndexOf("ORA-41") != -1 ||
						tcErrormessage.IndexOf("ORA-42") != -1 ||
						tcErrormessage.IndexOf("ORA-43") != -1 ||
						tcErrormessage.IndexOf("ORA-44") != -1 ||
						tcErrormessage.IndexOf("ORA-45") != -1 ||
						tcErrormessage.IndexOf("ORA-46") != -1 ||
						tcErrormessage.IndexOf("ORA-49") != -1 ||
						tcErrormessage.IndexOf("ORA-50") != -1 ||
						tcErrormessage.IndexOf("ORA-51") != -1 ||
						tcErrormessage.IndexOf("ORA-53") != -1 ||
						tcErrormessage.IndexOf("ORA-54") != -1 ||
						tcErrormessage.IndexOf("ORA-55") != -1 ||
						tcErrormessage.IndexOf("ORA-56") != -1 ||
						tcErrormessage.IndexOf("ORA-57") != -1 ||
						tcErrormessage.IndexOf("ORA-58") != -1 ||
						tcErrormessage.IndexOf("ORA-59") != -1 ||
						tcErrormessage.IndexOf("ORA-60") != -1 ||
						tcErrormessage.IndexOf("ORA-61") != -1 ||
						tcErrormessage.IndexOf("ORA-62") != -1 ||
						tcErrormessage.IndexOf("ORA-63") != -1 ||
						tcErrormessage.IndexOf("ORA-64") != -1 ||
						tcErrormessage.IndexOf("ORA-65") != -1 ||
						tcErrormessage.IndexOf("ORA-66") != -1 ||
						tcErrormessage.IndexOf("ORA-67") != -1 ||
						tcErrormessage.IndexOf("ORA-68") != -1 ||
						tcErrormessage.IndexOf("ORA-69") != -1 ||
						tcErrormessage.IndexOf("ORA-70") != -1 ||
						tcErrormessage.IndexOf("ORA-71") != -1 ||
						tcErrormessage.IndexOf("ORA-72") != -1 ||
						tcErrormessage.IndexOf("ORA-73") != -1 ||
						tcErrormessage.IndexOf("ORA-74") != -1 ||
						tcErrormessage.IndexOf("ORA-75") != -1 ||
						tcErrormessage.IndexOf("ORA-76") != -1 ||
						tcErrormessage.IndexOf("ORA-77") != -1 ||
						tcErrormessage.IndexOf("ORA-78") != -1 ||
						tcErrormessage.IndexOf("ORA-79") != -1 ||
						tcErrormessage.IndexOf("ORA-80") != -1 ||
						tcErrormessage.IndexOf("ORA-81") != -1)
					{
						// Two-digit patterns such as ORA-60 match any code starting with those
						// digits, e.g. ORA-60123, but only for messages that matched nothing in
						// the first list; codes written with a leading zero never match here
						// because none of these patterns start with 0.
						lobranomex.gcErrormessage = "Server_Issue";
					}
					else if (tcErrormessage.IndexOf("ORA-1700") != -1 ||
						tcErrormessage.IndexOf("ORA-1701") != -1 ||
						tcErrormessage.IndexOf("ORA-1702") != -1 ||
						tcErrormessage.IndexOf("ORA-1703") != -1 ||
						tcErrormessage.IndexOf("ORA-1704") != -1 ||
						tcErrormessage.IndexOf("ORA-1705") != -1 ||
						tcErrormessage.IndexOf("ORA-1706") != -1 ||
						tcErrormessage.IndexOf("ORA-1707") != -1 ||
						tcErrormessage.IndexOf("ORA-1719") != -1 ||
						tcErrormessage.IndexOf("ORA-1720") != -1 ||
						tcErrormessage.IndexOf("ORA-1721") != -1 ||
						tcErrormessage.IndexOf("ORA-2216") != -1 ||
						tcErrormessage.IndexOf("ORA-3156") != -1 ||
						tcErrormessage.IndexOf("ORA-11854") != -1 ||
						tcErrormessage.IndexOf("ORA-12162") != -1 ||
						tcErrormessage.IndexOf("ORA-12991") != -1 ||
						tcErrormessage.IndexOf("ORA-12999") != -1 ||
						tcErrormessage.IndexOf("ORA-13709") != -1 ||
						tcErrormessage.IndexOf("ORA-13710") != -1 ||
						tcErrormessage.IndexOf("ORA-13738") != -1 ||
						tcErrormessage.IndexOf("ORA-13990") != -1 ||
						tcErrormessage.IndexOf("ORA-16014") != -1 ||
						tcErrormessage.IndexOf("ORA-16072") != -1 ||
						tcErrormessage.IndexOf("ORA-16690") != -1 ||
						tcErrormessage.IndexOf("ORA-16691") != -1 ||
						tcErrormessage.IndexOf("ORA-16794") != -1 ||
						tcErrormessage.IndexOf("ORA-25710") != -1)
					{
						// A message reaches this list only if no earlier pattern matched;
						// ORA-12162, for instance, holds none of them and ends here. ORA-1720 also
						// catches ORA-17205, so that code never reaches the Not possible list
						// below.
						lobranomex.gcErrormessage = "Not user_friendly";
					}
					else if (tcErrormessage.IndexOf("ORA-1722") != -1)
					{
						// Matches only when the message spells the code as ORA-1722; the
						// zero-padded form ORA-01722 has already been taken by the ORA-017 pattern
						// in the first list.
						lobranomex.gcErrormessage = "Number/ dais mask error";
					}
					else if (tcErrormessage.IndexOf("ORA-1723") != -1 ||
						tcErrormessage.IndexOf("ORA-1724") != -1 ||
						tcErrormessage.IndexOf("ORA-1725") != -1 ||
						tcErrormessage.IndexOf("ORA-1726") != -1 ||
						tcErrormessage.IndexOf("ORA-1727") != -1 ||
						tcErrormessage.IndexOf("ORA-1728") != -1 ||
						tcErrormessage.IndexOf("ORA-1729") != -1 ||
						tcErrormessage.IndexOf("ORA-1730") != -1 ||
						tcErrormessage.IndexOf("ORA-1731") != -1 ||
						tcErrormessage.IndexOf("ORA-1732") != -1 ||
						tcErrormessage.IndexOf("ORA-1733") != -1 ||
						tcErrormessage.IndexOf("ORA-1734") != -1 ||
						tcErrormessage.IndexOf("ORA-1735") != -1 ||
						tcErrormessage.IndexOf("ORA-1736") != -1 ||
						tcErrormessage.IndexOf("ORA-1737") != -1 ||
						tcErrormessage.IndexOf("ORA-1738") != -1 ||
						tcErrormessage.IndexOf("ORA-1739") != -1 ||
						tcErrormessage.IndexOf("ORA-1740") != -1 ||
						tcErrormessage.IndexOf("ORA-1741") != -1 ||
						tcErrormessage.IndexOf("ORA-17205") != -1 ||
						tcErrormessage.IndexOf("ORA-1754") != -1 ||
						tcErrormessage.IndexOf("ORA-1855") != -1 ||
						tcErrormessage.IndexOf("ORA-1756") != -1 ||
						tcErrormessage.IndexOf("ORA-1757") != -1 ||
						tcErrormessage.IndexOf("ORA-1758") != -1 ||
						tcErrormessage.IndexOf("ORA-1759") != -1 ||
						tcErrormessage.IndexOf("ORA-1760") != -1 ||
						tcErrormessage.IndexOf("ORA-1762") != -1)
					{
						// Besides the 1723 to 1762 run this list holds ORA-1754 and ORA-1855; 1751
						// and 1761 are left out, and 1751 gets its own branch next.
						lobranomex.gcErrormessage = "Not possible";
					}
					else if (tcErrormessage.IndexOf("ORA-1751") != -1)
					{
						// Reached for ORA-1751 only because the list just above skips 1751 and no
						// earlier pattern is a prefix of it.
						lobranomex.gcErrormessage = "Invalid INTERVAL format";
					}
					else if (tcErrormessage.IndexOf("ORA-2317") != -1 ||
						tcErrormessage.IndexOf("ORA-2318") != -1 ||
						tcErrormessage.IndexOf("ORA-2319") != -1)
					{
						lobranomex.gcErrormessage = "Table_issue";
					}
					else if (tcErrormessage.IndexOf("ORA-16000") != -1 ||
						tcErrormessage.IndexOf("ORA-24371") != -1)
					{
						lobranomex.gcErrormessage = "Database_issue";
					}
					else if (tcErrormessage.IndexOf("ORA-24114") != -1 ||
						tcErrormessage.IndexOf("ORA-24118") != -1 ||
						tcErrormessage.IndexOf("ORA-24107") != -1 ||
						tcErrormessage.IndexOf("ORA-24119") != -1 ||
						tcErrormessage.IndexOf("ORA-24121") != -1 ||
						tcErrormessage.IndexOf("ORA-24127") != -1 ||
						tcErrormessage.IndexOf("ORA-24165") != -1 ||
						tcErrormessage.IndexOf("Error_65") != -1 ||
						tcErrormessage.IndexOf("ORA-24323") != -1 ||
						tcErrormessage.IndexOf("ORA-24326") != -1 ||
						tcErrormessage.IndexOf("ORA-24327") != -1 ||
						tcErrormessage.IndexOf("ORA-24328") != -1 ||
						tcErrormessage.IndexOf("ORA-24330") != -1 ||
						tcErrormessage.IndexOf("ORA-24333") != -1 ||
						tcErrormessage.IndexOf("ORA-24344") != -1 ||
						tcErrormessage.IndexOf("ORA-24345") != -1 ||
						tcErrormessage.IndexOf("ORA-24346") != -1 ||
						tcErrormessage.IndexOf("ORA-24350") != -1 ||
						tcErrormessage.IndexOf("ORA-24352") != -1 ||
						tcErrormessage.IndexOf("ORA-24353") != -1 ||
						tcErrormessage.IndexOf("ORA-24354") != -1 ||
						tcErrormessage.IndexOf("ORA-24355") != -1 ||
						tcErrormessage.IndexOf("ORA-24356") != -1 ||
						tcErrormessage.IndexOf("ORA-24357") != -1 ||
						tcErrormessage.IndexOf("ORA-24358") != -1 ||
						tcErrormessage.IndexOf("ORA-24359") != -1 ||
						tcErrormessage.IndexOf("ORA-24361") != -1 ||
						tcErrormessage.IndexOf("ORA-24362") != -1 ||
						tcErrormessage.IndexOf("ORA-24363") != -1 ||
						tcErrormessage.IndexOf("ORA-24364") != -1 ||
						tcErrormessage.IndexOf("ORA-24367") != -1 ||
						tcErrormessage.IndexOf("ORA-24368") != -1 ||
						tcErrormessage.IndexOf("ORA-24370") != -1 ||
						tcErrormessage.IndexOf("ORA-24375") != -1 ||
						tcErrormessage.IndexOf("ORA-24376") != -1 ||
						tcErrormessage.IndexOf("ORA-24377") != -1 ||
						tcErrormessage.IndexOf("ORA-24381") != -1 ||
						tcErrormessage.IndexOf("ORA-24386") != -1 ||
						tcErrormessage.IndexOf("ORA-24399") != -1 ||
						tcErrormessage.IndexOf("ORA-24401") != -1 ||
						tcErrormessage.IndexOf("ORA-24408") != -1 ||
						tcErrormessage.IndexOf("ORA-24420") != -1 ||
						tcErrormessage.IndexOf("ORA-24421") != -1 ||
						tcErrormessage.IndexOf("ORA-24423") != -1 ||
						tcErrormessage.IndexOf("ORA-24431") != -1 ||
						tcErrormessage.IndexOf("ORA-24550") != -1 ||
						tcErrormessage.IndexOf("ORA-24760") != -1 ||
						tcErrormessage.IndexOf("ORA-25150") != -1 ||
						tcErrormessage.IndexOf("ORA-25154") != -1 ||
						tcErrormessage.IndexOf("ORA-25155") != -1 ||
						tcErrormessage.IndexOf("ORA-25158") != -1 ||
						tcErrormessage.IndexOf("ORA-25160") != -1 ||
						tcErrormessage.IndexOf("ORA-25161") != -1 ||
						tcErrormessage.IndexOf("ORA-25183") != -1 ||
						tcErrormessage.IndexOf("ORA-25202") != -1 ||
						tcErrormessage.IndexOf("ORA-25203") != -1 ||
						tcErrormessage.IndexOf("ORA-25206") != -1 ||
						tcErrormessage.IndexOf("ORA-25207") != -1 ||
						tcErrormessage.IndexOf("ORA-25226") != -1)
					{
						// Besides ORA codes this list also accepts the text Error_65 anywhere in
						// the message, the one non-ORA pattern in the whole chain.
						lobranomex.gcErrormessage = "Technical_issue";
					}
					else if (tcErrormessage.IndexOf("ORA-25426") != -1 ||
						tcErrormessage.IndexOf("ORA-25430") != -1 ||
						tcErrormessage.IndexOf("ORA-25460") != -1 ||
						tcErrormessage.IndexOf("ORA-25466") != -1 ||
						tcErrormessage.IndexOf("ORA-25477") != -1 ||
						tcErrormessage.IndexOf("ORA-25480") != -1 ||
						tcErrormessage.IndexOf("ORA-25481") != -1 ||
						tcErrormessage.IndexOf("ORA-25482") != -1 ||
						tcErrormessage.IndexOf("ORA-25486") != -1 ||
						tcErrormessage.IndexOf("ORA-25487") != -1 ||
						tcErrormessage.IndexOf("ORA-25492") != -1 ||
						tcErrormessage.IndexOf("ORA-25560") != -1 ||
						tcErrormessage.IndexOf("ORA-25401") != -1 ||
						tcErrormessage.IndexOf("ORA-25699") != -1 ||
						tcErrormessage.IndexOf("ORA-25706") != -1 ||
						tcErrormessage.IndexOf("ORA-25711") != -1 ||
						tcErrormessage.IndexOf("ORA-25731") != -1 ||
						tcErrormessage.IndexOf("ORA-25732") != -1 ||
						tcErrormessage.IndexOf("ORA-25736") != -1 ||
						tcErrormessage.IndexOf("ORA-25748") != -1 ||
						tcErrormessage.IndexOf("ORA-25811") != -1 ||
						tcErrormessage.IndexOf("ORA-26040") != -1)
					{
						// Order, not numeric range, decides the label: ORA-25706 and ORA-25711
						// land here, while ORA-25710 between them was taken by the Not
						// user_friendly list above.
						lobranomex.gcErrormessage = "AQO_error";
					}
					else if (tcErrormessage.IndexOf("ORA-1764") != -1)
					{
						// From here on each branch tests a single code and is reached only after
						// every list above has failed; their order among themselves matters only
						// when one message carries two of these codes.
						lobranomex.gcErrormessage = "Join error";
					}
					else if (tcErrormessage.IndexOf("ORA-1765") != -1)
					{
						lobranomex.gcErrormessage = "Snynym problem";
					}
					else if (tcErrormessage.IndexOf("ORA-1843") != -1)
					{
						lobranomex.gcErrormessage = "nicht einmal erlaubt ";
					}
					else if (tcErrormessage.IndexOf("ORA-2220") != -1)
					{
						lobranomex.gcErrormessage = "Database_problem";
					}
					else if (tcErrormessage.IndexOf("ORA-2365") != -1)
					{
						lobranomex.gcErrormessage = "Bad license";
					}
					else if (tcErrormessage.IndexOf("ORA-12201") != -1)
					{
						lobranomex.gcErrormessage = "Too_short";
					}
					else if (tcErrormessage.IndexOf("ORA-12495") != -1)
					{
						lobranomex.gcErrormessage = "Oracle_was_not_shut_down_correctly";
					}
					else if (tcErrormessage.IndexOf("ORA-24372") != -1)
					{
						// ORA-24372 gets its own text, while its neighbours ORA-24371 and
						// ORA-24373 are sent to Database_issue above and to the list below.
						lobranomex.gcErrormessage = "Need_reboot";
					}
					else if (tcErrormessage.IndexOf("ORA-2068") != -1 ||
						tcErrormessage.IndexOf("ORA-2069") != -1 ||
						tcErrormessage.IndexOf("ORA-2070") != -1 ||
						tcErrormessage.IndexOf("ORA-2071") != -1 ||
						tcErrormessage.IndexOf("ORA-2072") != -1 ||
						tcErrormessage.IndexOf("ORA-2073") != -1 ||
						tcErrormessage.IndexOf("ORA-2074") != -1 ||
						tcErrormessage.IndexOf("ORA-2075") != -1 ||
						tcErrormessage.IndexOf("ORA-2076") != -1 ||
						tcErrormessage.IndexOf("ORA-2077") != -1 ||
						tcErrormessage.IndexOf("ORA-2078") != -1 ||
						tcErrormessage.IndexOf("ORA-2079") != -1 ||
						tcErrormessage.IndexOf("ORA-2080") != -1 ||
						tcErrormessage.IndexOf("ORA-2081") != -1 ||
						tcErrormessage.IndexOf("ORA-2082") != -1 ||
						tcErrormessage.IndexOf("ORA-2083") != -1 ||
						tcErrormessage.IndexOf("ORA-2084") != -1 ||
						tcErrormessage.IndexOf("ORA-2203") != -1 ||
						tcErrormessage.IndexOf("ORA-2204") != -1 ||
						tcErrormessage.IndexOf("ORA-2205") != -1 ||
						tcErrormessage.IndexOf("ORA-2206") != -1 ||
						tcErrormessage.IndexOf("ORA-2207") != -1 ||
						tcErrormessage.IndexOf("ORA-2208") != -1 ||
						tcErrormessage.IndexOf("ORA-2209") != -1 ||
						tcErrormessage.IndexOf("ORA-2212") != -1 ||
						tcErrormessage.IndexOf("ORA-2215") != -1 ||
						tcErrormessage.IndexOf("ORA-24374") != -1 ||
						tcErrormessage.IndexOf("ORA-24378") != -1 ||
						tcErrormessage.IndexOf("ORA-24379") != -1 ||
						tcErrormessage.IndexOf("ORA-24380") != -1 ||
						tcErrormessage.IndexOf("ORA-24373") != -1 ||
						tcErrormessage.IndexOf("ORA-24385") != -1)
					{
						// ORA-2068 to ORA-2084 also match longer codes beginning with those
						// digits, e.g. ORA-20680, as long as no earlier pattern matched first.
						lobranomex.gcErrormessage = "keine Plsql - Notation ";
					}
					else if (tcErrormessage.IndexOf("ORA-31202") != -1 ||
						tcErrormessage.IndexOf("ORA-19279") != -1 ||
						tcErrormessage.IndexOf("ORA-23620") != -1 ||
						tcErrormessage.IndexOf("ORA-22609") != -1 ||
						tcErrormessage.IndexOf("ORA-23283") != -1 ||
						tcErrormessage.IndexOf("ORA-27364") != -1 ||
						tcErrormessage.IndexOf("ORA-27365") != -1)
					{
						// Several codes here begin with prefixes tested earlier: ORA-31202,
						// ORA-19279, ORA-23620 and ORA-23283 contain ORA-31, ORA-19 or ORA-23 and
						// so get Server_Issue; only ORA-22609, ORA-27364 and ORA-27365 can reach
						// this branch.
						lobranomex.gcErrormessage = "No_Access";
					}
					else
					{
						// Fallback when nothing matched: stores the literal ORA- followed by the
						// whole input message, with no log entry.
						lobranomex.gcErrormessage = "ORA-" + tcErrormessage;
					}
				}
				else if (tcErrormessage.IndexOf("ORA-28557") != -1)
				{
					// Reached only when ORA-28556 and ORA-28557 are both present. The position of
					// ORA-28558 bounds the cut on the next line; if that code is absent, lnPos is
					// -1.
					int lnPos = tcErrormessage.IndexOf("ORA-28558");
					// Cuts from index 10 up to 11 characters before ORA-28558 starts: with lnPos
					// 40 the length is 29, covering indices 10 to 38. An lnPos under 11, including
					// -1, gives a negative length; Substring then throws
					// ArgumentOutOfRangeException and the catch block writes the message instead.
					lcErrortext = tcErrormessage.Substring(10, lnPos - 11);
					// The stored text is built from the whole input, as in the fallback, and not
					// from lcErrortext.
					lobranomex.gcErrormessage = "ORA-" + tcErrormessage;
				}
				else
				{
					// ORA-28556 without ORA-28557: no code lookup and no log entry, only the
					// prefixed input.
					lobranomex.gcErrormessage = "ORA-" + tcErrormessage;
				}
				#endregion

			}
			#endregion

			#region Catch
			catch (Exception exc)
			{
				// Stays empty when the stack trace carries no line information, so the built
				// message then ends right after the opening parenthesis.
				string lcLinenumber = string.Empty;
				// .NET stack traces show ":line N" only when debug symbols are available; both
				// regex tests look for that marker before any text is cut.
				if (System.Text.RegularExpressions.Regex.IsMatch(exc.StackTrace, ":line"))
				{
					// An index above 0 also rules out the marker sitting at the very start of the
					// trace.
					if (System.Text.RegularExpressions.Regex.Match(exc.StackTrace, ":line").Index > 0)
					{
						// Takes the trace from 6 characters past the first occurrence of "line"
						// through to its end, so any frames listed after that one are included in
						// the text.
						lcLinenumber = exc.StackTrace.Substring(exc.StackTrace.IndexOf("line", 0) + 6);
					}
				}

				// Replaces any category set in the try block. GetCurrentMethod().Name yields
				// Oraclegenericerror, which is joined with ".cs at line number(" and the extracted
				// text.
				lobranomex.gcErrormessage = "Message: " + exc.Message + Environment.NewLine +
					"Error raised in the class: " + System.Reflection.MethodBase.GetCurrentMethod().Name +
						".cs at line number(" + lcLinenumber;

				// Logs the stack trace rather than the raw message as the second argument, with
				// the built text third and the same fixed strings as the first-category call.
				lobranomex.WriteToErrorLog("Connection_failure", exc.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, "Generalerr", "");

				// The connection is closed only on this failure path and only when open; a
				// successful classification leaves gcConn untouched.
				if (lobranomex.gcConn.State == System.Data.ConnectionState.Open)
				{
					lobranomex.gcConn.Close();
				}
			}
			#endregion
		}
	}
}
