using System;
using System.Collections.Generic;
using System.Linq;

namespace SWATFilesEditor.Files
{
    /// <summary>
    /// A SWAT file of "pipe" lines (every extension but .sol): values before "|", the name after
    /// it. Lines without "|" hold no parameter.
    /// </summary>
    public class PipeFile : SwatFile
    {
        public override ParameterBase[] GetParameters(string name)
        {
            var parameters = new List<ParameterBase>();
            for (int i = 0; i < Lines.Length; i++)
            {
                var fieldName = Parameter.GetName(Lines[i]);
                if (fieldName.Length > 0 && fieldName.Equals(name, StringComparison.OrdinalIgnoreCase))
                    parameters.AddRange(ReadFields(i + 1, fieldName, 0, Lines[i].IndexOf('|')));
            }
            return parameters.ToArray();
        }

        protected override IEnumerable<string> FieldNames
        {
            get { return Lines.Select(Parameter.GetName).Where(n => n.Length > 0); }
        }
    }
}
