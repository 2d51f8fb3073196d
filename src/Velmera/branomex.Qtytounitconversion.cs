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
        public double Qtytounitconversion(double tnQuantity, string tcUnitofTrading, string tcUnitofmeasurement, double tnBaseunit, string tcOperationtype)
        {
            double functionReturnValue = 0;
            int linenum = 0;
            try
            {
                functionReturnValue = 0;
                functionReturnValue = 0;

                switch (tcUnitofTrading.Trim())
                {
                    case "MT":
                        {
                            switch (tcUnitofmeasurement.Trim())
                            {
                                case "KG":
                                    {
                                        functionReturnValue = tnQuantity * tnBaseunit / 1000;
                                        break;
                                    }

                                case "KG COMPR":
                                    {
                                        functionReturnValue = tnQuantity * tnBaseunit / 10;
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
                                        functionReturnValue = tnQuantity * tnBaseunit / 1.7;
                                        break;
                                    }

                                case "MTS":
                                    {
                                        functionReturnValue = tnQuantity * tnBaseunit / 500;
                                        break;
                                    }

                                case "PCS":
                                    {
                                        functionReturnValue = Math.Round(tnQuantity * 37.3242 / 170, 0);
                                        break;
                                    }

                                case "PHM":
                                    {
                                        functionReturnValue = Math.Round(tnQuantity * 355.62 / 170, 0);
                                        break;
                                    }

                                case "BA":
                                    {
                                        functionReturnValue = tnQuantity / tnBaseunit;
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
                                        functionReturnValue = tnQuantity * tnBaseunit / 1000;
                                        break;
                                    }

                                case "KG":
                                    {
                                        functionReturnValue = tnQuantity / tnBaseunit;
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
                                        functionReturnValue = tnQuantity * tnBaseunit / 4200;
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
                                        functionReturnValue = tnQuantity / tnBaseunit;
                                        break;
                                    }

                            }

                            break;
                        }

                    default:
                        {
                            functionReturnValue = tnQuantity * (tnBaseunit > 1 ? tnBaseunit : 1);
                            break;
                        }
                }

                gcErrormessage = "";
                return functionReturnValue;
            }
            catch (Exception ex)
            {
                linenum = 0;
                if (Regex.IsMatch(ex.StackTrace, "\\d+\\r"))
                    if (Conversion.Val(Regex.Match(ex.StackTrace, "\\d+\\r").Index) > 0)
                        linenum = Convert.ToInt32(Regex.Match(ex.StackTrace, "\\d+\\r").Value.Trim());
                gcErrormessage = "Error occured while Converting" + ex.Message + Environment.NewLine + " In Method : " + MethodBase.GetCurrentMethod().Name + " Line No: " + linenum;

                if (gcConn.State == ConnectionState.Open)
                    gcConn.Close();
                WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, gcErrormessage, gcFirmnumber, gcUserid + gcLoginipaddress, "");
                return 0;
            }
        }
    }
}
