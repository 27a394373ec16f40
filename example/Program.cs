/*
 * Builds workflow step parameters for one run, with a fresh temporary folder as the log and output
 * folder, this program's folder as the library path, and the command-line arguments as the CEL
 * files. It then runs the gender check step and prints its result, any warnings, any error and the
 * log folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zensaro.Core.Common;
using Zensaro.WorkflowFramework;

namespace Example
{
    /// <summary>
    /// Runs the CheckCELGender step, as a workflow would, on the CEL files named on the command line
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The folder gets a unique name, so repeated runs never share output files.
            string logPath = Directory.CreateTempSubdirectory("CheckCELGender.").FullName;
            // The step resolves this name against LibraryPath, so CheckCELGender.xml must sit next
            // to this program.
            JobItem job = new JobItem { JobParams = "CheckCELGender.xml" };
            WorkflowStepParameters wfParams = new WorkflowStepParameters
            {
                LibraryPath = AppDomain.CurrentDomain.BaseDirectory,
                LogPath = logPath,
                WorkflowShortName = "Example",
                ArrayType = new List<string> { "Cyto" },
            };
            // With no arguments the list is empty, and the step then fails asking for more CEL
            // files.
            wfParams.DataSource[AffxResource.CelFileExt] = new List<string>(args);

            bool result = new CytoCheckCELGender().GetCELFileGenders(job, wfParams);

            Console.WriteLine("Result: " + result);
            foreach (string warning in wfParams.WarningMsg)
            {
                Console.WriteLine("Warning: " + warning);
            }
            if (!string.IsNullOrEmpty(wfParams.ErrorMsg))
            {
                Console.WriteLine("Error: " + wfParams.ErrorMsg);
            }
            Console.WriteLine("Log folder: " + logPath);
            // The exit code is 0 when the step succeeded and 1 otherwise.
            return result ? 0 : 1;
        }
    }
}
