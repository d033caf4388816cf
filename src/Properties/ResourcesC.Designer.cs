namespace drateTra.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// 强类型资源类，对应ResourcesC.resx
    /// </summary>
    internal class ResourcesC
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("drateTra.Properties.ResourcesC", typeof(ResourcesC).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap folder
        {
            get { return (Bitmap)ResourceManager.GetObject("folder"); }
        }

        internal static Bitmap page
        {
            get { return (Bitmap)ResourceManager.GetObject("page"); }
        }

        internal static Bitmap node1
        {
            get { return (Bitmap)ResourceManager.GetObject("node1"); }
        }

        /// <summary>
        /// 典型样式，带内联架构的DataTable XML（desc、code）
        /// </summary>
        internal static string controlStyleModel
        {
            get { return ResourceManager.GetString("controlStyleModel"); }
        }
    }
}
