using System.IO;
using System.Windows.Forms;

namespace SWEdit
{
    /// <summary>
    /// The run's log, SWEdit.log in the model folder, rewritten each run.
    /// </summary>
    static class Logger
    {
        static StreamWriter writer;

        public static bool Initialized
        {
            get;
            private set;
        }

        public static void Initialize()
        {
            writer = new StreamWriter(Path.Combine(Application.StartupPath, "SWEdit.log"), false);
            Initialized = true;
        }

        /// <summary>
        /// Does nothing before Initialize or after Close.
        /// </summary>
        public static void WriteLine(string text)
        {
            if (writer != null)
                writer.WriteLine(text);
        }

        /// <summary>
        /// Safe to call more than once.
        /// </summary>
        public static void Close()
        {
            if (writer != null)
                writer.Close();
            writer = null;
        }
    }
}
