/*
 * Maps Windows-style file paths to their Unix locations through a static folder map. InitStructure
 * must run before GetFileName; it loads an existing map file or creates a new one. A lookup miss
 * rebuilds the map once and retries. A second miss throws an exception naming the file.
 */
using System;
using System.Collections.Generic;

namespace SWEdit
{
    static class UnixFileSystemHelper
    {
        public static string GetFileName(string name)
        {
            try
            {
                return MapFile.FolderMap[name];
            }
            catch (KeyNotFoundException)
            {
                try
                {
                    MapFile.Create();
                    return MapFile.FolderMap[name];
                }
                catch (KeyNotFoundException)
                {
                    throw new Exception(string.Format("The file '{0}' does not exist!", name));
                }
            }
        }

        private static FolderMapFile MapFile
        {
            get;
            set;
        }

        public static void InitStructure()
        {
            MapFile = new FolderMapFile();
            if(MapFile.Exist)
            {
                MapFile.Load();
                return;
            }
            MapFile.Create();
        }
    }
}
