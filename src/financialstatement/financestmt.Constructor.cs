/*
 * Declares an empty public parameterless constructor for the partial financestmt class, so callers
 * can create instances with new financestmt().
 */
using System.Security.Cryptography.X509Certificates;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Chilkat;

using Oracle.DataAccess;
using Oracle.DataAccess.Client;

namespace financialstatement
{
	public partial class financestmt
	{
		public financestmt()
		{
		}
	}
}
