using System;
using System.Collections.Generic;
using System.Linq;

namespace SWATFilesEditor.Files
{
    /// <summary>
    /// A .sol file: each field has its own line, from line 2 on; the value follows the first ":",
    /// one a soil layer (12 characters each) from SOL_Z on. Columns pick layers.
    /// </summary>
    public class SOLFile : SwatFile
    {
        /// <summary>
        /// The field names of lines 2 to 19.
        /// </summary>
        internal static readonly string[] LineNames =
        {
            "SNAM", "HYDGRP", "SOL_ZMX", "ANION_EXCL", "SOL_CRK", "TEXTURE", "SOL_Z", "SOL_BD", "SOL_AWC",
            "SOL_K", "SOL_CBN", "CLAY", "SILT", "SAND", "ROCK", "SOL_ALB", "USLE_K", "SOL_EC"
        };
        static readonly string[] TextNames = { "SNAM", "HYDGRP", "TEXTURE" };

        public string SoilTexture
        {
            get { return GetParameters("TEXTURE")[0].Value; }
        }

        public override ParameterBase[] GetParameters(string name)
        {
            int index = Array.FindIndex(LineNames, n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
            int lineNumber = index + 2;
            if (index < 0 || lineNumber > Lines.Length)
                return new ParameterBase[0];

            var line = Lines[lineNumber - 1];
            int start = line.IndexOf(':') + 1;
            if (TextNames.Contains(LineNames[index]))
                return new ParameterBase[] { new Parameter(this, lineNumber, LineNames[index], start, line.TrimEnd().Length) };
            return ReadFields(lineNumber, LineNames[index], start, line.Length);
        }

        protected override IEnumerable<string> FieldNames
        {
            get { return LineNames.Take(Lines.Length - 1); }
        }
    }
}
