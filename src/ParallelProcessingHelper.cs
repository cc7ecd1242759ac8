using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SWEdit
{
    /// <summary>
    /// Settings of parallel copies of the model, read from ParallelProcessing.txt when it exists.
    /// </summary>
    static class ParallelProcessingHelper
    {
        /// <summary>
        /// The folder of the backup shared by the copies (line 1), or null without the file.
        /// </summary>
        public static string BackupPath
        {
            get
            {
                var fileName = Path.Combine(Application.StartupPath, "ParallelProcessing.txt");
                return File.Exists(fileName) ? File.ReadLines(fileName).Select(l => l.Trim()).FirstOrDefault() : null;
            }
        }
    }
}
