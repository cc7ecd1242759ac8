/*
 * Splits the parameter part of a command into its name, a category flag and the list of columns it
 * selects, all computed once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SWATFilesEditor
{
    /// <summary>
    /// The parameter part of a Model.in command, e.g. "SOL_K(1,3-4)": a name, optional 1-based
    /// columns with "a-b" ranges, and an optional "{...}" category.
    /// </summary>
    public class ParameterInfo
    {
        public ParameterInfo(string infoString)
        {
            InfoString = infoString;
            Name = GetParameterNameWithoutColumn(infoString);
            HasCategory = infoString.Contains("{");
            // Braced text is cut out before columns are sought, so a "(" inside "{...}" is not
            // taken for columns; only the first "(...)" counts.
            var columns = Regex.Match(Regex.Replace(infoString, @"\{[^}]*\}", ""), @"\(([^)]*)\)");
            HasColumn = columns.Success;
            var list = new List<int>();
            if (HasColumn)
            {
                foreach (var range in columns.Groups[1].Value.Split(','))
                {
                    // "1,3-4" yields 1, 3, 4: a range adds each column from its first bound to its
                    // last, and a single number adds only itself. A reversed range such as "5-3"
                    // adds none, duplicates stay, and empty or non-numeric text makes int.Parse
                    // throw FormatException.
                    var bounds = range.Split('-').Select(int.Parse).ToArray();
                    for (int column = bounds[0]; column <= bounds[bounds.Length - 1]; column++)
                        list.Add(column);
                }
            }
            Columns = list.ToArray();
        }

        public string InfoString
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public bool HasColumn
        {
            get;
            private set;
        }

        public int[] Columns
        {
            get;
            private set;
        }

        public bool HasCategory
        {
            get;
            private set;
        }

        /// <summary>
        /// The text before the first "(" or "{".
        /// </summary>
        public static string GetParameterNameWithoutColumn(string s)
        {
            int index = s.IndexOfAny(new[] { '(', '{' });
            return index < 0 ? s : s.Substring(0, index);
        }
    }
}
