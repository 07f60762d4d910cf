namespace InstallRootUtilities
{
    public static class IRUtils
    {
        /// <summary>
        /// Version of this library's assembly. ConfigurationData keeps its settings in a subkey
        /// of InstallRoot named after it, so each version has its own settings.
        /// </summary>
        public static string AssemblyVersion
        {
            get { return typeof(IRUtils).Assembly.GetName().Version.ToString(); }
        }
    }
}
