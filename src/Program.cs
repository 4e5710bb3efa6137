using System;
using Brironix.ERPAnalyser.Core;
using Brironix.ERPAnalyser.Probe;
using Brironix.ERPAnalyser.Schema;
using Newtonsoft.Json;

namespace Brironix.ERPAnalyser
{
    public static class Program
    {
        /// <summary>
        /// Loads the settings file named on the command line, runs the company probe and prints
        /// the report as JSON.
        /// </summary>
        public static void Main(string[] args)
        {
            Settings.Load(args[0]);
            var reportAnalysis = new ReportAnalysis();
            new CompanyProbe().Run(reportAnalysis);
            Console.WriteLine(JsonConvert.SerializeObject(reportAnalysis, Formatting.Indented));
        }
    }
}
