using System.IO;

namespace SWEdit
{
    /// <summary>
    /// A text file read whole into its lines.
    /// </summary>
    public class FileBase
    {
        public string FileName
        {
            get;
            set;
        }

        public string[] Lines
        {
            get;
            protected set;
        }

        /// <summary>
        /// Reads every line of FileName; a missing file throws FileNotFoundException.
        /// </summary>
        public virtual void Load()
        {
            Lines = File.ReadAllLines(FileName);
        }
    }
}
