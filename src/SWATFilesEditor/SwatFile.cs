using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SWEdit;

namespace SWATFilesEditor
{
    /// <summary>
    /// A SWAT input file: its title, its parameters by name, and saving it with its own line ends.
    /// </summary>
    public abstract class SwatFile : FileBase, IParameterDataSource
    {
        static readonly string[] GwFields2009 =
        {
            "SHALLST", "DEEPST", "GW_DELAY", "ALPHA_BF", "GWQMN", "GW_REVAP", "REVAPMN", "RCHRG_DP", "GWHT",
            "GW_SPYLD", "SHALLST_N", "GWSOLP", "HLIFE_NGW"
        };
        static readonly string[] GwFields2012 = GwFields2009.Concat(new[] { "LAT_ORGN", "LAT_ORGP", "ALPHA_BF_D" }).ToArray();
        static readonly string[] MgtFields =
        {
            "NMGT", "IGRO", "PLANT_ID", "LAI_INIT", "BIO_INIT", "PHU_PLT", "BIOMIX", "CN2", "USLE_P", "BIO_MIN",
            "FILTERW", "IURBAN", "URBLU", "IRRSC", "IRRNO", "FLOWMIN", "DIVMAX", "FLOWFR", "DDRAIN", "TDRAIN",
            "GDRAIN", "NROT"
        };

        string newLine = Environment.NewLine;
        bool endsWithNewLine = true;

        static SwatFile()
        {
            TargetSWATVersion = SWATVersion.v2012;
        }

        public static SWATVersion TargetSWATVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Handed in by a caller of the library; the program hands none.
        /// </summary>
        public static ISwatFileStorage Storage
        {
            get;
            set;
        }

        public static ISwatFileStorage BackupStorage
        {
            get;
            set;
        }

        public SwatFileTitle Title
        {
            get;
            private set;
        }

        public override void Load()
        {
            base.Load();
            var text = File.ReadAllText(FileName);
            newLine = text.Contains("\r\n") ? "\r\n" : "\n";
            endsWithNewLine = text.EndsWith("\n");
            Title = new SwatFileTitle(Lines.Length > 0 ? Lines[0] : "");
        }

        public void Save()
        {
            File.WriteAllText(FileName, string.Join(newLine, Lines) + (endsWithNewLine ? newLine : ""));
        }

        /// <summary>
        /// Every value of the named field, one a column; empty when the file lacks the field.
        /// </summary>
        public abstract ParameterBase[] GetParameters(string name);

        /// <summary>
        /// The names of the fields that the file holds.
        /// </summary>
        protected abstract IEnumerable<string> FieldNames
        {
            get;
        }

        /// <summary>
        /// Only the info's columns, where it has some and the file holds them.
        /// </summary>
        public ParameterBase[] GetParameters(ParameterInfo info)
        {
            var parameters = GetParameters(info.Name);
            if (!info.HasColumn)
                return parameters;
            return info.Columns.Where(c => c > 0 && c <= parameters.Length).Select(c => parameters[c - 1]).ToArray();
        }

        /// <summary>
        /// One parameter for each blank-separated value between start and end of a line, its field
        /// taking the blanks before it; one with no value when there is none.
        /// </summary>
        protected ParameterBase[] ReadFields(int lineNumber, string name, int start, int end)
        {
            var matches = Regex.Matches(Lines[lineNumber - 1].Substring(start, end - start), @"\s*\S+").Cast<Match>();
            var parameters = matches.Select(m => (ParameterBase)new Parameter(this, lineNumber, name, start + m.Index, start + m.Index + m.Length)).ToArray();
            return parameters.Length > 0 ? parameters : new ParameterBase[] { new Parameter(this, lineNumber, name, start, end) };
        }

        /// <summary>
        /// NAME&lt;op&gt;number conditions joined by "&amp;" (op: &lt; &lt;= &gt; &gt;= =), each tested on the
        /// first value of NAME in this file.
        /// </summary>
        public bool IsInInternalFilterConditions(string condition)
        {
            foreach (var part in condition.Split('&'))
            {
                var match = Regex.Match(part, @"^\s*([^<>=\s]+)\s*(<=|>=|<|>|=)\s*(\S+)\s*$");
                if (!match.Success)
                    throw new Exception(string.Format("\"{0}\" is not a condition of the form NAME<op>number!", part));
                var parameters = GetParameters(match.Groups[1].Value);
                if (parameters.Length == 0)
                    throw new Exception(string.Format("Parameter \"{0}\" not found in file \"{1}\"!", match.Groups[1].Value, Path.GetFileName(FileName)));

                int comparison = double.Parse(parameters[0].Value, CultureInfo.InvariantCulture)
                    .CompareTo(double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture));
                var op = match.Groups[2].Value;
                if (!(op.Contains("<") && comparison < 0 || op.Contains(">") && comparison > 0 || op.Contains("=") && comparison == 0))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares every .gw, .mgt and .sol file of folder with the field names of TargetSWATVersion,
        /// fills both arrays with "file: NAME" entries and prints each file that differs.
        /// </summary>
        public static void ValidateFiles(string folder, ref string[] missingFields, ref string[] redundantFields)
        {
            var missing = new List<string>();
            var redundant = new List<string>();
            int count = 0;
            int differing = 0;
            var expectedFields = new Dictionary<string, string[]>
            {
                { "gw", TargetSWATVersion == SWATVersion.v2009 ? GwFields2009 : GwFields2012 },
                { "mgt", MgtFields },
                { "sol", Files.SOLFile.LineNames }
            };
            foreach (var pair in expectedFields)
            {
                foreach (var fileName in DirectoryHelper.GetFiles(folder, "*." + pair.Key))
                {
                    var held = FilesCache.ResolveFile(fileName).FieldNames.ToArray();
                    var fileMissing = pair.Value.Except(held, StringComparer.OrdinalIgnoreCase).ToArray();
                    var fileRedundant = held.Except(pair.Value, StringComparer.OrdinalIgnoreCase).ToArray();
                    var name = Path.GetFileName(fileName);
                    count++;
                    if (fileMissing.Length + fileRedundant.Length == 0)
                        continue;
                    differing++;
                    missing.AddRange(fileMissing.Select(f => name + ": " + f));
                    redundant.AddRange(fileRedundant.Select(f => name + ": " + f));
                    ConsoleWriter.WriteLine(string.Format("{0}  missing: {1}  redundant: {2}", name, NamesOrNone(fileMissing), NamesOrNone(fileRedundant)), 4);
                }
            }
            FilesCache.Clear();
            ConsoleWriter.WriteLine(string.Format("{0} files checked, {1} differ from SWAT {2}.", count, differing, TargetSWATVersion), 2);
            missingFields = missing.ToArray();
            redundantFields = redundant.ToArray();
        }

        private static string NamesOrNone(string[] names)
        {
            return names.Length > 0 ? string.Join(", ", names) : "none";
        }
    }
}
