using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SWEdit
{
    /// <summary>
    /// Directory listings whose patterns match names whatever their case.
    /// </summary>
    public static class DirectoryHelper
    {
        /// <summary>
        /// Full paths of the files in folder whose names match pattern ("*" and "?" wildcards), sorted.
        /// </summary>
        public static string[] GetFiles(string folder, string pattern)
        {
            var regex = new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            var files = Directory.GetFiles(folder).Where(f => regex.IsMatch(Path.GetFileName(f))).ToArray();
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }
    }
}
