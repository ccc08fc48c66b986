namespace Quarovan.Standard.Reflection
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Reads the title, version and company of the assembly that holds a type.
    /// </summary>
    public class AssemblyInfoHelper
    {
        private readonly Assembly assembly;

        public AssemblyInfoHelper(Type type)
        {
            this.assembly = type.Assembly;
        }

        public string Title
        {
            get { return this.assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title; }
        }

        public string AssemblyVersion
        {
            get { return this.assembly.GetName().Version.ToString(); }
        }

        public string Company
        {
            get { return this.assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company; }
        }
    }
}
