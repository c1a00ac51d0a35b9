namespace PCB_Client.Properties
{
    /// <summary>
    /// 强类型资源类 (Properties/Resources.resx)
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("PCB_Client.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 光标
        /// </summary>
        internal static byte[] cur132
        {
            get { return (byte[])ResourceManager.GetObject("cur132"); }
        }

        /// <summary>
        /// 光标
        /// </summary>
        internal static byte[] cur133
        {
            get { return (byte[])ResourceManager.GetObject("cur133"); }
        }
    }
}
