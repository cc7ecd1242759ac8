/*
 * Parses a plain-text table of parameter bounds into a dictionary keyed by parameter name, with a
 * minimum and maximum for each entry. Load reads the lines supplied by the base class and skips
 * blank lines and lines starting with //. It takes the first three whitespace-separated tokens of
 * each remaining line as name, minimum and maximum, parsed with the invariant culture. A problem
 * on any line is rethrown with the line's number and a shortened copy of the line. The editor
 * later looks up limits here by parameter name.
 */
using System;
using System.Globalization;
using Jalmevio.SWEdit.Utils;
using System.Text.RegularExpressions;

namespace SWEdit
{
    public class AbsoluteValuesFile : FileBase
    {
        public override void Load()
        {
            base.Load();
            // Cleared first so that loading again does not trip the duplicate-declaration check
            // below.
            parametersLimits.Clear();
           

            int lineNumber = 1;
            foreach (string line in Lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    string newLine = line.Trim();
                    if (newLine != "" && !newLine.StartsWith("//"))
                    {
                        try
                        {
                            // For a line such as "CN2 35 98" the tokens give name CN2, min 35 and
                            // max 98; any tokens after the third are ignored.
                            Match match = Regex.Match(newLine, @"\S+");
                            string parameterName = match.Value;
                           
                            match = match.NextMatch();
                            float min = 0;
                            try
                            {
                                // A missing token leaves match.Value empty, so the parse fails and
                                // the failure becomes the message below.
                                min = float.Parse(match.Value, CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                throw new Exception("Please input the minimum value.");
                            }
                           
                            match = match.NextMatch();
                            float max = 0;
                            try
                            {
                                max = float.Parse(match.Value, CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                                throw new Exception("Please input the maximum value.");
                            }

                            try
                            {
                                ParametersLimits.Add(parameterName, new ParameterLimits(min, max));
                            }
                            catch (ArgumentException)
                            {
                                throw new Exception(string.Format("There is more than one declaration for the parameter: \"{0}\" in the absolute values file!", parameterName));
                            }
                        }
                        catch (Exception exception)
                        {
                            // The line number is 1-based and counts blank and comment lines too;
                            // lines longer than 30 characters are cut to 30 plus "...".
                            throw new Exception(string.Format("An Exception happend while reading absolute values.\r\nError Message: {2}\r\nLine number {0}-> \"{1}\"",lineNumber, (newLine.Length < 30 ? newLine : newLine.Substring(0, 30) + "..."), exception.Message));

                        }
                    }
                }
                lineNumber++; 
            }
        }

        public CaseInsensitiveStringDictionary<ParameterLimits> ParametersLimits
        {
            get { return parametersLimits; }
        }
        CaseInsensitiveStringDictionary<ParameterLimits> parametersLimits = new CaseInsensitiveStringDictionary<ParameterLimits>();
    }
}
