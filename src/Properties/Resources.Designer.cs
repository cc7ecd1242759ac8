using System.Resources;

namespace SWEdit.Properties
{
    /// <summary>
    /// Strongly typed access to the strings of Resources.resx.
    /// </summary>
    internal class Resources
    {
        static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("SWEdit.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        /// <summary>
        /// The name of Model.in as messages show it.
        /// </summary>
        internal static string ModelInTitle
        {
            get { return ResourceManager.GetString("ModelInTitle"); }
        }
    }
}
