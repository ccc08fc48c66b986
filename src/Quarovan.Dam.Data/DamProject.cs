namespace Quarovan.Dam.Data
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Reads DAM projects (.damx).
    /// </summary>
    public static class DamProject
    {
        private static string programVersion;

        /// <summary>
        /// Sets the program version; a project of a newer version is refused.
        /// </summary>
        public static void SetTestProgramVersion(string version)
        {
            programVersion = version;
        }

        /// <summary>
        /// Reads the project data from a .damx file.
        /// </summary>
        /// <exception cref="InvalidOperationException">The file was made by a newer version of the program.</exception>
        public static DamProjectData LoadData(string fileName)
        {
            DamProjectData damProjectData;
            using (var stream = File.OpenRead(fileName))
            {
                damProjectData = (DamProjectData)new XmlSerializer(typeof(DamProjectData)).Deserialize(stream);
            }

            if (programVersion != null && damProjectData.Version != null && new Version(damProjectData.Version) > new Version(programVersion))
            {
                throw new InvalidOperationException(string.Format(
                    "Project {0} has version {1}, newer than this program's version {2}.", fileName, damProjectData.Version, programVersion));
            }

            damProjectData.ProjectPath = Path.GetDirectoryName(Path.GetFullPath(fileName));
            return damProjectData;
        }
    }
}
