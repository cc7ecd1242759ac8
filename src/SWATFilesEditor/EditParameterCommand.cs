/*
 * Parses one Model.in line into its change type, parameter info, target file and filters. The
 * constructor takes the first blank- or tab-separated token as the command and the second, if
 * there is one, as the value. A regex then splits the command into type, parameter part and a
 * rest, and "__" cuts that rest into a file part and filter fields. The Has and Contains members
 * report whether a filter is set and whether a given value passes it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace SWATFilesEditor
{
    /// <summary>
    /// One Model.in line, "&lt;command&gt; &lt;value&gt;", the command being
    /// type__parameter.ext__hydgrp__soltext__landuse__subbasins__slope__condition (trailing fields
    /// optional, an empty field no filter) or type__parameter.file.ext for one file.
    /// </summary>
    public class EditParameterCommand
    {
        string[] hydrologicGroups;
        string[] soilTextures;
        string[] landuses;
        string[] slopes;

        /// <summary>
        /// A line of blanks alone leaves parts empty and parts[0] throws, so ModelInFile skips such
        /// lines before building a command; tokens after the second are ignored.
        /// </summary>
        public EditParameterCommand(string line, int parameterNumber)
        {
            var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            CommandString = parts[0];
            NewValue = parts.Length > 1 ? parts[1] : "";
            ParameterNumber = parameterNumber;

            // Example: "r__SOL_K(1,3-4).sol__C__CL" gives type "r", parameter part "SOL_K(1,3-4)"
            // and rest "sol__C__CL"; the parameter part ends at the first dot outside brackets or
            // braces, so a dot inside "(...)" or "{...}" stays in it.
            var match = Regex.Match(CommandString, @"^([^_]+)__([^.({]+(?:\([^)]*\)|\{[^}]*\})*)\.(.+)$");
            if (!match.Success)
                throw new FormatException(string.Format("\"{0}\" is not of the form type__parameter.ext", CommandString));
            ChangeType = match.Groups[1].Value;
            ParameterInfo = new ParameterInfo(match.Groups[2].Value);

            // For that rest, fields become ["sol", "C", "CL"]: extension "sol", hydrologic group C
            // and soil texture CL, with the later filters empty.
            var fields = match.Groups[3].Value.Split(new[] { "__" }, StringSplitOptions.None);
            // A file part like "000010001.mgt" splits at its last dot into FileName "000010001"
            // and extension "mgt"; without a dot FileName is null and the whole part is the
            // extension.
            int dot = fields[0].LastIndexOf('.');
            FileName = dot < 0 ? null : fields[0].Substring(0, dot);
            FileExtention = fields[0].Substring(dot + 1);
            hydrologicGroups = GetList(fields, 1);
            soilTextures = GetList(fields, 2);
            landuses = GetList(fields, 3);
            Subbasins = GetList(fields, 4);
            slopes = GetList(fields, 5);
            // Fields past the seventh are ignored.
            ConditionalFilter = fields.Length > 6 ? fields[6] : "";
        }

        /// <summary>
        /// A missing or empty field gives an empty list, which the Has properties report as no
        /// filter; "1, 3,,5" becomes ["1", "3", "5"].
        /// </summary>
        private static string[] GetList(string[] fields, int index)
        {
            return index < fields.Length
                ? fields[index].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray()
                : new string[0];
        }

        /// <summary>
        /// A null value never matches; otherwise the trimmed value is compared with each entry,
        /// ignoring case.
        /// </summary>
        private static bool ListContains(string[] list, string value)
        {
            return value != null && list.Contains(value.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The command as written, without its value.
        /// </summary>
        public string CommandString
        {
            get;
            private set;
        }

        /// <summary>
        /// 1-based position of the command in Model.in.
        /// </summary>
        public int ParameterNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// As written: r, a, v or another letter, which ParameterEditor refuses.
        /// </summary>
        public string ChangeType
        {
            get;
            private set;
        }

        public ParameterInfo ParameterInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// The value as written.
        /// </summary>
        public string NewValue
        {
            get;
            private set;
        }

        public bool HasFileName
        {
            get { return FileName != null; }
        }

        public string FileName
        {
            get;
            private set;
        }

        public string FileExtention
        {
            get;
            private set;
        }

        public bool HasHydrologicGroup
        {
            get { return hydrologicGroups.Length > 0; }
        }

        public bool HydrologicGroupContains(string hydrologicGroup)
        {
            return ListContains(hydrologicGroups, hydrologicGroup);
        }

        public bool HasSoilTexture
        {
            get { return soilTextures.Length > 0; }
        }

        public bool SoilTextureContains(string soilTexture)
        {
            return ListContains(soilTextures, soilTexture);
        }

        public bool HasLanduse
        {
            get { return landuses.Length > 0; }
        }

        public bool LanduseContains(string landuse)
        {
            return ListContains(landuses, landuse);
        }

        public bool HasSlope
        {
            get { return slopes.Length > 0; }
        }

        public bool SlopeContains(string slope)
        {
            return ListContains(slopes, slope);
        }

        public bool HasSubbasin
        {
            get { return Subbasins.Length > 0; }
        }

        /// <summary>
        /// The subbasin numbers as written; empty without the filter.
        /// </summary>
        public string[] Subbasins
        {
            get;
            private set;
        }

        public bool HasConditionalFilter
        {
            get { return ConditionalFilter.Length > 0; }
        }

        /// <summary>
        /// NAME&lt;op&gt;number conditions joined by "&amp;"; see SwatFile.IsInInternalFilterConditions.
        /// </summary>
        public string ConditionalFilter
        {
            get;
            private set;
        }
    }
}
