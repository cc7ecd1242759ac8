using System.Collections.Generic;
using System.IO;
using SWATFilesEditor;
using SWATFilesEditor.Files;

namespace SWEdit
{
    /// <summary>
    /// Loads each SWAT file once per path and keeps track of the files to save.
    /// </summary>
    public static class FilesCache
    {
        static Dictionary<string, SwatFile> files = new Dictionary<string, SwatFile>();
        static List<SwatFile> modifiedFiles = new List<SwatFile>();

        /// <summary>
        /// The loaded file for path: a SOLFile for ".sol", a PipeFile for any other extension.
        /// </summary>
        public static SwatFile ResolveFile(string path)
        {
            SwatFile file;
            if (files.TryGetValue(path, out file))
                return file;

            file = Path.GetExtension(path).ToLower() == ".sol" ? (SwatFile)new SOLFile() : new PipeFile();
            file.FileName = path;
            file.Load();
            files.Add(path, file);
            return file;
        }

        public static void SetAsModified(SwatFile file)
        {
            if (!modifiedFiles.Contains(file))
                modifiedFiles.Add(file);
        }

        /// <summary>
        /// Saves every modified file and returns how many were saved.
        /// </summary>
        public static int SaveAll(IFileSaveResultWriter resultWriter)
        {
            int index = 0;
            foreach (var file in modifiedFiles)
            {
                file.Save();
                resultWriter.WriteResult(file, ++index);
            }
            modifiedFiles.Clear();
            return index;
        }

        public static void Clear()
        {
            files.Clear();
            modifiedFiles.Clear();
        }
    }
}
