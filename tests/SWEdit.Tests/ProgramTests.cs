/*
 * Builds a throwaway model folder from tests/model, runs the built assembly under mono as
 * SWEdit.exe, and checks the console output and the files left behind. NewModel copies the inputs
 * and their backups, and Run starts the process in that folder and requires exit code 0. Field
 * reads one value from a pipe-separated file, and Snapshot captures every model file so two runs
 * can be compared. Tests cover a full edit, settings lookup and the validate mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SWEdit.Tests
{
    /// <summary>
    /// Runs SWEdit.exe with mono in a copy of tests/model, as a user runs it, and checks what it
    /// prints and the files it leaves.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// A GUID names each folder, so tests never meet. Files whose names start with "0" are the
        /// SWAT inputs; they are also copied into Backup, which the edit reads from.
        /// </summary>
        static string NewModel()
        {
            var folder = Path.Combine(Path.GetTempPath(), "swedit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Backup"));
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "model")))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                if (Path.GetFileName(file).StartsWith("0"))
                    File.Copy(file, Path.Combine(folder, "Backup", Path.GetFileName(file)));
            }
            // The assembly that holds FileBase is the editor itself; it is copied next to the
            // model because the working directory is the model folder.
            File.Copy(typeof(FileBase).Assembly.Location, Path.Combine(folder, "SWEdit.exe"));
            return folder;
        }

        static string Run(string folder, string arguments, string locale = "C")
        {
            var startInfo = new ProcessStartInfo("mono", "SWEdit.exe " + arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Without a display the error path's message box fails at once instead of waiting.
            startInfo.EnvironmentVariables.Remove("DISPLAY");
            // LC_ALL fixes the process locale: "C" by default, or "de_DE.UTF-8" to test a decimal
            // comma.
            startInfo.EnvironmentVariables["LC_ALL"] = locale;
            using (var process = Process.Start(startInfo))
            {
                // Both streams are drained asynchronously before waiting, since a child that fills
                // one unread pipe would block and never exit.
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                Assert.True(process.WaitForExit(60000), "SWEdit.exe did not end");
                // A non-zero exit fails with stdout and stderr as the message.
                Assert.True(process.ExitCode == 0, output.Result + error.Result);
                return output.Result;
            }
        }

        /// <summary>
        /// Returns the trimmed text before the first '|' on the single line that has "| NAME :".
        /// For example, "  0.5    | ALPHA_BF :" gives "0.5". Because a colon must follow the name,
        /// ALPHA_BF does not match an ALPHA_BF_D line. Single throws if zero or several lines
        /// match.
        /// </summary>
        static string Field(string folder, string file, string name)
        {
            return File.ReadAllLines(Path.Combine(folder, file))
                       .Single(l => Regex.IsMatch(l, @"\|\s*" + name + @"\s*:")).Split('|')[0].Trim();
        }

        static string[] Snapshot(string folder)
        {
            // The files are sorted by path so that two snapshots compare position by position.
            return Directory.GetFiles(folder, "0*").OrderBy(f => f).Select(File.ReadAllText).ToArray();
        }

        [Fact]
        public void EditChangesWhatEachCommandSelectsFromTheBackup()
        {
            var folder = NewModel();
            // No arguments means the edit run.
            var output = Run(folder, "");

            Assert.Contains("SWEdit (SWAT Parameter Editor) Version 1.0.0.0", output);
            Assert.Contains("> SWAT Version: v2012", output);
            // The 11 parameters match the 11 lines of Par_Name.out.
            Assert.Contains("11 parameters in 8 files modified successfully.", output);
            Assert.Equal(new[]
            {
                "1:r__CN2.mgt", "2:v__ALPHA_BF.gw", "3:r__SOL_K(..).sol", "4:v__CN2.000010001.mgt", "5:a__GW_DELAY.gw",
                "6:v__BIOMIX{..}.mgt", "7:v__GWQMN.gw", "8:v__REVAPMN.gw", "9:v__GW_REVAP.gw", "10:v__CH_N1.sub",
                "11:a__RCHRG_DP.gw"
            }, File.ReadAllLines(Path.Combine(folder, "Par_Name.out")));

            // r on every .mgt, then v on one named file.
            Assert.Equal("70", Field(folder, "000010001.mgt", "CN2"));
            Assert.Equal("63", Field(folder, "000010002.mgt", "CN2"));
            Assert.Equal("72", Field(folder, "000020001.mgt", "CN2"));
            Assert.Equal("0.3", Field(folder, "000020001.mgt", "BIOMIX"));
            // Subbasin 2 only, the width of the field kept.
            Assert.Equal("             0.5    | ALPHA_BF :", File.ReadAllLines(Path.Combine(folder, "000020001.gw"))[4]);
            // Fields that no command selects keep their backup text, such as 0.0480 or 20.0000,
            // while written values carry no trailing zeros.
            Assert.Equal("0.0480", Field(folder, "000010001.gw", "ALPHA_BF"));
            // GW_DELAY>30 holds for 31 and 40, not for 20.
            Assert.Equal(new[] { "36", "20.0000", "45" },
                         new[] { "000010001.gw", "000010002.gw", "000020001.gw" }.Select(f => Field(folder, f, "GW_DELAY")));
            // Land use FRST, texture SIL and slope 8-9999 each pick one HRU.
            Assert.Equal("500", Field(folder, "000010002.gw", "GWQMN"));
            Assert.Equal("1000.0000", Field(folder, "000010001.gw", "GWQMN"));
            Assert.Equal("100", Field(folder, "000010001.gw", "REVAPMN"));
            Assert.Equal("750.0000", Field(folder, "000020001.gw", "REVAPMN"));
            Assert.Equal("0.1", Field(folder, "000010002.gw", "GW_REVAP"));
            Assert.Equal("0.0200", Field(folder, "000020001.gw", "GW_REVAP"));
            Assert.Equal("0.05", Field(folder, "000010000.sub", "CH_N1"));
            // 0.05 + 2 clamped to the maximum 1.
            Assert.Equal("1", Field(folder, "000020001.gw", "RCHRG_DP"));
            // Hydrologic group B: layers 1 and 2 of the one B soil.
            Assert.Equal(" Ksat. (est.)      [mm/hr]:       17.16         4.8        1.50", File.ReadAllLines(Path.Combine(folder, "000010001.sol"))[10]);
            // The other soil is not in group B, so its file stays byte for byte equal to its
            // backup.
            Assert.Equal(File.ReadAllText(Path.Combine(folder, "Backup", "000020001.sol")), File.ReadAllText(Path.Combine(folder, "000020001.sol")));

            // There are 19 logged parameter lines against 11 commands, so the log does not write
            // one line per command.
            Assert.Equal(19, File.ReadAllLines(Path.Combine(folder, "SWEdit.log")).Count(l => l.StartsWith("Parameter: '")));
            // FolderMap.txt records the full path of each file it locates.
            Assert.Contains(Path.Combine(folder, "Model.in"), File.ReadAllLines(Path.Combine(folder, "FolderMap.txt")));

            var firstRun = Snapshot(folder);
            // A locale with a decimal comma reads and writes the same files.
            Run(folder, "", "de_DE.UTF-8");
            // The second run starts from already edited files yet gives identical results, so
            // every run applies its changes to the Backup values. Applied again to edited values,
            // r on CN2 would move 63 once more.
            Assert.Equal(firstRun, Snapshot(folder));
        }

        /// <summary>
        /// The first row's form "2009 | SWAT version" is read as v2009. The second row shows that
        /// other text leaves the default v2012.
        /// </summary>
        [Theory]
        [InlineData("2009 | SWAT version", "v2009")]
        [InlineData("SWAT 2009", "v2012")]
        public void SettingsAreFoundWhateverTheCaseOfTheirName(string settings, string version)
        {
            var folder = NewModel();
            File.Delete(Path.Combine(folder, "Swat_Edit.exe.config.txt"));
            // Only the case of the name differs from the deleted file.
            File.WriteAllText(Path.Combine(folder, "swat_edit.exe.config.txt"), settings);
            // A map that lacks the file is rebuilt on the miss.
            File.WriteAllText(Path.Combine(folder, "FolderMap.txt"), "");

            Assert.Contains("> SWAT Version: " + version, Run(folder, "validate"));
            // The rebuilt map holds the lowercase name as it exists on disk.
            Assert.Contains(Path.Combine(folder, "swat_edit.exe.config.txt"), File.ReadAllLines(Path.Combine(folder, "FolderMap.txt")));
        }

        [Fact]
        public void ValidateReportsMissingAndRedundantFields()
        {
            var folder = NewModel();
            var gw = Path.Combine(folder, "000010002.gw");
            // Drops the ALPHA_BF_D field and adds a field that SWAT does not know.
            File.WriteAllLines(gw, File.ReadAllLines(gw).Where(l => !l.Contains("ALPHA_BF_D")).Concat(new[] { "           1.0000    | FOO : unknown" }));

            var output = Run(folder, "validate");
            Assert.Contains("000010002.gw  missing: ALPHA_BF_D  redundant: FOO", output);
            // Only the edited file differs among the 9 checked.
            Assert.Contains("9 files checked, 1 differ from SWAT v2012.", output);

            File.WriteAllText(Path.Combine(folder, "Swat_Edit.exe.config.txt"), "2009");
            output = Run(folder, "validate");
            // Under v2009 the untouched 000010001.gw reports LAT_ORGN, LAT_ORGP and ALPHA_BF_D as
            // redundant, so that version lists none of them.
            Assert.Contains("000010001.gw  missing: none  redundant: LAT_ORGN, LAT_ORGP, ALPHA_BF_D", output);
            Assert.Contains("9 files checked, 3 differ from SWAT v2009.", output);
        }
    }
}
