using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jalmevio.SWEdit.Utils;

namespace SWEdit
{
    /// <summary>
    /// FolderMap.txt: every file under the model folder, and under the shared backup folder when
    /// there is one, so that a name built in any case finds the file's real path.
    /// </summary>
    class FolderMapFile : FileBase
    {
        public FolderMapFile()
        {
            FileName = Path.Combine(Application.StartupPath, "FolderMap.txt");
        }

        /// <summary>
        /// From a path in any case to the real path on disk.
        /// </summary>
        public CaseInsensitiveStringDictionary<string> FolderMap
        {
            get { return folderMap; }
        }
        CaseInsensitiveStringDictionary<string> folderMap = new CaseInsensitiveStringDictionary<string>();

        public bool Exist
        {
            get { return File.Exists(FileName); }
        }

        public override void Load()
        {
            base.Load();
            FillMap();
        }

        /// <summary>
        /// Scans the folders, fills the map and writes FolderMap.txt.
        /// </summary>
        public void Create()
        {
            var folders = new[] { Application.StartupPath, ParallelProcessingHelper.BackupPath };
            Lines = folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f))
                           .SelectMany(f => Directory.GetFiles(Path.GetFullPath(f), "*", SearchOption.AllDirectories))
                           .Distinct().ToArray();
            File.WriteAllLines(FileName, Lines);
            FillMap();
        }

        private void FillMap()
        {
            folderMap.Clear();
            foreach (var path in Lines.Where(l => l.Length > 0))
                folderMap[path] = path;
        }
    }
}
