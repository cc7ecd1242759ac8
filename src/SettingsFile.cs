using SWATFilesEditor;
using System;

namespace SWEdit
{
    class SettingsFile : FileBase, IParameterDataSource
    {
        public override void Load()
        {
            base.Load();
            ReadSettings();
        }

        const int SWATVersion_LineNumber = 1;
        private string ReadValue(int lineNumber)
        {
            var line = Lines[lineNumber - 1];
            var parameter = new Parameter(this, lineNumber);
            return parameter.Value;
        }

        public SWATVersion SWATVersion
        {
            get;
            private set;
        }

        private void ReadSettings()
        {
            try
            {
                var version = ReadValue(SWATVersion_LineNumber).ToLower();
                // A stored value of "2012" becomes "v2012" and parses to SWATVersion.v2012. Any
                // unknown value or read failure falls back to v2012.
                SWATVersion = (SWATVersion)Enum.Parse(typeof(SWATVersion), "v" + version);
            }
            catch
            {
                SWATVersion = SWATVersion.v2012;
            }
        }
    }
}
