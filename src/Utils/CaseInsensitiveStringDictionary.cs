using System;
using System.Collections.Generic;

namespace Jalmevio.SWEdit.Utils
{
    /// <summary>
    /// A dictionary keyed by strings that ignores the case of its keys.
    /// </summary>
    public class CaseInsensitiveStringDictionary<T> : Dictionary<string, T>
    {
        public CaseInsensitiveStringDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
