using System;
using Brironix.ERPAnalyser.Schema;

namespace Brironix.ERPAnalyser.Core
{
    /// <summary>
    /// A probe fills its part of the report from the current environment's database.
    /// </summary>
    public abstract class ProbeBase
    {
        public abstract string ProbeName { get; }

        protected abstract void RunInternal(ReportAnalysis reportAnalysis);

        public void Run(ReportAnalysis reportAnalysis)
        {
            Console.Error.WriteLine(ProbeName);
            RunInternal(reportAnalysis);
        }
    }
}
