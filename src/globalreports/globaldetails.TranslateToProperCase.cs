/*
 * Substitutes the characters of a keyed string and returns the result in proper case. Two
 * alphabets are read from the resource string table. The first character of the input is the key
 * and picks where the cipher alphabet is rotated to start. Each later character is uppercased,
 * found in the plain alphabet, and replaced by the character at the same position in the rotated
 * cipher alphabet. Any failure, including empty or null input, is logged through library and
 * returns null.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Velmera;
using Microsoft.VisualBasic;
namespace globalreports
{
    public partial class globaldetails
    {
        private string TranslateToProperCase(string fieldValue, int option, Velmera.branomex library)
        {

            try
            {
                string result = null;
                string cipherAlphabet = null;
                string plainAlphabet = null;
                int keyPosition = 0;
                int lastIndex = 0;
                int position = 0;
                string currentChar = null;
                int charIndex = 0;

                string mappedChar = null;
                cipherAlphabet = Brokerage.ResourceStringTable.ReadString(753261);
                plainAlphabet = Brokerage.ResourceStringTable.ReadString(753380);
                // This is 1-based and case-sensitive, and it is 0 when the key character is not in
                // the cipher alphabet.
                keyPosition = Strings.InStr(cipherAlphabet, fieldValue.Substring(0, 1), Microsoft.VisualBasic.CompareMethod.Binary);
                // Doubling the alphabet lets the 59-character window wrap past its end.
                cipherAlphabet = cipherAlphabet + cipherAlphabet;

                if ((keyPosition > 0) == true)
                {
                    // For example, keyPosition 3 takes 59 characters starting at index 2, so the
                    // window begins at the key character.
                    cipherAlphabet = cipherAlphabet.Substring(keyPosition - 1, 59);
                }

                result = "";

                lastIndex = Strings.Len(fieldValue) - 1;

                // The loop starts at index 1, so the key character is never copied to the output.
                for (position = 1; position <= lastIndex; position++)
                {

                    currentChar = Strings.UCase(fieldValue.Substring(position, 1));
                    charIndex = Strings.InStr(plainAlphabet, currentChar, Microsoft.VisualBasic.CompareMethod.Binary);
                    if ((charIndex != 0) == true)
                    {
                        // For example, charIndex 5 takes index 4 of the window. With no key match,
                        // the unrotated doubled alphabet is used.
                        mappedChar = cipherAlphabet.Substring(charIndex - 1, 1);
                    }
                    else
                    {
                        // Characters missing from the plain alphabet pass through already
                        // uppercased.
                        mappedChar = currentChar;
                    }

                    result = result + mappedChar;
                }

                // ProperCase capitalises the first letter of each word and lowercases the rest.
                result = Strings.StrConv(result, Microsoft.VisualBasic.VbStrConv.ProperCase, 0);
                return result;
            }
            catch (Exception ex)
            {
                int lineNumber = 0;

                if ((Regex.IsMatch(ex.StackTrace, Brokerage.ResourceStringTable.ReadString(16693))) == true)
                {

                    if ((Conversion.Val(Regex.Match(ex.StackTrace, Brokerage.ResourceStringTable.ReadString(16693)).Index) > 0) == true)
                    {
                        // Val reads the leading digits found 6 characters past the marker text. It
                        // yields 0 if there are none.
                        lineNumber = Convert.ToInt32(Conversion.Val(ex.StackTrace.Substring(ex.StackTrace.IndexOf(Brokerage.ResourceStringTable.ReadString(16704), 0) + 6)));
                    }
                }
                library.gcErrormessage = Brokerage.ResourceStringTable.ReadString(16717) + ex.Message + Environment.NewLine + Brokerage.ResourceStringTable.ReadString(16764) + MethodBase.GetCurrentMethod().Name + Brokerage.ResourceStringTable.ReadString(16783) + lineNumber;


                // The shared connection is closed only if it is open.
                if ((library.gcConn.State == System.Data.ConnectionState.Open) == true)
                {
                    library.gcConn.Close();
                }

                library.WriteToErrorLog(Brokerage.ResourceStringTable.ReadString(753499) + MethodBase.GetCurrentMethod().Name, ex.StackTrace, library.gcErrormessage, library.gcFirmnumber, library.gcUserid + library.gcLoginipaddress, "");

                // Callers detect failure by null and read the details from library.gcErrormessage.
                return null;
            }
        }
    }
}
