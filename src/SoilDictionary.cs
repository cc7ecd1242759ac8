/*
 * Builds a case-insensitive table from soil name to soil texture. It reads every .sol file in a
 * folder whose base name is nine characters of digits. Each file is loaded through FilesCache, and
 * progress counts go to an optional result writer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Jalmevio.SWEdit.Utils;

namespace SWEdit
{
    public class SoilDictionary
    {
        IResultWriter resultWriter;
        CaseInsensitiveStringDictionary<string> soils = new CaseInsensitiveStringDictionary<string>();
        string soilFilesPath = "";

        public SoilDictionary(string soilFilesPath, IResultWriter resultWriter)
        {
            this.resultWriter = resultWriter;
            this.soilFilesPath = soilFilesPath;

            int i = 0;

            foreach (var file in DirectoryHelper.GetFiles(soilFilesPath, "*.sol").Where(f=> 
            {
                var shortName = Path.GetFileNameWithoutExtension(f);
                // Whitespace around the digits is allowed by the pattern, but the whole name must
                // still be nine characters long, for example "000010001".
                return Regex.IsMatch(shortName, @"^\s*\d+\s*$") //digital
                    && shortName.Length == 9; //9 digits
            }))
            {
                try
                {
                    // If the cached file is not a SOLFile, the cast yields null. The following
                    // Title access then throws, and that error is reported through the wrapping
                    // exception below.
                    var solFile = FilesCache.ResolveFile(file) as SWATFilesEditor.Files.SOLFile;
                    i++;
                    WriteResult($"Creating Soil Texture Table: Reading soil files...{i}");
                    // When two files share a soil name, the first one read keeps its texture.
                    if (!soils.ContainsKey(solFile.Title.Soil))
                        soils.Add(solFile.Title.Soil, solFile.SoilTexture);
                }
                catch(Exception ex)
                {
                    // Only the inner message is kept, with the failing file's name prepended.
                    throw new Exception($"An Exception happened while reading file \"{Path.GetFileName(file)}\":\r\n{ex.Message}");
                }
            }
        }

        private void WriteResult(string result)
        {
            if (resultWriter != null)
                resultWriter.WriteResult(result);
        }

        public string GetTexture(string soilName)
        {
            return soils[soilName];
        }
    }
}
