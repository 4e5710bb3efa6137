using System.IO;
using System.Xml.Serialization;

namespace Brironix.ERPAnalyser.Core
{
    public enum AppServerDBType
    {
        SQLServer,
        OpenEdge
    }

    /// <summary>
    /// The ERP environment the probes read.
    /// </summary>
    public class ERPEnvironment
    {
        public AppServerDBType DBType { get; set; }
        public bool IsE10 { get; set; }
        public string SQLDefaultConnectionString { get; set; }

        /// <summary>
        /// Assembly-qualified name of the DbProviderFactory (with a static Instance) that opens
        /// SQLDefaultConnectionString; when empty, SQL Server's own client is used.
        /// </summary>
        public string DbProviderFactory { get; set; }
    }

    [XmlRoot(ElementName = "Settings")]
    public class Settings
    {
        public static Settings Current { get; set; }

        public ERPEnvironment CurrentEnvironment { get; set; }

        public static Settings Load(string path)
        {
            using (var reader = File.OpenRead(path))
            {
                Current = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
            }
            return Current;
        }
    }
}
