using System;

namespace SWEdit
{
    /// <summary>
    /// Thrown for a Model.in change type other than r, a or v.
    /// </summary>
    public class MethodOutOfRangeException : Exception
    {
        public MethodOutOfRangeException()
            : base("The change type must be \"r\" (relative), \"a\" (absolute) or \"v\" (replace)!")
        {
        }
    }
}
