// Stand-in for the Visual Basic runtime (Microsoft.VisualBasic.dll), which Debian's Mono does
// not ship: only the members Datum calls, written for this project.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic
{
    public enum CompareMethod { Binary = 0, Text = 1 }

    public enum VbStrConv { None = 0, Uppercase = 1, Lowercase = 2, ProperCase = 3 }

    public static class Conversion
    {
        // The number at the start of a text (blanks are skipped), 0 when there is none.
        public static double Val(string InputStr)
        {
            string lcText = (InputStr ?? "").Replace(" ", "").Replace("\t", "");
            int lnEnd = 0;
            // Only digits, the first '.' and a leading sign count in this stub, so Val("1e3")
            // gives 1 and Val("&HFF") gives 0. Visual Basic's Val reads the exponent and the &H
            // and &O prefixes and gives 1000 and 255.
            while (lnEnd < lcText.Length && (char.IsDigit(lcText[lnEnd]) || (lcText[lnEnd] == '.' && lcText.IndexOf('.') == lnEnd) || (lnEnd == 0 && (lcText[0] == '-' || lcText[0] == '+'))))
            {
                lnEnd++;
            }
            double lnValue;
            return double.TryParse(lcText.Substring(0, lnEnd), NumberStyles.Float, CultureInfo.InvariantCulture, out lnValue) ? lnValue : 0;
        }

        public static double Val(object Expression)
        {
            return Expression is IConvertible && !(Expression is string) ? Convert.ToDouble(Expression, CultureInfo.InvariantCulture) : Val(Convert.ToString(Expression, CultureInfo.InvariantCulture));
        }
    }

    public static class Strings
    {
        public static string Trim(string str) { return str == null ? "" : str.Trim(' '); }

        public static string UCase(string Value) { return Value == null ? "" : Value.ToUpperInvariant(); }

        public static int Len(string Expression) { return Expression == null ? 0 : Expression.Length; }

        public static string Left(string str, int Length) { return str == null ? "" : str.Substring(0, Math.Min(Length, str.Length)); }

        // 1-based position of String2 in String1, 0 when it is not there.
        public static int InStr(string String1, string String2, CompareMethod Compare = CompareMethod.Binary)
        {
            if (string.IsNullOrEmpty(String1)) return 0;
            if (string.IsNullOrEmpty(String2)) return 1;
            return String1.IndexOf(String2, Compare == CompareMethod.Binary ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) + 1;
        }

        public static string StrConv(string str, VbStrConv Conversion, int LocaleID = 0)
        {
            if (str == null) return null;
            // LocaleID is ignored here, unlike Visual Basic, which converts by that locale.
            switch (Conversion)
            {
                case VbStrConv.Uppercase: return str.ToUpperInvariant();
                case VbStrConv.Lowercase: return str.ToLowerInvariant();
                case VbStrConv.ProperCase: return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(str.ToLowerInvariant());
                default: return str;
            }
        }
    }

    public static class Information
    {
        public static int UBound(Array Array, int Rank = 1) { return Array.GetUpperBound(Rank - 1); }
    }
}

namespace Microsoft.VisualBasic
{
    public static class Constants
    {
        public const string vbCrLf = "\r\n";
    }
}

namespace Microsoft.VisualBasic.CompilerServices
{
    public static class Conversions
    {
        public static string ToString(int Value) { return Value.ToString(CultureInfo.InvariantCulture); }
    }
}
