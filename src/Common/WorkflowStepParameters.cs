/*
 * Holds the settings and results that a workflow step shares with its caller. Every collection
 * property starts empty rather than null, so callers can fill DataSource or read WarningMsg
 * without creating them first.
 */
using System.Collections.Generic;

namespace Zensaro.Core.Common
{
    /// <summary>
    /// Parameters shared by the steps of a workflow
    /// </summary>
    public class WorkflowStepParameters : IWorkflowStepParameters
    {
        public Dictionary<string, string> WorkflowParams { get; set; } = new Dictionary<string, string>();
        public string LogPath { get; set; }
        public string LibraryPath { get; set; }
        /// <summary>
        /// This stays null until a step sets it, and the tests expect null after a successful run.
        /// </summary>
        public string ErrorMsg { get; set; }
        public List<string> WarningMsg { get; set; } = new List<string>();
        public Dictionary<string, List<string>> DataSource { get; set; } = new Dictionary<string, List<string>>();
        public Dictionary<string, string> AptAnalysisParams { get; set; } = new Dictionary<string, string>();
        public string WorkflowShortName { get; set; }
        public List<string> ArrayType { get; set; } = new List<string>();
    }
}
