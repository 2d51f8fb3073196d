/*
 * Runs an Oracle stored procedure through a command supplied by the caller and turns its output
 * parameters into one result string. Each ArrayList entry is a pipe-delimited description that
 * becomes one command parameter. The positions of the output entries are recorded so their values
 * can be read back after ExecuteNonQuery. tnCallingprocedure then chooses how the result is built:
 * plain concatenation, a comma-joined list, the first parameter's value, or fixed text. The normal
 * returns close the shared loVelmera.gcConn when it is open. Any exception is logged, stored on
 * loVelmera and returned as a "DB Error - " string instead of being thrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Oracle.DataAccess.Client; //Required for Oracle database connectivity


namespace Velmera
{
    public partial class branomex
    {
        /// <summary>
        /// toOraclecommand should arrive with an empty Parameters collection. Output positions are
        /// taken from the entry index and later used to index Parameters, so parameters already
        /// present would shift them. The transaction is attached to the command but is neither
        /// committed nor rolled back here.
        /// </summary>
        public string LD_ExecProcedure(string tcStoredProcedurename,
                                       ArrayList p_Parameter,
                                       long tnCallingprocedure,
                                       OracleCommand toOraclecommand, 
                                       OracleTransaction toOracleTransaction,
                                       branomex loVelmera)
        {
            // Holds the indexes of the output entries, in entry order. It stays null when no entry
            // is an output, and the modes below test that null to return SUCCESS.
            int[] laOutputParams = null;
            OracleCommand loOraclecommand;
            int lnCtr;
            try
            {
                {
                    loOraclecommand = toOraclecommand;
                    // The connection comes from loVelmera, not from this instance, and it is the
                    // same object that every exit path closes.
                    loOraclecommand.Connection = loVelmera.gcConn;
                    loOraclecommand.Transaction = toOracleTransaction;
                    loOraclecommand.CommandText = tcStoredProcedurename;
                    loOraclecommand.CommandType = CommandType.StoredProcedure;

                    for (lnCtr = 0; lnCtr <= p_Parameter.Count - 1; lnCtr++)
                    {
                        string[] laParameter = null;
                        // Field 0 is the parameter name, field 1 is compared with "o" to mark an
                        // output, field 2 is a type code and field 3 is the value. An input entry
                        // with fewer than four fields, or any entry with fewer than two, throws
                        // IndexOutOfRangeException, which the catch reports as a DB Error.
                        laParameter = p_Parameter[lnCtr].ToString().Split('|');
                        if (laParameter[1] == "o")
                        {
                            // The array grows by one for each output, so entries ordered in, out,
                            // in, out leave it as {1, 3}.
                            Array.Resize<int>(ref laOutputParams, laOutputParams == null ? 1 : laOutputParams.Length + 1);
                            laOutputParams[(laOutputParams.Length - 1)] = lnCtr;
                            // Every output is bound as Char with size 5000, whatever type the
                            // procedure declares.
                            loOraclecommand.Parameters.Add(laParameter[0], OracleDbType.Char, 5000).Direction = ParameterDirection.Output;
                        }
                        else
                        {
                            // Type code "i" binds as Decimal, "d" binds as Date and any other code
                            // binds as Char; in every case the value is the string from field 3.
                            if (laParameter[2] == "i")
                            {
                                loOraclecommand.Parameters.Add(laParameter[0], OracleDbType.Decimal).Value = laParameter[3];
                            }
                            else
                            if (laParameter[2] == "d")
                            {
                                loOraclecommand.Parameters.Add(laParameter[0], OracleDbType.Date).Value = laParameter[3];
                            }
                            else
                            {
                                loOraclecommand.Parameters.Add(laParameter[0], OracleDbType.Char).Value = laParameter[3];
                            }
                        }
                    }

                    
                    //Execute the stored procedure
                    loOraclecommand.ExecuteNonQuery();
                    
                    //Check which kind of caller requested this procedure...
                    if (tnCallingprocedure == 0)
                    {
                        // With no outputs, mode 0 only reports SUCCESS.
                        if (laOutputParams == null)
                        {
                            // Close the Connection
                            if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                            return ("SUCCESS");
                        }
                        else
                        {
                            //Build the return string with all the out parameters
                            string lcRetVal = string.Empty;

                            for (int i = 0; i <= laOutputParams.Length - 1; i++)
                            {
                                // Output values are joined with no separator, so outputs "AB" and
                                // "CD" return "ABCD".
                                lcRetVal += loOraclecommand.Parameters[laOutputParams[i]].Value.ToString();
                            }

                            // Close the Connection
                            if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                            return lcRetVal;
                        }

                        
                    }
                    else
                    if (tnCallingprocedure == 1)
                    {
                        // With no outputs, mode 1 behaves like mode 0.
                        if (laOutputParams == null)
                        {
                            // Close the Connection
                            if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                            return ("SUCCESS");
                        }
                        else
                        if (laOutputParams == null)
                        {
                            if (loOraclecommand.Parameters[laOutputParams[0]].Value.ToString().Substring(0, 2) == "SU" | loOraclecommand.Parameters[laOutputParams[0]].Value.ToString().Substring(0, 2) == "Su" | loOraclecommand.Parameters[laOutputParams[0]].Value.ToString().Substring(0, 2) == "su" | loOraclecommand.Parameters[laOutputParams[0]].Value.ToString().Substring(0, 2) == "sU")
                            {
                                //Procedure called func and it returned Success so do not close cursor or connection
                                return loOraclecommand.Parameters[laOutputParams[0]].Value.ToString();
                            }
                            else
                            if (loOraclecommand.Parameters[laOutputParams[0]].Value.ToString().Substring(0, 2) == "NO")
                            {
                                if (loOraclecommand.Parameters[laOutputParams[0]].Value.ToString().Substring(2, 5) != "MAINT")
                                {
                                    //Error has occured return it
                                    return loOraclecommand.Parameters[laOutputParams[0]].Value.ToString();
                                }
                                else
                                {
                                    //System is in Maintenance mode... Return message back
                                    return loOraclecommand.Parameters[laOutputParams[0]].Value.ToString();
                                }
                            }
                            else
                            {
                                // Close the Connection
                                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                                return loOraclecommand.Parameters[laOutputParams[0]].Value.ToString();
                            }
                        }
                        else
                        {
                            //Build the return string with all the out parameters
                            string lcRetVal = string.Empty;
                            bool llSpace = false;

                            // Values that start with SU in any case, or with NO in capitals, are
                            // appended unchanged. Every other value is trimmed and followed by a
                            // comma.
                            for (int i = 0; i <= laOutputParams.Length - 1; i++)
                            {
                                if (Convert.ToString(loOraclecommand.Parameters[laOutputParams[i]].Value).StartsWith("SU", StringComparison.OrdinalIgnoreCase))
                                {
                                    //Procedure called func and it returned Success
                                    if (llSpace == false) llSpace = true;
                                    lcRetVal += loOraclecommand.Parameters[laOutputParams[i]].Value.ToString();
                                }
                                else
                                if (Convert.ToString(loOraclecommand.Parameters[laOutputParams[i]].Value).StartsWith("NO", StringComparison.Ordinal))
                                {
                                    // Both branches append the value unchanged, so the MAINT test
                                    // does not alter the result string.
                                    if (loOraclecommand.Parameters[laOutputParams[i]].Value.ToString().Substring(2, 5) != "MAINT")
                                    {
                                        //Error has occured return it
                                        if (llSpace == false) llSpace = true;
                                        lcRetVal += loOraclecommand.Parameters[laOutputParams[i]].Value.ToString();
                                    }
                                    else
                                    {
                                        //System is in Maintenance mode... Return message back
                                        if (llSpace == false) llSpace = true;
                                        lcRetVal += loOraclecommand.Parameters[laOutputParams[i]].Value.ToString();
                                    }
                                }
                                else
                                {
                                    if (llSpace == false) llSpace = true;
                                    // An output of " A " followed by one of "B" builds "A,B,".
                                    lcRetVal += loOraclecommand.Parameters[laOutputParams[i]].Value.ToString().Trim() + ',';
                                }
                            }
                            // Drops the last character, which for the example above is the
                            // trailing comma, giving "A,B".
                            if (lcRetVal.Length > 0) lcRetVal = lcRetVal.Substring(0, lcRetVal.Length - 1);
                            // Close the Connection
                            if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                            return lcRetVal;
                        }
                    }
                    else
                    if (tnCallingprocedure == 2)
                    {
                        // Close the Connection
                        if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                        // Mode 2 returns the value of whichever parameter was added first, whether
                        // input or output, and both branches return the same text. With no
                        // entries, Parameters[0] throws and the catch supplies the result.
                        if (Convert.ToString(loOraclecommand.Parameters[0].Value).StartsWith("SU", StringComparison.OrdinalIgnoreCase))
                        {
                            return loOraclecommand.Parameters[0].Value.ToString();
                        }
                        else
                        {
                            return loOraclecommand.Parameters[0].Value.ToString();
                        }
                    }
                    else
                    {
                        // Close the Connection
                        if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                        // Any mode other than 0, 1 or 2 still runs the procedure but returns this
                        // fixed text.
                        return "No parameters";
                    }
                }
            }
            catch (Exception ex)
            {
                // Stays empty unless the stack trace contains " at" after its first character. In
                // that case it takes the stack trace from a fixed offset past the first "at".
                string lcMethodName = string.Empty;
                //Get the calling method
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, " at"))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, " at").Index > 0)
                        lcMethodName = ex.StackTrace.Substring((ex.StackTrace.IndexOf("at", 0) + 6));
                }
                // GetCurrentMethod here names LD_ExecProcedure itself. The text is stored on
                // loVelmera.gcErrormessage and also passed to the error log together with the
                // connection state.
                loVelmera.gcErrormessage = "Error occured - " + ex.Message + Environment.NewLine + "Called from method " + System.Reflection.MethodBase.GetCurrentMethod().Name + " in " + lcMethodName;
                loVelmera.WriteToErrorLog("LD_ExecProcedure", ex.StackTrace, loVelmera.gcErrormessage, "", "Conn info - " + loVelmera.gcConn.State, "");
                if (loVelmera.gcConn.State == ConnectionState.Open) loVelmera.gcConn.Close();
                // Callers tell failure from success by this prefix, because the method returns its
                // error instead of throwing it.
                return "DB Error - " + ex.Message;
            }
        }
                      
    }
}
