using System.Xml.Linq;
using Zensaro.Core.Common;
using Zensaro.WorkflowFramework.Properties;

namespace Zensaro.WorkflowFramework
{
    /// <summary>
    /// Writes the XML settings file that the external program of a step reads
    /// </summary>
    public class CreateWFStepParamFile
    {
        /// <summary>
        /// write the reader's parameter set, with the run's output folder, log file and CEL files
        /// </summary>
        /// <param name="reader">the loaded parameter file</param>
        /// <param name="analysis">name of the analysis</param>
        /// <param name="wfParams">workflow step parameters object</param>
        /// <param name="xmlFile">the file to write</param>
        /// <param name="setName">the parameter set to copy</param>
        /// <returns>true once written</returns>
        public bool CreateWFStepFile(WFStepParameterReader reader, string analysis, IWorkflowStepParameters wfParams, string xmlFile, string setName)
        {
            XElement set = reader.GetParameterSet(setName);
            if (set == null)
            {
                return false;
            }
            set = new XElement(set);
            set.Add(Parameter("out-dir", wfParams.LogPath));
            set.Add(Parameter("log-file", wfParams.AptAnalysisParams[Resources.CurrentValueAttribute]));
            foreach (string celFile in wfParams.DataSource[AffxResource.CelFileExt])
            {
                set.Add(Parameter("cel-files", celFile));
            }
            new XElement("ParameterFile", new XAttribute("name", analysis), set).Save(xmlFile);
            return true;
        }

        private static XElement Parameter(string name, string value)
        {
            return new XElement("Parameter", new XAttribute(Resources.ParameterKey, name), new XAttribute(Resources.CurrentValueAttribute, value));
        }
    }
}
