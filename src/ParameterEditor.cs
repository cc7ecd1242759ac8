/*
 * Applies one edit command to every matching model file in the application's startup folder and
 * logs each changed value. Modify validates the change type, builds a candidate list from an
 * explicit file name, a subbasin list or all files with the extension, and then filters it by
 * title-based conditions. For each remaining file it reads the same parameter from the copy in the
 * backup folder and computes the new value from that backup value. It clamps the result to the
 * supplied limits and writes it into the cached file. Changed files are only marked as modified,
 * and writing them to disk is left to the file cache's save step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using SWATFilesEditor;
using SWATFilesEditor.Files;

namespace SWEdit
{
    public class ParameterEditor
    {
        string applicationPath = "";
        string backupPath = "";
        SoilDictionary soilDictionary;
        EditParameterCommand editParameterCommand;
        ParameterLimits parameterLimits;

        public ParameterEditor(EditParameterCommand editParameterCommand, ParameterLimits parameterLimits,
                               SoilDictionary soilDictionary, string backupPath)
        {
            this.editParameterCommand = editParameterCommand;
            this.parameterLimits = parameterLimits;
            // All file searches in Modify look only in this directory.
            applicationPath = Application.StartupPath;
            this.backupPath = backupPath;
            this.soilDictionary = soilDictionary;
        }

        public int Modify(IParameterEditorResultWriter resultWriter)
        {
            // Maps the one-letter change type to a label for the console header; the check below
            // rejects anything else before any file is touched.
            string changeTypeString = "";
            switch (editParameterCommand.ChangeType.ToLower())
            {
                case "r" :
                    changeTypeString = "relative change";
                    break;
                case "a" :
                    changeTypeString = "absolute change";
                    break;
                case "v" :
                    changeTypeString = "replace";
                    break;
            }

            if (editParameterCommand.ChangeType.ToLower() != "a" &&
                editParameterCommand.ChangeType.ToLower() != "r" &&
                editParameterCommand.ChangeType.ToLower() != "v")
            {
                throw new MethodOutOfRangeException();
            }

            resultWriter.WriteLineParameterEditingResult(
                string.Format("  Parameter:        {0}", editParameterCommand.ParameterInfo.InfoString.ToUpper()));
            resultWriter.WriteLineParameterEditingResult(string.Format("  File:             {0}",
                                                                       (editParameterCommand.HasFileName)
                                                                           ? editParameterCommand.FileName.ToLower() +
                                                                             "." +
                                                                             editParameterCommand.FileExtention.ToLower
                                                                                 ()
                                                                           : editParameterCommand.FileExtention.
                                                                                 ToLower()));
            resultWriter.WriteLineParameterEditingResult(string.Format("  Value:            ({0})",
                                                                       editParameterCommand.NewValue));
            resultWriter.WriteLineParameterEditingResult(string.Format("  Method:           {0}", changeTypeString));

            List<string> fileNames = new List<string>();
            var subbasins = new List<string>(editParameterCommand.Subbasins);

            // At least one file with the extension must exist in the folder, even if the filters
            // later exclude all of them.
            if (DirectoryHelper.GetFiles(applicationPath, string.Format("*.{0}", editParameterCommand.FileExtention)).Length <= 0)
            {
                throw new Exception(string.Format("Cannot find any \".{0}\" file!", editParameterCommand.FileExtention));
            }
                       
            // Candidates come from one source only: an explicit file name wins, then the subbasin
            // list, then every file with the extension.
            if (editParameterCommand.HasFileName)
            {
                fileNames.Add(Path.Combine(applicationPath, string.Format("{0}.{1}", editParameterCommand.FileName, editParameterCommand.FileExtention)));
            }
            else if (subbasins.Count > 0)
            {
                foreach (string subbasinString in subbasins)
                {
                    // Subbasin numbers are padded to five digits to match file name prefixes, so
                    // "3" becomes the pattern "00003*.ext"; a non-numeric entry makes int.Parse
                    // throw.
                    int subbasinInt = int.Parse(subbasinString);
                    string subbasin = subbasinInt.ToString("00000");
					fileNames.AddRange(DirectoryHelper.GetFiles(applicationPath, string.Format("{0}*.{1}", subbasin, editParameterCommand.FileExtention)));
                }
            }
            else
            {
                fileNames.AddRange(DirectoryHelper.GetFiles(applicationPath,
                                                            string.Format("*.{0}",
                                                                          editParameterCommand.FileExtention)));
                // If any name without its extension is nine digits long, only such nine-digit
                // names are kept, so 000010001.ext stays and differently named files with the same
                // extension are dropped.
                if (fileNames.Exists(s => (Regex.IsMatch(Path.GetFileNameWithoutExtension(s), @"^\s*\d+\s*$") && Path.GetFileNameWithoutExtension(s).Length == 9)))
                {
                    fileNames.RemoveAll(s => (!Regex.IsMatch(Path.GetFileNameWithoutExtension(s), @"^\s*\d+\s*$") || (Path.GetFileNameWithoutExtension(s).Length != 9)));
                }
            }
			

            var files = new List<SwatFile>();
            foreach (string fileName in fileNames)
            {
               
				// Resolved through the shared file cache, which the caller saves and clears after
				// each group of commands.
				SwatFile file = FilesCache.ResolveFile(fileName);
                
				bool isCondit = true;
                #region adding file if its filters are OK!

                // Title filters apply only when no explicit file name is given, and every active
                // filter must pass for the file to be kept.
                if (!editParameterCommand.HasFileName)
                {
                    if (editParameterCommand.HasHydrologicGroup)
                    {
                        // The hydrologic group is read from the file's HYDGRP parameter, so with
                        // this filter set any file that is not a soil file is excluded.
                        if (file is SOLFile)
                        {
                            isCondit &=
                                editParameterCommand.HydrologicGroupContains(file.GetParameters("HYDGRP")[0].Value);
                        }
                        else
                        {
                            isCondit = false;
                        }
                    }
                    if (editParameterCommand.HasLanduse)
                    {
                        isCondit &= editParameterCommand.LanduseContains(file.Title.Landuse);
                    }
                    if (editParameterCommand.HasSlope)
                    {
                        isCondit &= editParameterCommand.SlopeContains(file.Title.Slope);
                    }
                    if (editParameterCommand.HasSoilTexture)
                    {
                        // A file whose title carries no soil is excluded whenever a soil-texture
                        // filter is set.
                        isCondit &= file.Title.HasSoil
                                        ? editParameterCommand.SoilTextureContains(soilDictionary.
                                                                                       GetTexture(file.Title.Soil))
                                        : false;
                    }
                    if (editParameterCommand.HasSubbasin)
                    {
                        // The file's subbasin is lowercased before it is looked up in the
                        // command's subbasin list.
                        isCondit &= subbasins.Contains(file.Title.Subbasin.ToLower());
                    }
                }
                if (isCondit)
                {
                    files.Add(file);
                }
                // Rewrites the same console line with the running count of accepted files.
                resultWriter.WriteParameterEditingResultAgain(string.Format("  Reading Files...{0}", files.Count));

                #endregion
            }

            // The trailing spaces overwrite leftovers from the longer progress text on the same
            // line.
            resultWriter.WriteParameterEditingResultAgain(string.Format("  Files Count:      {0}                 ",
                                                                        files.Count));
            resultWriter.WriteLineParameterEditingResult("");
            Logger.WriteLine("");
            // With no explicit file name, an empty result is not an error, and the method simply
            // reports zero changes.
            if (files.Count == 0 && editParameterCommand.HasFileName)
            {
                throw new Exception(string.Format("Can not find any file that matches to parameter conditions",
                                                  editParameterCommand.ParameterInfo.InfoString));
            }

            // count totals the values written across all files; fileCount totals the files with at
            // least one write.
            int count = 0;
            int fileCount = 0;
            try
            {
                foreach (SwatFile file in files)
                {
                    try
                    {
                        #region pre filtering

                        try
                        {
                             // A file that fails the command's conditional filter is skipped and
                             // is not counted as modified.
                             if (editParameterCommand.HasConditionalFilter && !file.IsInInternalFilterConditions(editParameterCommand.ConditionalFilter))
                             {
                                continue;
                             }
                        }
                        catch (Exception exception)
                        {
                             throw new Exception(string.Format("An Exception happened while applying conditional filter:\r\n{0}",exception.Message));
                        }

                        #endregion

						// A backup copy is required for every file that reaches this point, and a
						// missing backup aborts the command.
						SwatFile fileBackup = GetFileBackup(file);

						var changeNumbers = file.GetParameters(editParameterCommand.ParameterInfo);

                        // No parameters were found to change in the file, so no further processing is needed
                        if (changeNumbers.Length == 0)
                        {
                            continue;
                        }

                        var backupNumbers = fileBackup.GetParameters(editParameterCommand.ParameterInfo);

                        // There must be a backup value for every original value
                        if (changeNumbers.Length != backupNumbers.Length)
                        {
                            // Values are matched to backup values by index, so a length mismatch
                            // means the file and its backup disagree.
                            throw new Exception(string.Format("The File \"{0}\" does not match to the backup", file.FileName));
                        }

                        bool isReplaced = false;

                        // Replace each value found in the file
                        for (int i = 0; i < changeNumbers.Length; i++)
                        {
                            var changeNumber = changeNumbers[i];
                            float backupNumber = 0;
                            try
                            {
                                // The new value is derived from this backup value, not from the
                                // value currently in the file.
                                backupNumber = float.Parse(backupNumbers[i].Value, CultureInfo.InvariantCulture);
                            }
                            catch (FormatException formatException)
                            {
                                throw new Exception(string.Format("Can not get the backup value of parameter \"{0}\"(value type: {1})\r\nError Details: {2}",
                                                                changeNumber.Name, changeNumbers[i].ValueType, formatException.Message));
                            }

                            try
                            {
                                // Worked example with backup 20: type r with 0.1 gives (1 + 0.1) *
                                // 20 = 22, type a with -5 gives 15, and type v with 7 gives 7
                                // whatever the backup.
                                float newNumber = float.Parse(editParameterCommand.NewValue, CultureInfo.InvariantCulture);
                                switch (editParameterCommand.ChangeType.ToLower())
                                {
                                    case "r":
                                        newNumber = (1 + newNumber)*backupNumber;
                                        break;
                                    case "a":
                                        newNumber = newNumber + backupNumber;
                                        break;
                                    case "v":
                                        break;
                                }

                                // The result is clamped into [Min, Max]: with limits 0 and 1, a
                                // computed 1.2 becomes 1 and -0.3 becomes 0.
                                if (parameterLimits != null)
                                {
                                    if (newNumber < parameterLimits.Min)
                                    {
                                        newNumber = parameterLimits.Min;
                                    }
                                    else if (newNumber > parameterLimits.Max)
                                    {
                                        newNumber = parameterLimits.Max;
                                    }
                                }
                                string oldValue = changeNumber.Value;
                                // Written with the invariant culture, so the decimal separator is
                                // a point whatever the system locale.
                                changeNumber.Value = newNumber.ToString(CultureInfo.InvariantCulture);
                                isReplaced = true;
                                count++;
                                // The log shows New (the value just written), Original (the backup
                                // value) and Old (the file's value before this change).
                                Logger.WriteLine(string.Format("Parameter: '{0}'  |  Value: {{ New: '{2}'  Original: '{3}'  Old: '{1}' }}  |  File: '{4}'  |  Line: '{5}'", new object[]
                                {
                                    changeNumber.Name, oldValue, changeNumber.Value, backupNumber
                                    , Path.GetFileName(file.FileName), changeNumber.LineNumber
                                }));
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                throw new Exception(string.Format("Specified value was out of the range of valid values for parameter \"{0}\"",
                                                                  changeNumber.Name), null);
                            }
                            catch (FormatException)
                            {
                                throw new Exception(string.Format("Can not set the value of parameter \"{0}\"(value type: {2}) to {1}", changeNumber.Name,
                                                                  editParameterCommand.NewValue, changeNumbers[i].ValueType));
                            }
                            catch (ParameterBase.ParameterValueIsUnSpecifiedException exception)
                            {
                                // Rethrown as is here, but the per-file handler below still wraps
                                // its message.
                                throw exception;
                            }
                            // Progress line; at this point fileCount does not yet include the file
                            // being edited.
                            resultWriter.WriteParameterEditingResultAgain(string.Format("  Modified Values:  {0} in {1} files", count, fileCount));
                        }
                        // Only files with at least one written value are marked modified and
                        // counted.
                        if (isReplaced)
                        {
                            FilesCache.SetAsModified(file);
                            fileCount++;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any failure inside a file is wrapped with the file name, and this also
                        // wraps the messages built above.
                        throw new Exception(string.Format("An Exception happened while editing file \"{0}\":\r\n{1}",
                                                          Path.GetFileName(file.FileName), exception.Message));
                    }
                }


            }
            catch (KeyNotFoundException)
            {
                // Reports the parameter as missing, naming the command's file or, when there is no
                // file name, just the extension.
                ThrowParameterNotFoundException(editParameterCommand.ParameterInfo.InfoString, editParameterCommand.FileName,
                                                editParameterCommand.FileExtention);
            }
            catch (NullReferenceException)
            {
                ThrowParameterNotFoundException(editParameterCommand.ParameterInfo.InfoString, editParameterCommand.FileName,
                                                editParameterCommand.FileExtention);
            }


            resultWriter.WriteLineParameterEditingResult(string.Format("  Modified Values:  {0} in {1} files",
                                                                       count, fileCount));

            Logger.WriteLine("");
            Logger.WriteLine(string.Format("Modified Values:  {0} in {1} files",
                                                                      count, fileCount));
            Logger.WriteLine("");
            Logger.WriteLine(MakeLogLine("_", 200));
            Logger.WriteLine("");

            // Returns the number of files that passed the title filters, which can be more than
            // the number actually modified.
            return files.Count;
        }

        /// <summary>
        /// Repeats s count times; the call above builds a 200-character underscore separator for
        /// the log.
        /// </summary>
        private string MakeLogLine(string s, int count)
        {
            StringBuilder returnString = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                returnString.Append(s);
            }

            return returnString.ToString();
        }

        private void ThrowParameterNotFoundException(string parameterName, string fileName, string fileExtention)
        {
            throw new Exception(string.Format("Parameter \"{0}\" not found in file \"{1}\" in file \"{1}\"!",
                                              editParameterCommand.ParameterInfo,
                                              (string.IsNullOrEmpty(fileName) ? editParameterCommand.FileExtention : editParameterCommand.FileName + "." + fileExtention)));
        }

        private SwatFile GetFileBackup(SwatFile file)
        {
			// The backup is looked up under the same file name inside the backup folder.
			string backupName = Path.Combine(backupPath, Path.GetFileName(file.FileName));
            if (Program.IsUnix)
            {
                // On Unix the helper adjusts the path before it is resolved.
                backupName = UnixFileSystemHelper.GetFileName(backupName);
            }
            SwatFile result = null;
            try
            {
                result = FilesCache.ResolveFile(backupName);
            }
            catch (FileNotFoundException)
            {
                // A missing backup file is reported with a plain message in place of the
                // file-not-found exception.
                throw new Exception("The backup file does not exist!");
            }
            return result;
        }
    }
}
