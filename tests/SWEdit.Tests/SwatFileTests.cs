/*
 * Loads short SWAT texts from temporary files into SwatFile subclasses and checks how parameters
 * are read, written, filtered and refused. A PipeFile line holds values, a '|', then the name;
 * lookups ignore case, and writing changes only a value's own field. SOLFile columns pick soil
 * layers, and filter conditions test the first value of a field.
 */
using System;
using System.IO;
using System.Linq;
using SWATFilesEditor;
using SWATFilesEditor.Files;
using Xunit;

namespace SWEdit.Tests
{
    public class SwatFileTests
    {
        /// <summary>
        /// Generic so that callers get the concrete type back, such as SOLFile with its
        /// SoilTexture.
        /// </summary>
        static T Load<T>(T file, string text) where T : SwatFile
        {
            file.FileName = Path.GetTempFileName();
            File.WriteAllText(file.FileName, text);
            file.Load();
            return file;
        }

        static PipeFile Gw()
        {
            // GW_DELAY holds one integer, ALPHA_BF holds two numbers, and EMPTY holds no value.
            return Load(new PipeFile(), " .gw file Subbasin:1 HRU:1\n          31    | GW_DELAY :\n   0.0480 0.5   | ALPHA_BF : x\n          | EMPTY :\n");
        }

        [Fact]
        public void SettingAValueRewritesOnlyItsField()
        {
            var file = Gw();
            var delay = file.GetParameters("gw_delay").Single();
            Assert.Equal(ParameterValueType.Integer, delay.ValueType);
            delay.Value = "36.5";
            // The integer field rounds 36.5 to 37 and writes it right-aligned in the old width.
            Assert.Equal("          37    | GW_DELAY :", file.Lines[1]);

            var alpha = file.GetParameters("ALPHA_BF");
            Assert.Equal(new[] { "0.0480", "0.5" }, alpha.Select(p => p.Value));
            Assert.Equal(ParameterValueType.Real, alpha[0].ValueType);
            alpha[0].Value = "0.125";
            // "0.125" is one character shorter than "0.0480", so it gains a leading space and the
            // line keeps its layout.
            Assert.Equal("    0.125 0.5   | ALPHA_BF : x", file.Lines[2]);
            // The second number on a line can be read but not written. A non-numeric value throws
            // FormatException.
            Assert.Throws<ArgumentOutOfRangeException>(() => alpha[1].Value = "0.25");
            Assert.Throws<FormatException>(() => alpha[0].Value = "high");

            var empty = file.GetParameters("EMPTY").Single();
            Assert.Throws<ParameterBase.ParameterValueIsUnSpecifiedException>(() => empty.Value);
            Assert.Throws<ParameterBase.ParameterValueIsUnSpecifiedException>(() => empty.Value = "1");
            // An unknown name gives an empty array, not an exception.
            Assert.Empty(file.GetParameters("GWQMN"));

            file.Save();
            // The "\n" line ends of the input survive the save.
            Assert.Equal(" .gw file Subbasin:1 HRU:1\n          37    | GW_DELAY :\n    0.125 0.5   | ALPHA_BF : x\n          | EMPTY :\n", File.ReadAllText(file.FileName));
        }

        [Fact]
        public void SolColumnsPickLayers()
        {
            var sol = Load(new SOLFile(), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "model", "000010001.sol")));
            Assert.Equal("SIL", sol.SoilTexture);
            Assert.Equal("B", sol.GetParameters("HYDGRP").Single().Value);
            Assert.Equal("S1", sol.Title.Soil);

            var layers = sol.GetParameters(new ParameterInfo("SOL_K(1,3-5)"));
            // The soil has three layers. Column 1 is 14.30 and column 3 is 1.50; column 5 is
            // beyond the last layer and yields nothing.
            Assert.Equal(new[] { "14.30", "1.50" }, layers.Select(p => p.Value));
            layers[1].Value = "2.25";
            Assert.Equal(" Ksat. (est.)      [mm/hr]:       14.30        4.00        2.25", sol.Lines[10]);
            Assert.Equal(3, sol.GetParameters("SOL_Z").Length);
        }

        [Fact]
        public void ConditionsTestTheFirstValueInTheFile()
        {
            var file = Gw();
            // The "&"-joined tests all must hold; ALPHA_BF's first value 0.0480 passes "<=0.048"
            // but fails "<0.048".
            Assert.True(file.IsInInternalFilterConditions("GW_DELAY>30&ALPHA_BF<=0.048"));
            Assert.False(file.IsInInternalFilterConditions("GW_DELAY>30&ALPHA_BF<0.048"));
            Assert.True(file.IsInInternalFilterConditions("GW_DELAY=31"));
            Assert.False(file.IsInInternalFilterConditions("GW_DELAY>=32"));
            // A field that is missing from the file throws, and the message names it.
            Assert.Contains("GWQMN", Assert.Throws<Exception>(() => file.IsInInternalFilterConditions("GWQMN>1")).Message);
        }

        [Fact]
        public void AChangeTypeOtherThanRAOrVIsRefused()
        {
            var command = new EditParameterCommand("x__CN2.mgt 0.1", 1);
            // The editor gets nulls and an empty string, yet the expected outcome is
            // MethodOutOfRangeException for change type "x".
            Assert.Throws<MethodOutOfRangeException>(() => new ParameterEditor(command, null, null, "").Modify(null));
        }
    }
}
