using System;
using System.Globalization;

namespace SWATFilesEditor
{
    public enum ParameterValueType
    {
        Integer,
        Real,
        String
    }

    /// <summary>
    /// One value of a line: its field is the blanks before the value's text and the text itself.
    /// Setting the value rewrites that field alone, keeping its width.
    /// </summary>
    public abstract class ParameterBase
    {
        IParameterDataSource source;
        int start;
        int end;

        protected ParameterBase(IParameterDataSource source, int lineNumber, string name, int start, int end)
        {
            this.source = source;
            LineNumber = lineNumber;
            Name = name;
            this.start = start;
            this.end = end;
        }

        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 1-based.
        /// </summary>
        public int LineNumber
        {
            get;
            private set;
        }

        private string Line
        {
            get { return source.Lines[LineNumber - 1]; }
        }

        /// <summary>
        /// The new value must be a number: an Integer field takes it rounded, and the text is
        /// right-aligned in the field, with a blank kept before it where the field had one.
        /// </summary>
        public string Value
        {
            get
            {
                var text = Line.Substring(start, end - start).Trim();
                if (text.Length == 0)
                    throw new ParameterValueIsUnSpecifiedException(Name);
                return text;
            }
            set
            {
                var valueType = ValueType;
                double number = double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                var text = valueType == ParameterValueType.Integer
                    ? Math.Round(number, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture)
                    : number.ToString(CultureInfo.InvariantCulture);
                int width = end - start;
                if (text.Length > (start > 0 ? width - 1 : width))
                    throw new ArgumentOutOfRangeException("value", text, string.Format("\"{0}\" does not fit in {1} characters.", text, width));
                source.Lines[LineNumber - 1] = Line.Substring(0, start) + text.PadLeft(width) + Line.Substring(end);
            }
        }

        /// <summary>
        /// Integer for a number without ".", Real for another number, String else.
        /// </summary>
        public ParameterValueType ValueType
        {
            get
            {
                double number;
                var text = Value;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return ParameterValueType.String;
                return text.Contains(".") ? ParameterValueType.Real : ParameterValueType.Integer;
            }
        }

        /// <summary>
        /// Thrown for a named field that holds no value.
        /// </summary>
        public class ParameterValueIsUnSpecifiedException : Exception
        {
            public ParameterValueIsUnSpecifiedException(string name)
                : base(string.Format("The value of parameter \"{0}\" is not specified!", name))
            {
            }
        }
    }
}
