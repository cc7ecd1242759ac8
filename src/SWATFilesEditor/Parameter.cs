namespace SWATFilesEditor
{
    /// <summary>
    /// A value of a "pipe" line: values before "|", the name after it up to ":".
    /// </summary>
    public class Parameter : ParameterBase
    {
        /// <summary>
        /// The whole text before "|" (the whole line without one) as one value.
        /// </summary>
        public Parameter(IParameterDataSource source, int lineNumber)
            : base(source, lineNumber, GetName(source.Lines[lineNumber - 1]), 0,
                   source.Lines[lineNumber - 1].Split('|')[0].TrimEnd().Length)
        {
        }

        public Parameter(IParameterDataSource source, int lineNumber, string name, int start, int end)
            : base(source, lineNumber, name, start, end)
        {
        }

        /// <summary>
        /// The text after "|" up to ":", trimmed; empty for a line without "|".
        /// </summary>
        public static string GetName(string line)
        {
            int pipe = line.IndexOf('|');
            return pipe < 0 ? "" : line.Substring(pipe + 1).Split(':')[0].Trim();
        }
    }
}
