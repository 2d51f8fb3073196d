/*
 * Sorts an Oracle error message by its leading error-code text and writes a short text into the
 * gcErrormessage field of the passed Velmera.branomex object, which is the method's only output
 * since it returns nothing. Every branch uses IndexOf(...) != 0, a test that holds unless the
 * message begins with the given code, and the branches are tried top to bottom until one holds. Of
 * the branches, only the first also writes an entry through WriteToErrorLog. Any exception raised
 * while testing or slicing the message is caught, turned into a text with the exception message
 * and stack-trace position, logged, and the object's gcConn is closed if it is open.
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
			// Filled only in the 'ORA-28557' branch, from a slice of the incoming message.
			string lcErrortext = string.Empty;

			#region try
			// Any exception below ends up in the catch block, which records it on lobranomex
			// instead of rethrowing; for example a null tcErrormessage makes the first IndexOf
			// call throw a NullReferenceException there.
			try
			{
				#region General Check
				// IndexOf returns 0 only when the message begins with the code and -1 when the
				// code is absent, so this test holds for every message that does not begin with
				// 'ORA-28556', including one that contains it further in: 'Error: ORA-28556' gives
				// 7 and enters this block.
				if (tcErrormessage.IndexOf("ORA-28556") != 0)
				{
					// The ORs make this test false only if the message begins with every listed
					// prefix at once; for 'ORA-01017: invalid password' the first call,
					// IndexOf("ORA-000"), returns -1, which differs from 0, so this branch is
					// taken and no further call in the chain runs.
					if (tcErrormessage.IndexOf("ORA-000") != 0 ||
						tcErrormessage.IndexOf("ORA-100") != 0 ||
						tcErrormessage.IndexOf("ORA-002") != 0 ||
						tcErrormessage.IndexOf("ORA-003") != 0 ||
						tcErrormessage.IndexOf("ORA-004") != 0 ||
						tcErrormessage.IndexOf("ORA-009") != 0 ||
						tcErrormessage.IndexOf("ORA-010") != 0 ||
						tcErrormessage.IndexOf("ORA-011") != 0 ||
						tcErrormessage.IndexOf("ORA-012") != 0 ||
						tcErrormessage.IndexOf("ORA-016") != 0 ||
						tcErrormessage.IndexOf("ORA-017") != 0 ||
						tcErrormessage.IndexOf("ORA-018") != 0 ||
						tcErrormessage.IndexOf("ORA-020") != 0 ||
						tcErrormessage.IndexOf("ORA-022") != 0 ||
						tcErrormessage.IndexOf("ORA-023") != 0 ||
						tcErrormessage.IndexOf("ORA-024") != 0 ||
						tcErrormessage.IndexOf("ORA-025") != 0 ||
						tcErrormessage.IndexOf("ORA-027") != 0 ||
						tcErrormessage.IndexOf("ORA-028") != 0 ||
						tcErrormessage.IndexOf("ORA-029") != 0 ||
						tcErrormessage.IndexOf("ORA-030") != 0 ||
						tcErrormessage.IndexOf("ORA-032") != 0 ||
						tcErrormessage.IndexOf("ORA-040") != 0 ||
						tcErrormessage.IndexOf("ORA-090") != 0 ||
						tcErrormessage.IndexOf("ORA-1000") != 0 ||
						tcErrormessage.IndexOf("ORA-1001") != 0 ||
						tcErrormessage.IndexOf("ORA-1002") != 0 ||
						tcErrormessage.IndexOf("ORA-1003") != 0 ||
						tcErrormessage.IndexOf("ORA-1004") != 0 ||
						tcErrormessage.IndexOf("ORA-1005") != 0 ||
						tcErrormessage.IndexOf("ORA-1006") != 0 ||
						tcErrormessage.IndexOf("ORA-1007") != 0 ||
						tcErrormessage.IndexOf("ORA-1008") != 0 ||
						tcErrormessage.IndexOf("ORA-1009") != 0 ||
						tcErrormessage.IndexOf("ORA-1010") != 0 ||
						tcErrormessage.IndexOf("ORA-1011") != 0 ||
						tcErrormessage.IndexOf("ORA-1012") != 0 ||
						tcErrormessage.IndexOf("ORA-102") != 0 ||
						tcErrormessage.IndexOf("ORA-1013") != 0 ||
						tcErrormessage.IndexOf("ORA-1014") != 0 ||
						tcErrormessage.IndexOf("ORA-1015") != 0 ||
						tcErrormessage.IndexOf("ORA-1016") != 0 ||
						tcErrormessage.IndexOf("ORA-1017") != 0 ||
						tcErrormessage.IndexOf("ORA-1026") != 0 ||
						tcErrormessage.IndexOf("ORA-1027") != 0 ||
						tcErrormessage.IndexOf("ORA-1034") != 0 ||
						tcErrormessage.IndexOf("ORA-1035") != 0 ||
						tcErrormessage.IndexOf("ORA-104") != 0 ||
						tcErrormessage.IndexOf("ORA-1036") != 0 ||
						tcErrormessage.IndexOf("ORA-1037") != 0 ||
						tcErrormessage.IndexOf("ORA-1038") != 0 ||
						tcErrormessage.IndexOf("ORA-1039") != 0 ||
						tcErrormessage.IndexOf("ORA-1040") != 0 ||
						tcErrormessage.IndexOf("ORA-1041") != 0 ||
						tcErrormessage.IndexOf("ORA-1042") != 0 ||
						tcErrormessage.IndexOf("ORA-1043") != 0 ||
						tcErrormessage.IndexOf("ORA-000") != 0 ||
						tcErrormessage.IndexOf("ORA-1044") != 0 ||
						tcErrormessage.IndexOf("ORA-1045") != 0 ||
						tcErrormessage.IndexOf("ORA-1046") != 0 ||
						tcErrormessage.IndexOf("ORA-105") != 0 ||
						tcErrormessage.IndexOf("ORA-1047") != 0 ||
						tcErrormessage.IndexOf("ORA-1048") != 0 ||
						tcErrormessage.IndexOf("ORA-1049") != 0 ||
						tcErrormessage.IndexOf("ORA-1050") != 0 ||
						tcErrormessage.IndexOf("ORA-1051") != 0 ||
						tcErrormessage.IndexOf("ORA-1052") != 0 ||
						tcErrormessage.IndexOf("ORA-1053") != 0 ||
						tcErrormessage.IndexOf("ORA-1054") != 0 ||
						tcErrormessage.IndexOf("ORA-1055") != 0 ||
						tcErrormessage.IndexOf("ORA-1056") != 0 ||
						tcErrormessage.IndexOf("ORA-1057") != 0 ||
						tcErrormessage.IndexOf("ORA-1058") != 0 ||
						tcErrormessage.IndexOf("ORA-106") != 0 ||
						tcErrormessage.IndexOf("ORA-1060") != 0 ||
						tcErrormessage.IndexOf("ORA-1061") != 0 ||
						tcErrormessage.IndexOf("ORA-1062") != 0 ||
						tcErrormessage.IndexOf("ORA-1063") != 0 ||
						tcErrormessage.IndexOf("ORA-1064") != 0 ||
						tcErrormessage.IndexOf("ORA-1065") != 0 ||
						tcErrormessage.IndexOf("ORA-1067") != 0 ||
						tcErrormessage.IndexOf("ORA-1068") != 0)
					{
						// Set before the log call below because that call reads the field back as
						// its third argument.
						lobranomex.gcErrormessage = "No_Data exists";
						// Passes the literals 'Connection_failure' and 'Generalerr', the raw
						// incoming message, the text just stored, the object's gcFirmnumber and an
						// empty string; the other branches only set gcErrormessage and write
						// nothing to the log.
						lobranomex.WriteToErrorLog("Connection_failure", tcErrormessage, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, "Generalerr", "");
					}
					else if (tcErrormessage.IndexOf("ORA-19") != 0 ||
						tcErrormessage.IndexOf("ORA-23") != 0 ||
						tcErrormessage.IndexOf("ORA-28") != 0 ||
						tcErrormessage.IndexOf("ORA-30") != 0 ||
						tcErrormessage.IndexOf("ORA-31") != 0 ||
						tcErrormessage.IndexOf("ORA-32") != 0 ||
						tcErrormessage.IndexOf("ORA-33") != 0 ||
						tcErrormessage.IndexOf("ORA-34") != 0 ||
						tcErrormessage.IndexOf("ORA-35") != 0 ||
						tcErrormessage.IndexOf("ORA-37") != 0 ||
						tcErrormessage.IndexOf("ORA-38") != 0 ||
						tcErrormessage.IndexOf("ORA-40") != 0 ||
						tcErrormessage.IndexOf("ORA-41") != 0 ||
						tcErrormessage.IndexOf("ORA-42") != 0 ||
						tcErrormessage.IndexOf("ORA-43") != 0 ||
						tcErrormessage.IndexOf("ORA-44") != 0 ||
						tcErrormessage.IndexOf("ORA-45") != 0 ||
						tcErrormessage.IndexOf("ORA-46") != 0 ||
						tcErrormessage.IndexOf("ORA-49") != 0 ||
						tcErrormessage.IndexOf("ORA-50") != 0 ||
						tcErrormessage.IndexOf("ORA-51") != 0 ||
						tcErrormessage.IndexOf("ORA-53") != 0 ||
						tcErrormessage.IndexOf("ORA-54") != 0 ||
						tcErrormessage.IndexOf("ORA-55") != 0 ||
						tcErrormessage.IndexOf("ORA-56") != 0 ||
						tcErrormessage.IndexOf("ORA-57") != 0 ||
						tcErrormessage.IndexOf("ORA-58") != 0 ||
						tcErrormessage.IndexOf("ORA-59") != 0 ||
						tcErrormessage.IndexOf("ORA-60") != 0 ||
						tcErrormessage.IndexOf("ORA-61") != 0 ||
						tcErrormessage.IndexOf("ORA-62") != 0 ||
						tcErrormessage.IndexOf("ORA-63") != 0 ||
						tcErrormessage.IndexOf("ORA-64") != 0 ||
						tcErrormessage.IndexOf("ORA-65") != 0 ||
						tcErrormessage.IndexOf("ORA-66") != 0 ||
						tcErrormessage.IndexOf("ORA-67") != 0 ||
						tcErrormessage.IndexOf("ORA-68") != 0 ||
						tcErrormessage.IndexOf("ORA-69") != 0 ||
						tcErrormessage.IndexOf("ORA-70") != 0 ||
						tcErrormessage.IndexOf("ORA-71") != 0 ||
						tcErrormessage.IndexOf("ORA-72") != 0 ||
						tcErrormessage.IndexOf("ORA-73") != 0 ||
						tcErrormessage.IndexOf("ORA-74") != 0 ||
						tcErrormessage.IndexOf("ORA-75") != 0 ||
						tcErrormessage.IndexOf("ORA-76") != 0 ||
						tcErrormessage.IndexOf("ORA-77") != 0 ||
						tcErrormessage.IndexOf("ORA-78") != 0 ||
						tcErrormessage.IndexOf("ORA-79") != 0 ||
						tcErrormessage.IndexOf("ORA-80") != 0 ||
						tcErrormessage.IndexOf("ORA-81") != 0)
					{
						// Stored only when the first chain is false and this one holds; like the
						// first, this chain is false only for a message that begins with every
						// prefix from 'ORA-19' to 'ORA-81' at once.
						lobranomex.gcErrormessage = "Server_Issue";
					}
					else if (tcErrormessage.IndexOf("ORA-1700") != 0 ||
						tcErrormessage.IndexOf("ORA-1701") != 0 ||
						tcErrormessage.IndexOf("ORA-1702") != 0 ||
						tcErrormessage.IndexOf("ORA-1703") != 0 ||
						tcErrormessage.IndexOf("ORA-1704") != 0 ||
						tcErrormessage.IndexOf("ORA-1705") != 0 ||
						tcErrormessage.IndexOf("ORA-1706") != 0 ||
						tcErrormessage.IndexOf("ORA-1707") != 0 ||
						tcErrormessage.IndexOf("ORA-1719") != 0 ||
						tcErrormessage.IndexOf("ORA-1720") != 0 ||
						tcErrormessage.IndexOf("ORA-1721") != 0 ||
						tcErrormessage.IndexOf("ORA-2216") != 0 ||
						tcErrormessage.IndexOf("ORA-3156") != 0 ||
						tcErrormessage.IndexOf("ORA-11854") != 0 ||
						tcErrormessage.IndexOf("ORA-12162") != 0 ||
						tcErrormessage.IndexOf("ORA-12991") != 0 ||
						tcErrormessage.IndexOf("ORA-12999") != 0 ||
						tcErrormessage.IndexOf("ORA-13709") != 0 ||
						tcErrormessage.IndexOf("ORA-13710") != 0 ||
						tcErrormessage.IndexOf("ORA-13738") != 0 ||
						tcErrormessage.IndexOf("ORA-13990") != 0 ||
						tcErrormessage.IndexOf("ORA-16014") != 0 ||
						tcErrormessage.IndexOf("ORA-16072") != 0 ||
						tcErrormessage.IndexOf("ORA-16690") != 0 ||
						tcErrormessage.IndexOf("ORA-16691") != 0 ||
						tcErrormessage.IndexOf("ORA-16794") != 0 ||
						tcErrormessage.IndexOf("ORA-25710") != 0)
					{
						// Each later branch is tried only after every chain above it has evaluated
						// false; this chain follows the same rule, false only when all its
						// prefixes match the start of the message.
						lobranomex.gcErrormessage = "Not user_friendly";
					}
					else if (tcErrormessage.IndexOf("ORA-1722") != 0)
					{
						// A single-prefix test, so it holds for any message not starting with
						// 'ORA-1722'; a zero-padded 'ORA-01722' gives -1, because 'ORA-1722' never
						// appears inside it.
						lobranomex.gcErrormessage = "Number/ dais mask error";
					}
					else if (tcErrormessage.IndexOf("ORA-1723") != 0 ||
						tcErrormessage.IndexOf("ORA-1724") != 0 ||
						tcErrormessage.IndexOf("ORA-1725") != 0 ||
						tcErrormessage.IndexOf("ORA-1726") != 0 ||
						tcErrormessage.IndexOf("ORA-1727") != 0 ||
						tcErrormessage.IndexOf("ORA-1728") != 0 ||
						tcErrormessage.IndexOf("ORA-1729") != 0 ||
						tcErrormessage.IndexOf("ORA-1730") != 0 ||
						tcErrormessage.IndexOf("ORA-1731") != 0 ||
						tcErrormessage.IndexOf("ORA-1732") != 0 ||
						tcErrormessage.IndexOf("ORA-1733") != 0 ||
						tcErrormessage.IndexOf("ORA-1734") != 0 ||
						tcErrormessage.IndexOf("ORA-1735") != 0 ||
						tcErrormessage.IndexOf("ORA-1736") != 0 ||
						tcErrormessage.IndexOf("ORA-1737") != 0 ||
						tcErrormessage.IndexOf("ORA-1738") != 0 ||
						tcErrormessage.IndexOf("ORA-1739") != 0 ||
						tcErrormessage.IndexOf("ORA-1740") != 0 ||
						tcErrormessage.IndexOf("ORA-1741") != 0 ||
						tcErrormessage.IndexOf("ORA-17205") != 0 ||
						tcErrormessage.IndexOf("ORA-1754") != 0 ||
						tcErrormessage.IndexOf("ORA-1855") != 0 ||
						tcErrormessage.IndexOf("ORA-1756") != 0 ||
						tcErrormessage.IndexOf("ORA-1757") != 0 ||
						tcErrormessage.IndexOf("ORA-1758") != 0 ||
						tcErrormessage.IndexOf("ORA-1759") != 0 ||
						tcErrormessage.IndexOf("ORA-1760") != 0 ||
						tcErrormessage.IndexOf("ORA-1762") != 0)
					{
						// The tests compare text, not numbers, so 'ORA-1723' also matches the
						// start of a message beginning 'ORA-17230'; when prefixes overlap, branch
						// order decides which text is kept.
						lobranomex.gcErrormessage = "Not possible";
					}
					else if (tcErrormessage.IndexOf("ORA-1751") != 0)
					{
						// Holds for any message that does not start with 'ORA-1751'.
						lobranomex.gcErrormessage = "Invalid INTERVAL format";
					}
					else if (tcErrormessage.IndexOf("ORA-2317") != 0 ||
						tcErrormessage.IndexOf("ORA-2318") != 0 ||
						tcErrormessage.IndexOf("ORA-2319") != 0)
					{
						// Holds unless the message starts with all three of 'ORA-2317', 'ORA-2318'
						// and 'ORA-2319'.
						lobranomex.gcErrormessage = "Table_issue";
					}
					else if (tcErrormessage.IndexOf("ORA-16000") != 0 ||
						tcErrormessage.IndexOf("ORA-24371") != 0)
					{
						// 'Database_issue' here and 'Database_problem' further down are different
						// strings, so code that matches on gcErrormessage has to compare each one
						// exactly.
						lobranomex.gcErrormessage = "Database_issue";
					}
					else if (tcErrormessage.IndexOf("ORA-24114") != 0 ||
						tcErrormessage.IndexOf("ORA-24118") != 0 ||
						tcErrormessage.IndexOf("ORA-24107") != 0 ||
						tcErrormessage.IndexOf("ORA-24119") != 0 ||
						tcErrormessage.IndexOf("ORA-24121") != 0 ||
						tcErrormessage.IndexOf("ORA-24127") != 0 ||
						tcErrormessage.IndexOf("ORA-24165") != 0 ||
						tcErrormessage.IndexOf("Error_65") != 0 ||
						tcErrormessage.IndexOf("ORA-24323") != 0 ||
						tcErrormessage.IndexOf("ORA-24326") != 0 ||
						tcErrormessage.IndexOf("ORA-24327") != 0 ||
						tcErrormessage.IndexOf("ORA-24328") != 0 ||
						tcErrormessage.IndexOf("ORA-24330") != 0 ||
						tcErrormessage.IndexOf("ORA-24333") != 0 ||
						tcErrormessage.IndexOf("ORA-24344") != 0 ||
						tcErrormessage.IndexOf("ORA-24345") != 0 ||
						tcErrormessage.IndexOf("ORA-24346") != 0 ||
						tcErrormessage.IndexOf("ORA-24350") != 0 ||
						tcErrormessage.IndexOf("ORA-24352") != 0 ||
						tcErrormessage.IndexOf("ORA-24353") != 0 ||
						tcErrormessage.IndexOf("ORA-24354") != 0 ||
						tcErrormessage.IndexOf("ORA-24355") != 0 ||
						tcErrormessage.IndexOf("ORA-24356") != 0 ||
						tcErrormessage.IndexOf("ORA-24357") != 0 ||
						tcErrormessage.IndexOf("ORA-24358") != 0 ||
						tcErrormessage.IndexOf("ORA-24359") != 0 ||
						tcErrormessage.IndexOf("ORA-24361") != 0 ||
						tcErrormessage.IndexOf("ORA-24362") != 0 ||
						tcErrormessage.IndexOf("ORA-24363") != 0 ||
						tcErrormessage.IndexOf("ORA-24364") != 0 ||
						tcErrormessage.IndexOf("ORA-24367") != 0 ||
						tcErrormessage.IndexOf("ORA-24368") != 0 ||
						tcErrormessage.IndexOf("ORA-24370") != 0 ||
						tcErrormessage.IndexOf("ORA-24375") != 0 ||
						tcErrormessage.IndexOf("ORA-24376") != 0 ||
						tcErrormessage.IndexOf("ORA-24377") != 0 ||
						tcErrormessage.IndexOf("ORA-24381") != 0 ||
						tcErrormessage.IndexOf("ORA-24386") != 0 ||
						tcErrormessage.IndexOf("ORA-24399") != 0 ||
						tcErrormessage.IndexOf("ORA-24401") != 0 ||
						tcErrormessage.IndexOf("ORA-24408") != 0 ||
						tcErrormessage.IndexOf("ORA-24420") != 0 ||
						tcErrormessage.IndexOf("ORA-24421") != 0 ||
						tcErrormessage.IndexOf("ORA-24423") != 0 ||
						tcErrormessage.IndexOf("ORA-24431") != 0 ||
						tcErrormessage.IndexOf("ORA-24550") != 0 ||
						tcErrormessage.IndexOf("ORA-24760") != 0 ||
						tcErrormessage.IndexOf("ORA-25150") != 0 ||
						tcErrormessage.IndexOf("ORA-25154") != 0 ||
						tcErrormessage.IndexOf("ORA-25155") != 0 ||
						tcErrormessage.IndexOf("ORA-25158") != 0 ||
						tcErrormessage.IndexOf("ORA-25160") != 0 ||
						tcErrormessage.IndexOf("ORA-25161") != 0 ||
						tcErrormessage.IndexOf("ORA-25183") != 0 ||
						tcErrormessage.IndexOf("ORA-25202") != 0 ||
						tcErrormessage.IndexOf("ORA-25203") != 0 ||
						tcErrormessage.IndexOf("ORA-25206") != 0 ||
						tcErrormessage.IndexOf("ORA-25207") != 0 ||
						tcErrormessage.IndexOf("ORA-25226") != 0)
					{
						// This chain also lists 'Error_65', the only prefix in it without 'ORA-',
						// tested by the same rule as the others.
						lobranomex.gcErrormessage = "Technical_issue";
					}
					else if (tcErrormessage.IndexOf("ORA-25426") != 0 ||
						tcErrormessage.IndexOf("ORA-25430") != 0 ||
						tcErrormessage.IndexOf("ORA-25460") != 0 ||
						tcErrormessage.IndexOf("ORA-25466") != 0 ||
						tcErrormessage.IndexOf("ORA-25477") != 0 ||
						tcErrormessage.IndexOf("ORA-25480") != 0 ||
						tcErrormessage.IndexOf("ORA-25481") != 0 ||
						tcErrormessage.IndexOf("ORA-25482") != 0 ||
						tcErrormessage.IndexOf("ORA-25486") != 0 ||
						tcErrormessage.IndexOf("ORA-25487") != 0 ||
						tcErrormessage.IndexOf("ORA-25492") != 0 ||
						tcErrormessage.IndexOf("ORA-25560") != 0 ||
						tcErrormessage.IndexOf("ORA-25401") != 0 ||
						tcErrormessage.IndexOf("ORA-25699") != 0 ||
						tcErrormessage.IndexOf("ORA-25706") != 0 ||
						tcErrormessage.IndexOf("ORA-25711") != 0 ||
						tcErrormessage.IndexOf("ORA-25731") != 0 ||
						tcErrormessage.IndexOf("ORA-25732") != 0 ||
						tcErrormessage.IndexOf("ORA-25736") != 0 ||
						tcErrormessage.IndexOf("ORA-25748") != 0 ||
						tcErrormessage.IndexOf("ORA-25811") != 0 ||
						tcErrormessage.IndexOf("ORA-26040") != 0)
					{
						// Order inside one chain does not change its result, since the ORs stop at
						// the first true test; it only changes how many IndexOf calls run, here at
						// most twenty-two.
						lobranomex.gcErrormessage = "AQO_error";
					}
					else if (tcErrormessage.IndexOf("ORA-1764") != 0)
					{
						// Holds for any message not starting with 'ORA-1764'.
						lobranomex.gcErrormessage = "Join error";
					}
					else if (tcErrormessage.IndexOf("ORA-1765") != 0)
					{
						// Holds for any message not starting with 'ORA-1765'; the text is stored
						// exactly as written.
						lobranomex.gcErrormessage = "Snynym problem";
					}
					else if (tcErrormessage.IndexOf("ORA-1843") != 0)
					{
						// The stored text ends with a space, which an exact comparison by a caller
						// has to include.
						lobranomex.gcErrormessage = "nicht einmal erlaubt ";
					}
					else if (tcErrormessage.IndexOf("ORA-2220") != 0)
					{
						// Holds for any message not starting with 'ORA-2220'.
						lobranomex.gcErrormessage = "Database_problem";
					}
					else if (tcErrormessage.IndexOf("ORA-2365") != 0)
					{
						// Holds for any message not starting with 'ORA-2365'.
						lobranomex.gcErrormessage = "Bad license";
					}
					else if (tcErrormessage.IndexOf("ORA-12201") != 0)
					{
						// Holds for any message not starting with 'ORA-12201'.
						lobranomex.gcErrormessage = "Too_short";
					}
					else if (tcErrormessage.IndexOf("ORA-12495") != 0)
					{
						// Holds for any message not starting with 'ORA-12495'.
						lobranomex.gcErrormessage = "Oracle_was_not_shut_down_correctly";
					}
					else if (tcErrormessage.IndexOf("ORA-24372") != 0)
					{
						// 'ORA-24371' sits in the Database_issue chain and 'ORA-24373' in the next
						// chain, so neighbouring codes are tested in three different branches.
						lobranomex.gcErrormessage = "Need_reboot";
					}
					else if (tcErrormessage.IndexOf("ORA-2068") != 0 ||
						tcErrormessage.IndexOf("ORA-2069") != 0 ||
						tcErrormessage.IndexOf("ORA-2070") != 0 ||
						tcErrormessage.IndexOf("ORA-2071") != 0 ||
						tcErrormessage.IndexOf("ORA-2072") != 0 ||
						tcErrormessage.IndexOf("ORA-2073") != 0 ||
						tcErrormessage.IndexOf("ORA-2074") != 0 ||
						tcErrormessage.IndexOf("ORA-2075") != 0 ||
						tcErrormessage.IndexOf("ORA-2076") != 0 ||
						tcErrormessage.IndexOf("ORA-2077") != 0 ||
						tcErrormessage.IndexOf("ORA-2078") != 0 ||
						tcErrormessage.IndexOf("ORA-2079") != 0 ||
						tcErrormessage.IndexOf("ORA-2080") != 0 ||
						tcErrormessage.IndexOf("ORA-2081") != 0 ||
						tcErrormessage.IndexOf("ORA-2082") != 0 ||
						tcErrormessage.IndexOf("ORA-2083") != 0 ||
						tcErrormessage.IndexOf("ORA-2084") != 0 ||
						tcErrormessage.IndexOf("ORA-2203") != 0 ||
						tcErrormessage.IndexOf("ORA-2204") != 0 ||
						tcErrormessage.IndexOf("ORA-2205") != 0 ||
						tcErrormessage.IndexOf("ORA-2206") != 0 ||
						tcErrormessage.IndexOf("ORA-2207") != 0 ||
						tcErrormessage.IndexOf("ORA-2208") != 0 ||
						tcErrormessage.IndexOf("ORA-2209") != 0 ||
						tcErrormessage.IndexOf("ORA-2212") != 0 ||
						tcErrormessage.IndexOf("ORA-2215") != 0 ||
						tcErrormessage.IndexOf("ORA-24374") != 0 ||
						tcErrormessage.IndexOf("ORA-24378") != 0 ||
						tcErrormessage.IndexOf("ORA-24379") != 0 ||
						tcErrormessage.IndexOf("ORA-24380") != 0 ||
						tcErrormessage.IndexOf("ORA-24373") != 0 ||
						tcErrormessage.IndexOf("ORA-24385") != 0)
					{
						// Like the German text above, this one ends with a trailing space that is
						// part of the stored value.
						lobranomex.gcErrormessage = "keine Plsql - Notation ";
					}
					else if (tcErrormessage.IndexOf("ORA-31202") != 0 ||
						tcErrormessage.IndexOf("ORA-19279") != 0 ||
						tcErrormessage.IndexOf("ORA-23620") != 0 ||
						tcErrormessage.IndexOf("ORA-22609") != 0 ||
						tcErrormessage.IndexOf("ORA-23283") != 0 ||
						tcErrormessage.IndexOf("ORA-27364") != 0 ||
						tcErrormessage.IndexOf("ORA-27365") != 0)
					{
						// Last test of the chain; when every test above is false, gcErrormessage
						// keeps whatever value it had before the call, because no default text is
						// assigned.
						lobranomex.gcErrormessage = "No_Access";
					}
				}
				else if (tcErrormessage.IndexOf("ORA-28557") != 0)
				{
					// This branch is reached for a message that begins with 'ORA-28556', since
					// such a message cannot also begin with 'ORA-28557'; lnPos is -1 when
					// 'ORA-28558' is absent.
					int lnPos = tcErrormessage.IndexOf("ORA-28558");
					// Takes lnPos - 11 characters from index 10: with 'ORA-28558' at index 30 that
					// is Substring(10, 19), characters 10 through 28. With lnPos -1 the length is
					// -12, and any lnPos below 11 also gives a negative length; Substring then
					// throws ArgumentOutOfRangeException, the catch block takes over and the next
					// line does not run.
					lcErrortext = tcErrormessage.Substring(10, lnPos - 11);
					// Stores the whole incoming message with another 'ORA-' in front, so
					// 'ORA-28556: x' becomes 'ORA-ORA-28556: x'; the slice from the line above is
					// not part of it.
					lobranomex.gcErrormessage = "ORA-" + tcErrormessage;
				}
				else
				{
					// Same value as the branch above: the full message prefixed with 'ORA-'.
					lobranomex.gcErrormessage = "ORA-" + tcErrormessage;
				}
				#endregion

			}
			#endregion

			#region Catch
			catch (Exception exc)
			{
				// Stays empty unless the stack trace carries a ':line' marker past its first
				// character.
				string lcLinenumber = string.Empty;
				// ':line' contains no regex metacharacters, so this works as a plain substring
				// search in the trace.
				if (System.Text.RegularExpressions.Regex.IsMatch(exc.StackTrace, ":line"))
				{
					// Index > 0 leaves out a match at the very start of the trace.
					if (System.Text.RegularExpressions.Regex.Match(exc.StackTrace, ":line").Index > 0)
					{
						// Keeps everything from six characters past the start of the first 'line'
						// in the trace to the end of the trace, so the text can run on into later
						// frames.
						lcLinenumber = exc.StackTrace.Substring(exc.StackTrace.IndexOf("line", 0) + 6);
					}
				}

				// GetCurrentMethod().Name gives this method's name, Oraclegenericerror, so the
				// stored text reads 'Oraclegenericerror.cs at line number(' followed by the
				// captured trace text, after the exception message and a line break.
				lobranomex.gcErrormessage = "Message: " + exc.Message + Environment.NewLine +
					"Error raised in the class: " + System.Reflection.MethodBase.GetCurrentMethod().Name +
						".cs at line number(" + lcLinenumber;

				// Uses the same two literals as the first branch, but passes the stack trace where
				// that branch passes the incoming message, and the composed failure text as the
				// third argument.
				lobranomex.WriteToErrorLog("Connection_failure", exc.StackTrace, lobranomex.gcErrormessage, lobranomex.gcFirmnumber, "Generalerr", "");

				// The shared connection on lobranomex is closed only on this failure path and only
				// when it is open; any other state is left as it is, and code that goes on using
				// gcConn after a failure must check its State first.
				if (lobranomex.gcConn.State == System.Data.ConnectionState.Open)
				{
					lobranomex.gcConn.Close();
				}
			}
			#endregion
		}
	}
}
