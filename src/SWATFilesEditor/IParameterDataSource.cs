namespace SWATFilesEditor
{
    /// <summary>
    /// Lines that parameters are read from and written back to.
    /// </summary>
    public interface IParameterDataSource
    {
        string[] Lines { get; }
    }

    /// <summary>
    /// A store of model files that a caller of the library may hand to SwatFile.
    /// </summary>
    public interface ISwatFileStorage
    {
        void SaveAndCloseStorage();
    }
}
