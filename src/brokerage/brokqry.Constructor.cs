/*
 * Declares ten DataTable fields for this partial class and a constructor that does nothing.
 */
using brokerage;
using System.Data;


namespace brokerage
{
	public partial class brokqry
	{
				     private DataTable table1, table2, currentPeriodTable, table4;
						 private DataTable table5, previousPeriodTable, table7, table8;
						 private DataTable table9, table10;

		/// <summary>
		/// Leaves every table field null.
		/// </summary>
		public brokqry()
		{
		}
	}
}
