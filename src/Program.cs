/*
 * Starts the console tool: it prints a banner, opens the log, finds the settings file and loads
 * the target SWAT version into the shared SwatFile.TargetSWATVersion. It then either runs the
 * parameter editor or, when the first argument is "validate", validates the files in the startup
 * folder. IsUnix is set first because every later step uses it to choose colours, map paths
 * through the Unix folder map or run the Windows lock check. Any exception is written to the
 * console, shown in a message box and logged. On Windows a Ctrl+C event is then raised on the
 * console.
 */
using SWATFilesEditor;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SWEdit
{
    class Program
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GenerateConsoleCtrlEvent(ConsoleCtrlEvent sigevent, int dwProcessGroupId);

        public enum ConsoleCtrlEvent
        {
            CTRL_C = 0,
            CTRL_BREAK = 1,
            CTRL_CLOSE = 2,
            CTRL_LOGOFF = 5,
            CTRL_SHUTDOWN = 6
        }

        static void Main(string[] args)
        {
            Run(args);
        }

        public static bool IsUnix
        {
            get;
            private set;
        }

        private static void BreakConsole()
        {
            // Process group 0 sends the event to every process that shares this console, so the
            // whole console session is interrupted, not just this process.
            GenerateConsoleCtrlEvent(ConsoleCtrlEvent.CTRL_C, 0);
        }

        private static string AdminModeExpression
        {
            get { return "Admin"; }
        }

        private static void Run(string[] args)
        {
            IsUnix = (Environment.OSVersion.Platform == PlatformID.Unix);

            Console.CursorVisible = false;
            ConsoleWriter.WriteLine(string.Format("{0} ({1}) Version {2}", AssemblyInfo.AssemblyProduct, AssemblyInfo.AssemblyTitle, AssemblyInfo.AssemblyVersion), IsUnix ? ConsoleColor.Magenta : ConsoleColor.Yellow);
            ConsoleWriter.WriteLine("Developed by TELDEVEL to use in SWAT-CUP", IsUnix ? ConsoleColor.Magenta : ConsoleColor.Yellow);
            ConsoleWriter.WriteLine("--------------------------------------------------------------------------", IsUnix ? ConsoleColor.Magenta : ConsoleColor.Yellow);

            ConsoleWriter.WriteLine("Initializing...", 4);
            // Moves the cursor back onto the line just written, so the next output overwrites the
            // "Initializing..." text.
            Console.SetCursorPosition(0, Console.CursorTop - 1);

            try
            {
                #region logging

                Logger.Initialize();
                Logger.WriteLine(string.Format("{0} ({1}) Version {2}", AssemblyInfo.AssemblyProduct, AssemblyInfo.AssemblyTitle, AssemblyInfo.AssemblyVersion));
                Logger.WriteLine("");
                Logger.WriteLine(new string('_', 200));
                Logger.WriteLine("");

                #endregion

                var settingsFile = new SettingsFile();
                // The settings file sits beside the executable; on Unix this Windows-style path is
                // only a key into the folder map.
                var path = System.IO.Path.Combine(Application.StartupPath, "Swat_Edit.exe.config.txt");

                if (IsUnix)
                {
                    ConsoleWriter.WriteLine("Run as Unix Version.", ConsoleColor.Blue, 4);
                    ConsoleWriter.WriteLine("Initialize Folder Map...", ConsoleColor.Blue, 4);
                    ConsoleWriter.WriteLine("");
                    UnixFileSystemHelper.InitStructure();
                    // GetFileName throws when the path is not in the folder map, even after the
                    // map is rebuilt, so a missing settings file aborts the whole run here.
                    path = UnixFileSystemHelper.GetFileName(path);
                }
                else
                {
                    Lock.CheckLock();
                }

                settingsFile.FileName = path;
                
                // Load failures such as a missing file are swallowed, and TargetSWATVersion keeps
                // its previous value. A bad version line cannot reach this catch, because
                // ReadSettings already falls back to v2012.
                try
                {
                    settingsFile.Load();
                    SwatFile.TargetSWATVersion = settingsFile.SWATVersion;
                }
                catch
                { }
                ConsoleWriter.WriteLine(string.Format("> SWAT Version: {0}", SwatFile.TargetSWATVersion), IsUnix ? ConsoleColor.Magenta : ConsoleColor.White, 4);
                ConsoleWriter.WriteLine("");

                bool validate = false;
                // Only the first argument is checked, case-insensitively, so "Validate" also
                // selects validation; no arguments, or any other word, run the editor.
                if (args != null && args.Length > 0)
                {
                    var flag = args[0];
                    if (!string.IsNullOrWhiteSpace(flag) && flag.ToLower() == "validate")
                        validate = true;
                }

                if (!validate)
                {
                    PrametersEditor editor = new PrametersEditor();
                    editor.ModifyParameters();
                }
                else
                {
                    ConsoleWriter.WriteLine("Validating...");
                    string[] missingFields = null, redundantFields = null;
                    SwatFile.ValidateFiles(Application.StartupPath, ref missingFields, ref redundantFields);
                }
            }
            catch (Exception e)
            {
                ConsoleWriter.WriteError(e.Message);
                MessageBox.Show(e.Message, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The logger may not exist yet if Logger.Initialize itself was what threw.
                if (Logger.Initialized)
                {
                    Logger.WriteLine("");
                    Logger.WriteLine(e.Message);
                    Logger.Close();
                }

                if (!IsUnix)
                    BreakConsole();
            }
            finally
            {
                Console.CursorVisible = true;
                Console.ResetColor();
                if (Logger.Initialized)
                    Logger.Close();
            }
        }
    }

}
