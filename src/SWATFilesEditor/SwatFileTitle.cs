using System.Text.RegularExpressions;

namespace SWATFilesEditor
{
    /// <summary>
    /// Line 1 of a SWAT file, e.g. " .gw file Subbasin:1 HRU:1 Luse:AGRL Soil: 4800016 Slope: 0-9999 ...";
    /// a key that the title lacks reads as "".
    /// </summary>
    public class SwatFileTitle
    {
        public SwatFileTitle(string title)
        {
            Subbasin = ReadValue(title, "Subbasin");
            Landuse = ReadValue(title, "Luse");
            Soil = ReadValue(title, "Soil");
            Slope = ReadValue(title, "Slope");
        }

        private static string ReadValue(string title, string key)
        {
            var match = Regex.Match(title, @"\b" + key + @":\s*(\S+)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : "";
        }

        public string Subbasin
        {
            get;
            private set;
        }

        public string Landuse
        {
            get;
            private set;
        }

        public string Soil
        {
            get;
            private set;
        }

        public bool HasSoil
        {
            get { return Soil.Length > 0; }
        }

        public string Slope
        {
            get;
            private set;
        }
    }
}
