/*
 * Loads Model.in through FileBase.Load, then builds an EditParameterCommand from each non-blank
 * line and keeps them in file order.
 */
using System;
using System.Collections.Generic;
using SWEdit;
using SWEdit.Properties;

namespace SWATFilesEditor
{
    /// <summary>
    /// Model.in: one edit command a line, blank lines skipped.
    /// </summary>
    public class ModelInFile : FileBase
    {
        public ModelInFile()
        {
            // Empty until Load succeeds, so a reader never sees null.
            EditParameterCommands = new EditParameterCommand[0];
        }

        /// <summary>
        /// In file order.
        /// </summary>
        public EditParameterCommand[] EditParameterCommands
        {
            get;
            private set;
        }

        public override void Load()
        {
            base.Load();
            var commands = new List<EditParameterCommand>();
            for (int i = 0; i < Lines.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(Lines[i]))
                    continue;
                try
                {
                    commands.Add(new EditParameterCommand(Lines[i], commands.Count + 1));
                }
                catch (Exception exception)
                {
                    // The first bad line stops loading, reporting its 1-based file line and the
                    // parser's message, and EditParameterCommands keeps its earlier value.
                    throw new Exception(string.Format("Line {0} of the {1} is not a valid command: \"{2}\"\r\n{3}",
                                                      i + 1, Resources.ModelInTitle, Lines[i].Trim(), exception.Message));
                }
            }
            EditParameterCommands = commands.ToArray();
        }
    }
}
