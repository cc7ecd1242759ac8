/*
 * Writes Model.in lines to a temporary file, loads them through ModelInFile and checks the
 * EditParameterCommand fields that each line yields. The first test mixes a plain command, one
 * with a subbasin list, one with every filter, one naming a single file and one with a category.
 * The second test checks that a line that is not a command stops the load with a message that
 * names its line.
 */
using System;
using System.IO;
using SWATFilesEditor;
using Xunit;

namespace SWEdit.Tests
{
    public class ModelInFileTests
    {
        /// <summary>
        /// Each call writes to a new file from Path.GetTempFileName, so the tests share no state.
        /// </summary>
        static EditParameterCommand[] Load(params string[] lines)
        {
            var modelIn = new ModelInFile { FileName = Path.GetTempFileName() };
            File.WriteAllLines(modelIn.FileName, lines);
            modelIn.Load();
            return modelIn.EditParameterCommands;
        }

        [Fact]
        public void CommandsReadTheirFieldsAndFilters()
        {
            var commands = Load("r__CN2.mgt -0.1", "", "v__ALPHA_BF.gw________2,3 0.5",
                                "a__SOL_K(1,3-4).sol__A,b__SIL__AGRL____0-9999__SOL_ZMX>=100&SOL_CRK<1 5",
                                "v__CN2.000010001.mgt\t70", "x__CNOP{[],1}.mgt__ 2");

            // Six lines give five commands because the blank line yields none. Numbering counts
            // commands rather than lines, so the ALPHA_BF line, third in the file, gets
            // ParameterNumber 2.
            Assert.Equal(5, commands.Length);
            var plain = commands[0];
            Assert.Equal(new object[] { 1, "r__CN2.mgt", "r", "CN2", "-0.1", false, "mgt" },
                         new object[] { plain.ParameterNumber, plain.CommandString, plain.ChangeType, plain.ParameterInfo.Name, plain.NewValue, plain.HasFileName, plain.FileExtention });
            Assert.False(plain.HasHydrologicGroup || plain.HasSoilTexture || plain.HasLanduse || plain.HasSubbasin || plain.HasSlope || plain.HasConditionalFilter || plain.ParameterInfo.HasColumn);
            Assert.Empty(plain.Subbasins);

            var subbasins = commands[1];
            Assert.Equal(2, subbasins.ParameterNumber);
            // The run of underscores leaves the earlier filter fields empty, and "2,3" is read as
            // subbasins only.
            Assert.Equal(new[] { "2", "3" }, subbasins.Subbasins);
            Assert.False(subbasins.HasHydrologicGroup || subbasins.HasSoilTexture || subbasins.HasLanduse || subbasins.HasSlope);

            var all = commands[2];
            // "(1,3-4)" expands to the columns 1, 3 and 4. The group list "A,b" is matched without
            // regard to case, so "a" and "B" pass and "C" fails.
            Assert.Equal(new[] { 1, 3, 4 }, all.ParameterInfo.Columns);
            Assert.Equal("SOL_K(1,3-4)", all.ParameterInfo.InfoString);
            Assert.Equal("SOL_K", all.ParameterInfo.Name);
            Assert.True(all.HydrologicGroupContains("B") && all.HydrologicGroupContains("a") && !all.HydrologicGroupContains("C"));
            Assert.True(all.SoilTextureContains("sil") && all.LanduseContains("AGRL") && all.SlopeContains("0-9999"));
            Assert.False(all.HasSubbasin);
            Assert.Equal("SOL_ZMX>=100&SOL_CRK<1", all.ConditionalFilter);

            var oneFile = commands[3];
            Assert.True(oneFile.HasFileName);
            // "000010001" between the name and the extension is read as the file name, and a tab
            // also separates the value.
            Assert.Equal(new[] { "000010001", "mgt", "70" }, new[] { oneFile.FileName, oneFile.FileExtention, oneFile.NewValue });

            var category = commands[4];
            // "{[],1}" marks a category, not columns, and change type "x" is accepted when parsed;
            // the refusal only comes at edit time, as the last test in SwatFileTests shows.
            Assert.Equal(new object[] { "x", "CNOP", true, false, "mgt", false },
                         new object[] { category.ChangeType, category.ParameterInfo.Name, category.ParameterInfo.HasCategory, category.ParameterInfo.HasColumn, category.FileExtention, category.HasHydrologicGroup });
        }

        [Fact]
        public void ALineThatIsNoCommandNamesItsLine()
        {
            // Assert.Throws requires exactly System.Exception, not a subclass.
            var exception = Assert.Throws<Exception>(() => Load("r__CN2.mgt 0.1", "CN2 0.1"));
            Assert.StartsWith("Line 2 of the Model.in", exception.Message);
        }
    }
}
