/*
 * Drives a whole editing run from the model input file. It loads the edit commands, writes a
 * summary of their names, loads the parameter bounds and applies each command through a
 * ParameterEditor. Commands are grouped by file extension with soil files handled first, and the
 * file cache is saved and cleared after each group. The class is also the console result writer
 * passed to the editors and the file cache, and it draws progress counters that overwrite the same
 * console line.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using SWATFilesEditor;
using SWEdit.Properties;

namespace SWEdit
{
    public class PrametersEditor : IParameterEditorResultWriter, IFileSaveResultWriter, IResultWriter
    {
        string backupPath;
        ModelInFile modelFile = new ModelInFile();
        AbsoluteValuesFile absoluteFile = new AbsoluteValuesFile();
        
        public PrametersEditor()
        {
            // A backup path set by the parallel-processing helper takes priority; otherwise a
            // Backup folder under the startup folder is used, and the folder must already exist.
            backupPath = ParallelProcessingHelper.BackupPath;
            if (string.IsNullOrEmpty(backupPath))
            {
                backupPath = Path.Combine(Application.StartupPath, string.Format("Backup{0}", Path.DirectorySeparatorChar));
            }
            if (!Directory.Exists(backupPath))
            {
                throw new Exception(string.Format("Can not find the Backup Folder:\r\n\"{0}\"", backupPath));
            }

            string modelInName = Path.Combine(Application.StartupPath, "Model.in");
            string absoluteValuesName = Path.Combine(Application.StartupPath, "Absolute_SWAT_Values.txt");
            // On Unix both names pass through the helper before they are stored on the file
            // objects.
            if (Program.IsUnix)
            {
                modelInName = UnixFileSystemHelper.GetFileName(modelInName);
                absoluteValuesName = UnixFileSystemHelper.GetFileName(absoluteValuesName);
            }
            modelFile.FileName = modelInName;
            absoluteFile.FileName = absoluteValuesName;
        }

        private static void ExtractParNames(ModelInFile modelIn)
        {
             // Writes one line per command to Par_Name.out in the form
             // number:type__NAME(..){..}.file, such as 1:r__CN2.mgt for a command with no column,
             // category or file name.
             File.WriteAllLines(Path.Combine(Application.StartupPath, "Par_Name.out"),
                modelIn.EditParameterCommands.Select(p =>
                {
                    string param = ParameterInfo.GetParameterNameWithoutColumn(p.ParameterInfo.InfoString).ToUpper();
                    
                    // Names longer than 12 characters are cut to their first 7 characters plus
                    // "..", so every shortened name is 9 characters long.
                    if (param.Length > 12)
                    {
                        param = param.Substring(0, 7) + "..";
                    }
                    
                    if (p.ParameterInfo.HasColumn)
                    {
                        param += "(..)";
                    }
                    
                    if (p.ParameterInfo.HasCategory)
                    {
                        param += "{..}";
                    }

                    param = param + "." + (p.HasFileName ? p.FileName + "." + p.FileExtention : p.FileExtention);
                    
                    return p.ParameterNumber + ":" + p.ChangeType + "__" + param;
                }).ToArray());
        }

        public void ModifyParameters()
        {
            modelFile.Load();
            SoilDictionary soilDictionary = new SoilDictionary(Application.StartupPath, this);
            
            // Clears a console line and moves the cursor back up so that later output starts on
            // that line.
            ConsoleWriter.WriteLine("                                                                      ");
            Console.SetCursorPosition(0, Console.CursorTop - 1);
            
            // A model file with no commands stops the run before Par_Name.out is written.
            if (modelFile.EditParameterCommands.Length < 1)
            {
                throw new Exception(string.Format("The {0} contains no parameters", Resources.ModelInTitle));
            }

            ExtractParNames(modelFile);

            absoluteFile.Load();

            // index counts the commands edited in processing order; after the loops, index - 1 is
            // the number of commands completed.
            int index = 1;

			Dictionary<string, List<EditParameterCommand>> fileTypeDic = new Dictionary<string, List<EditParameterCommand>>();
			
			foreach (EditParameterCommand epc in modelFile.EditParameterCommands) {
				// Grouping uses the lowercased extension, so SOL and sol commands end up in the
				// same group.
				string key = epc.FileExtention.ToLower();
				
				if (!fileTypeDic.ContainsKey(key)) {
					fileTypeDic.Add(key, new List<EditParameterCommand>());
				}

				fileTypeDic[key].Add(epc);
			}

			List<List<EditParameterCommand>> editOrder = new List<List<EditParameterCommand>>();

			// Files with the .sol extension must be processed first.

			if (fileTypeDic.ContainsKey("sol")) {
				editOrder.Add(fileTypeDic["sol"]);
				fileTypeDic.Remove("sol");
			}

			// Remaining files are processed in the order in which they found in the modelFile.

			foreach (KeyValuePair<string, List<EditParameterCommand>> kvp in fileTypeDic) {
				editOrder.Add(kvp.Value);
			}

			int fileCount = 0;

			foreach (List<EditParameterCommand> epcs in editOrder) {
				
				foreach (EditParameterCommand editParameterCommand in epcs) {
					try
					{
						// Bounds are looked up by the parameter name with any column part
						// stripped, and every command needs an entry in the absolute values file.
						string key = ParameterInfo.GetParameterNameWithoutColumn(editParameterCommand.ParameterInfo.Name);
						ParameterLimits parameterLimits;
						try
						{
							parameterLimits = absoluteFile.ParametersLimits[key];
						}
						catch (KeyNotFoundException)
						{
							throw new Exception(string.Format("can not find absolute value of the parameter \"{0}\" in the absolute values file!",
							                                  key));
						}
						
						ParameterEditor parameterEditor = new ParameterEditor(editParameterCommand, parameterLimits,
						                                                      soilDictionary, backupPath);
						
						Logger.WriteLine("");
						Logger.WriteLine(editParameterCommand.CommandString);
						
						parameterEditor.Modify(this);
						((IParameterEditorResultWriter) this).
							WriteLineParameterEditingResult(string.Format("{0}-----------------------------------------------------",
							                                              index));
						index++;
					}
					catch (Exception exception)
					{
						// index is the position in processing order, which can differ from
						// ParameterNumber because soil commands run first.
						throw new Exception(string.
							               	Format("An Exception happend while editing parameter No. {0} (Number {1}\r\n in the list):\r\n{2}", index, editParameterCommand.ParameterNumber, exception.Message));
					}
				}
				// Each group's modified files are saved and the cache is emptied before the next
				// group begins, so the next group resolves its files again; fileCount adds up what
				// each save reports.
				fileCount += FilesCache.SaveAll(this);
				FilesCache.Clear();

				GC.Collect();
				GC.WaitForPendingFinalizers();
			}

			// Both storages, where present, are saved and closed once, after all groups are done.
			if (SwatFile.BackupStorage != null)
			{
				SwatFile.BackupStorage.SaveAndCloseStorage();
			}
			if (SwatFile.Storage != null)
			{
				SwatFile.Storage.SaveAndCloseStorage();
			}
            

            ConsoleWriter.WriteLine("                                                                       ");
            Console.CursorLeft = 0;
            ConsoleWriter.WriteLine(string.Format("{0} parameters in {1} files modified successfully.", (index - 1), fileCount), 2);
            Logger.WriteLine("");
            Logger.WriteLine(string.Format("{0} parameters in {1} files modified successfully.", (index - 1), fileCount));
        }


        // IParameterEditorResultWriter ==============================================
        void IParameterEditorResultWriter.WriteLineParameterEditingResult(string result)
        {
            ConsoleWriter.WriteLine(result, 4);
        }

        void IParameterEditorResultWriter.WriteParameterEditingResult(string result)
        {
            ConsoleWriter.Write(result, 4);
        }

        void IParameterEditorResultWriter.WriteParameterEditingResultAgain(string result)
        {
            // Returning to column 0 lets the next write overwrite this text, which is how the
            // progress counters update in place.
            ConsoleWriter.Write(result, 4);
            Console.CursorLeft = 0;
        }

        void IFileSaveResultWriter.WriteResult(SwatFile file, int index)
        {
            ConsoleWriter.Write(string.Format("Saving Files...{0}", index), 2);
            Console.CursorLeft = 0;
        }

        // End IParameterEditorResultWriter ==============================================

        // IResultWriter ==============================================

    	public void WriteResult(string result)
        {
            ConsoleWriter.WriteLine(result, 4);
            // Moves the cursor back up one line so the next output overwrites this result.
            Console.SetCursorPosition(0, Console.CursorTop - 1);
        }

        // End IResultWriter ==============================================
    }
}
