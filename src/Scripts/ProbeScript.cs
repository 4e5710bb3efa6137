using System;
using System.Data.Linq;

namespace Brironix.ERPAnalyser.Probe.Scripts
{
    /// <summary>
    /// Names a probe script so that Utils.RunProbeScript can find it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ProbeScriptAttribute : Attribute
    {
        public ProbeScriptAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// A script that reads the ERP database through Db and returns its result.
    /// </summary>
    public abstract class ProbeScript<T>
    {
        public DataContext Db { get; set; }

        public abstract T Run();
    }
}
