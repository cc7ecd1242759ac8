namespace SWATFilesEditor
{
    /// <summary>
    /// The SWAT versions whose input files the program knows.
    /// </summary>
    public enum SWATVersion
    {
        v2009,
        v2012
    }
}
