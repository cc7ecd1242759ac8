/*
 * Declares the callbacks through which progress text, saved-file results and parameter-editing
 * output are reported back to whoever displays them.
 */
namespace SWEdit
{
    public interface IResultWriter
    {
        void WriteResult(string result);
    }

    public interface IFileSaveResultWriter
    {
        void WriteResult(SWATFilesEditor.SwatFile file, int index);
    }

    public interface IParameterEditorResultWriter
    {
        void WriteParameterEditingResult(string result);
        void WriteLineParameterEditingResult(string result);
        void WriteParameterEditingResultAgain(string result);
    }
}
