using System.Collections.Generic;

namespace Zensaro.Core.Common
{
    /// <summary>
    /// Parameters shared by the steps of a workflow
    /// </summary>
    public interface IWorkflowStepParameters
    {
        Dictionary<string, string> WorkflowParams { get; set; }
        string LogPath { get; set; }
        string LibraryPath { get; set; }
        string ErrorMsg { get; set; }
        List<string> WarningMsg { get; set; }

        /// <summary>
        /// input files by file extension
        /// </summary>
        Dictionary<string, List<string>> DataSource { get; set; }
        Dictionary<string, string> AptAnalysisParams { get; set; }
        string WorkflowShortName { get; set; }
        List<string> ArrayType { get; set; }
    }
}
