/*
 * Hands out numbered texts from the ResourceStrings.txt resource embedded in this assembly.
 * ReadString looks the number up in a dictionary that Load builds on first use, under a lock, and
 * keeps for the rest of the process. The small classes in the other namespaces pass each call
 * straight to it, so they all read the one table, and any extra argument they take is dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Brokerage
{
    // The numbered string table: SQL pieces and messages read by number. One data file,
    // ResourceStrings.txt, embedded in the assembly: one entry a line, the number, a tab,
    // and the text exactly to the end of the line.
    public static class ResourceStringTable
    {
        /// <summary>
        /// Null until the first Load that succeeds, then reused as it is; nothing clears or reloads
        /// it.
        /// </summary>
        private static Dictionary<int, string> goStrings;
        private static readonly object goLock = new object();

        public static string ReadString(int tnId)
        {
            string lcText;
            // An unknown number throws KeyNotFoundException rather than giving null or an empty
            // text.
            if (!Load().TryGetValue(tnId, out lcText))
            {
                throw new KeyNotFoundException("String " + tnId + " is not in the string table");
            }
            return lcText;
        }

        private static Dictionary<int, string> Load()
        {
            lock (goLock)
            {
                // This check is inside the lock, so callers that arrive together on first use do
                // not both read the resource.
                if (goStrings != null)
                {
                    return goStrings;
                }
                Dictionary<int, string> loStrings = new Dictionary<int, string>();
                using (Stream loStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Brokerage.ResourceStrings.txt"))
                using (StreamReader loReader = new StreamReader(loStream, System.Text.Encoding.UTF8))
                {
                    string lcLine;
                    while ((lcLine = loReader.ReadLine()) != null)
                    {
                        int lnTab = lcLine.IndexOf('\t');
                        // lnTab > 0 skips blank lines, lines with no tab and lines that start with
                        // a tab. A repeated number keeps its last line. A number part that
                        // Convert.ToInt32 rejects throws out of Load with goStrings still null, so
                        // the next call reads the resource again.
                        if (lnTab > 0)
                        {
                            loStrings[Convert.ToInt32(lcLine.Substring(0, lnTab))] = lcLine.Substring(lnTab + 1);
                        }
                    }
                }
                goStrings = loStrings;
                return goStrings;
            }
        }
    }

    public static class StringLookup
    {
        public static string ReadString(int tnId) { return ResourceStringTable.ReadString(tnId); }
    }
}

namespace brokerage
{
    public static class StringLookup
    {
        public static string ReadString(int tnId) { return Brokerage.ResourceStringTable.ReadString(tnId); }
    }
}

namespace brokerage.A
{
    public static class StringLookup
    {
        public static string ReadString(int tnId) { return Brokerage.ResourceStringTable.ReadString(tnId); }
    }
}

namespace StringTable
{
    public static class ResourceStringTable
    {
        public static string ReadString(int tnId) { return Brokerage.ResourceStringTable.ReadString(tnId); }
    }
}

namespace tranpluspos.Resources
{
    public static class Resource_1_MVE
    {
        public static string GetValue(int tnId, string tcLanguage) { return Brokerage.ResourceStringTable.ReadString(tnId); }
    }
}

namespace Shortage.Properties
{
    public static class ReCaptions
    {
        public static string getResourceString(string tcCaptions, int tnId) { return Brokerage.ResourceStringTable.ReadString(tnId); }
    }
}
