/*
 * Converts a quantity into another unit by picking a formula first from the trimmed trading unit
 * and then from the trimmed measurement unit, mostly scaling by the base-unit factor. A trading
 * unit with no case goes to the default multiply. A known trading unit paired with an unknown
 * measurement unit leaves the result at 0. Success clears the shared gcErrormessage. Any exception
 * sets that message, closes the shared gcConn if it is open, writes an error-log entry and returns
 * 0.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace Velmera
{
    public partial class branomex
    {
        /// <summary>
        /// A null tcUnitofTrading makes Trim throw, so the call ends in the catch block and returns
        /// 0. A zero tnBaseunit in a division yields Infinity or NaN rather than an exception.
        /// </summary>
        public double Qtytounitconversion(double tnQuantity, string tcUnitofTrading, string tcUnitofmeasurement, double tnBaseunit, string tcOperationtype)
        {
            // Stays 0 when the inner switch matches no measurement unit.
            double lnResult = 0;
            int lnLinenumber = 0;
            try
            {
                lnResult = 0;
                lnResult = 0;

                // Codes are trimmed but compared case-sensitively, so "mt" falls to the default
                // branch.
                switch (tcUnitofTrading.Trim())
                {
                    case "MT":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "KG":
                                    {
                                        // Example: quantity 2500 with base unit 2 gives 2500 * 2 /
                                        // 1000 = 5.
                                        lnResult = tnQuantity * tnBaseunit / 1000;
                                        break;
                                    }

                                case "KG COMPR":
                                    {
                                        lnResult = tnQuantity * tnBaseunit / 10;
                                        break;
                                    }

                            }

                            break;
                        }

                    case "BA":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "KG COMPR":
                                    {
                                        lnResult = tnQuantity * tnBaseunit / 1.7;
                                        break;
                                    }

                                case "MTS":
                                    {
                                        lnResult = tnQuantity * tnBaseunit / 500;
                                        break;
                                    }

                                case "PCS":
                                    {
                                        // Ignores tnBaseunit. Math.Round rounds half to even here,
                                        // so quantity 170 gives 37.3242, which rounds to 37.
                                        lnResult = Math.Round(tnQuantity * 37.3242 / 170, 0);
                                        break;
                                    }

                                case "PHM":
                                    {
                                        lnResult = Math.Round(tnQuantity * 355.62 / 170, 0);
                                        break;
                                    }

                                case "BA":
                                    {
                                        // Base unit 0 gives Infinity, or NaN when the quantity is
                                        // also 0.
                                        lnResult = tnQuantity / tnBaseunit;
                                        break;
                                    }

                            }

                            break;
                        }

                    case "KG":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "GM":
                                    {
                                        lnResult = tnQuantity * tnBaseunit / 1000;
                                        break;
                                    }

                                case "KG":
                                    {
                                        lnResult = tnQuantity / tnBaseunit;
                                        break;
                                    }

                            }

                            break;
                        }

                    case "BD":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "BD":
                                    {
                                        // Example: quantity 2100 with base unit 4 gives 2100 * 4 /
                                        // 4200 = 2.
                                        lnResult = tnQuantity * tnBaseunit / 4200;
                                        break;
                                    }

                            }

                            break;
                        }

                    case "PCS":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "KG":
                                    {
                                        lnResult = tnQuantity / tnBaseunit;
                                        break;
                                    }

                            }

                            break;
                        }

                    default:
                        {
                            // A base unit of 1 or less, including 0 and negatives, counts as 1.
                            // Quantity 5 with base 0.5 gives 5, and with base 3 gives 15.
                            lnResult = tnQuantity * (tnBaseunit > 1 ? tnBaseunit : 1);
                            break;
                        }
                }

                // Callers can tell a real 0 result from a failure only by this message, because
                // the catch block also returns 0.
                gcErrormessage = "";
                return lnResult;
            }
            catch (Exception ex)
            {
                lnLinenumber = 0;
                // Takes the first run of digits followed by a carriage return in the stack trace
                // as the line number. Digits appear there only when line information is available,
                // and a match at index 0 is ignored, so the number is often 0.
                if (Regex.IsMatch(ex.StackTrace, "\\d+\\r"))
                    if (Conversion.Val(Regex.Match(ex.StackTrace, "\\d+\\r").Index) > 0)
                        lnLinenumber = Convert.ToInt32(Regex.Match(ex.StackTrace, "\\d+\\r").Value.Trim());
                gcErrormessage = "Error occured while Converting" + ex.Message + Environment.NewLine + " In Method : " + MethodBase.GetCurrentMethod().Name + " Line No: " + lnLinenumber;

                // The connection is shared with other methods of this class, so a failure here
                // closes it for them as well.
                if (gcConn.State == ConnectionState.Open)
                    gcConn.Close();
                WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, gcErrormessage, gcFirmnumber, gcUserid + gcLoginipaddress, "");
                // Returns the same 0 as an unmatched unit pair, so failure shows only through
                // gcErrormessage.
                return 0;
            }
        }
    }
}
