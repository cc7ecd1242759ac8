using System;
using System.Reflection;

namespace SWEdit
{
    /// <summary>
    /// Product, title and version of this program, read from the attributes that the build sets.
    /// </summary>
    static class AssemblyInfo
    {
        public static string AssemblyProduct
        {
            get { return GetAttribute<AssemblyProductAttribute>().Product; }
        }

        public static string AssemblyTitle
        {
            get { return GetAttribute<AssemblyTitleAttribute>().Title; }
        }

        public static string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        private static T GetAttribute<T>() where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(T));
        }
    }
}
