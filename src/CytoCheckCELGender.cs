/*
 * Runs an external gender-calling executable on a workflow job's CEL files and turns the resulting
 * counts into errors or warnings on the shared step parameters. GetCELFileGenders calls
 * GetParameters, which loads the job's parameter file into m_reader, reads the threshold counts
 * from one parameter set and writes an analysis step file from another. Only after that does
 * RunAPTJob launch the executable, rename its calls output, and hand it to ReadGenderFile for
 * counting. CheckFileAndGenderCount then compares the counts against the thresholds. m_reader and
 * m_wfParams are state shared by these steps, so ReadParamFile must run before GetWfStepParmeters
 * or GetAPTParmeters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zensaro.Cyto.DI;
using Zensaro.Core.Common;
using System.IO;
using Zensaro.WorkflowFramework.Properties;
using Utilities;

namespace Zensaro.WorkflowFramework
{
    /// <summary>
    /// Class to get the CEL Files' Genders
    /// </summary>
    public class CytoCheckCELGender
    {
        #region fields

        /// <summary>
        /// Set by RunAPTJob only after the calls file has been moved; it stays empty when the job
        /// fails.
        /// </summary>
        private string m_genderCallsFile = string.Empty;
        private string m_exeName = string.Empty;
        private string m_aptWFParamsFile = string.Empty;
        private ILogger m_Logger;

        private WFStepParameterReader m_reader;
        private IWorkflowStepParameters m_wfParams;

        /// <summary>
        /// Copied from ReadGenderFile after a successful run, then compared against the m_min*
        /// thresholds.
        /// </summary>
        private int numMales = 0;
        private int numFemales = 0;
        private int numUnknown = 0;

        /// <summary>
        /// Filled by GetParameterValues from the parameter file; a value that does not parse as an
        /// integer becomes 0.
        /// </summary>
        public int m_minMales = 0;
        public int m_minFemales = 0;
        public int m_minFiles = 0;
        public int m_requiredFileCount = 0;
        #endregion

        public CytoCheckCELGender()
        {
            m_Logger = DIContainer.Resolve<ILogger>("TextLogger");
        }

        #region public methods
        /// <summary>
        /// get the CEL Files' Genders
        /// </summary>
        /// <param name="job">workflow job object</param>
        /// <param name="wfParams">workflow step parameters object</param>
        /// <returns>bool indicating success</returns>
        public bool GetCELFileGenders(JobItem job, IWorkflowStepParameters wfParams)
        {
            m_wfParams = wfParams;

            //Add log-file name in wfParams
            if (!m_wfParams.WorkflowParams.ContainsKey("log-file"))
            {
                // An entry the caller already supplied is kept, so this default applies only when
                // none exists.
                m_wfParams.WorkflowParams.Add("log-file", Path.Combine(m_wfParams.LogPath, "CheckCELGender.log"));
            }

            if (!GetParameters(Path.Combine(m_wfParams.LibraryPath, job.JobParams)))
            {
                // Keeps any more specific message the inner steps set, such as the reader's load
                // error, and falls back to the generic one only when none was set.
                if (string.IsNullOrEmpty(m_wfParams.ErrorMsg))
                {
                    m_wfParams.ErrorMsg = string.Format(Resources.ParamFileReadError, job.JobParams) + Resources.ContactDalrizo;
                }
                return false;
            }

            if (RunAPTJob())
            {
                using (ReadGenderFile genderFile = new ReadGenderFile())
                {
                    if (genderFile.GetGenderCount(m_genderCallsFile))
                    {
                        this.numMales = genderFile.NumMale;
                        this.numFemales = genderFile.NumFemale;
                        this.numUnknown = genderFile.NumUnknown;
                    }
                }

                // Shortfalls found here only add warnings, so the method still returns true.
                CheckFileAndGenderCount();
                return true;
            }
            if (string.IsNullOrEmpty(m_wfParams.ErrorMsg))
            {
                m_wfParams.ErrorMsg = Resources.GenderJobFailed;
            }
            // GetParameters succeeded before this branch, so the log path key was added in
            // GetAPTParmeters; the path is appended only if the tool actually wrote that file.
            if (File.Exists(m_wfParams.AptAnalysisParams[Resources.CurrentValueAttribute]))
            {
                m_wfParams.ErrorMsg = m_wfParams.ErrorMsg + " " + string.Format(Resources.LogFileMsg, m_wfParams.AptAnalysisParams[Resources.CurrentValueAttribute]);
            }
            m_wfParams.ErrorMsg = m_wfParams.ErrorMsg + "\n\r" + Resources.ContactDalrizo;
            return false;
        }

        #endregion

        #region private methods

        private void CheckFileAndGenderCount()
        {
            string msg = string.Empty;
            string newLine = "\n\r";
            // This is a soft limit: with 8 CEL files and m_minFiles 10 a warning is added, but the
            // run continues, unlike m_requiredFileCount in GetParameters.
            if (this.m_wfParams.DataSource[AffxResource.CelFileExt].Count < this.m_minFiles)
            {
                m_wfParams.WarningMsg.Add(string.Format(Resources.MinRecommendedFilesMsg, this.m_wfParams.DataSource[AffxResource.CelFileExt].Count
                    , this.m_minFiles) + newLine + Resources.ContinueMsg);
            }

            // Either sex below its minimum produces one combined warning; for example, minimums of
            // 2 and 2 with 3 males and 1 female trigger it.
            if (this.numFemales < this.m_minFemales || this.numMales < this.m_minMales)
            {
                msg = string.Format(Resources.MinGenderRecommendedMsg, this.m_minMales, this.m_minFemales);
                // The unknown count is reported only when at least one sample was not called.
                if (this.numUnknown == 0)
                {
                    msg += string.Format(Resources.GenderFoundMsg, this.numMales, this.numFemales);                
                }
                else
                {
                    msg += " " + string.Format(Resources.GenderFoundWithUnknownMsg, this.numMales, this.numFemales, this.numUnknown);
                }

                msg += newLine + string.Format(Resources.GenderFileLocationMsg, this.m_genderCallsFile);
                msg += newLine + Resources.ContinueMsg;

                m_wfParams.WarningMsg.Add(msg);
            }
        }

        private bool GetParameters(string paramFile)
        {
            
            try
            {
                if (!ReadParamFile(paramFile))
                {
                    return false;
                }
                if(!GetWfStepParmeters())
                {
                    return false;
                }

                // This is a hard limit: it depends on m_requiredFileCount, which
                // GetWfStepParmeters has just read, and stops the job with an error.
                if (m_wfParams.DataSource[AffxResource.CelFileExt].Count < this.m_requiredFileCount)
                {
                    m_wfParams.ErrorMsg = string.Format(Resources.MinRecommendedFilesMsg, this.m_wfParams.DataSource[AffxResource.CelFileExt].Count
                        , this.m_requiredFileCount) + Resources.SelectMoreMsg;
                    return false;
                }
                return GetAPTParmeters(paramFile);
            }
            catch (Exception ex)
            {
                // Any exception raised while reading or writing parameters becomes the error
                // message and a false result.
                m_wfParams.ErrorMsg = ex.Message;
            }

            return false;
        }
                
        public bool GetWfStepParmeters()
        {
            // Selects the step parameter set on the reader, because the GetAttributeValue lookups
            // in GetParamValue read from whichever set is current.
            if (!m_reader.SetParametersBySetName(Resources.WFStepParamSet))
            {
                m_wfParams.ErrorMsg = Resources.ParamFileReadError;
                return false;
            }

            if (!GetParameterValues())
            {
                m_wfParams.ErrorMsg = Resources.ParamFileReadError;
                return false;
            }
            return true;
        }

        private bool GetParameterValues()
        {
            // Stops at the first missing attribute; thresholds after it are not read and keep
            // their earlier values.
            if(!GetParamValue(Resources.MinimumRequiredFilesParam, ref m_requiredFileCount))
            {
                return false;
            }
            
            if (!GetParamValue(Resources.RecommendedMinMaleParam, ref m_minMales))
            {
                return false;
            }
            if (!GetParamValue(Resources.RecommendedMinFemaleParam, ref m_minFemales))
            {
                return false;
            }
            if (!GetParamValue(Resources.RecommendedMinFilesParam, ref m_minFiles))
            {
                return false;
            }

            return true;
        }

        private bool GetParamValue(string attribute,ref int value)
        {
            // A missing attribute returns false, but a first value that is not an integer leaves
            // value at 0 and still returns true.
            value = 0;
            List<string> values = m_reader.GetAttributeValue(Resources.ParameterKey, attribute);
            if (values.Count < 1)
            {
                return false;
            }
            int.TryParse(values[0], out value);
            return true;
        }

        private bool GetAPTParmeters(string paramFile)
        {
            // Switches the reader to the analysis set, so the exe lookup and CreateWFStepFile
            // below read from it.
            m_reader.SetParametersBySetName(Resources.APTParameterSet);

            List<string> values = m_reader.GetParameterSetValue(Resources.exeAttribute);
            if (values.Count < 1)
            {
                m_wfParams.ErrorMsg = Resources.ExeNameNotFound;
                return false;
            }

            // The executable name from the parameter file is resolved against the application's
            // base directory.
            m_exeName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, values[0]);
            CreateWFStepParamFile createWFStepParamFile = new CreateWFStepParamFile();

            // Records where the tool's log should go, unless a path is already present;
            // GetCELFileGenders and RunAPTJob later cite this path in error messages.
            if (!this.m_wfParams.AptAnalysisParams.ContainsKey(Resources.CurrentValueAttribute))
            {
                this.m_wfParams.AptAnalysisParams.Add(Resources.CurrentValueAttribute, FormatGenderFileName(Resources.AptLogFileExt));
            }
            m_aptWFParamsFile = FormatGenderFileName(Resources.WFStepParamExt);
                        
            // Writes the step file to m_aptWFParamsFile, the path RunAPTJob passes to the
            // executable.
            return createWFStepParamFile.CreateWFStepFile(m_reader, "gender",m_wfParams, m_aptWFParamsFile, Resources.APTParameterSet);
        }

        private bool RunAPTJob()
        {
            ExecuteImmediateJob executeImmediateJob = new ExecuteImmediateJob();
            // The executable receives a flag followed by the step file path as its only arguments.
            string[] arguements = { Resources.APTFileArguement, m_aptWFParamsFile };

            int jobReturnValue = executeImmediateJob.RunJob(m_exeName, arguements);
            // Success needs both an exit code of 0 and the calls file present in LogPath; anything
            // else falls through to the error below.
            if (jobReturnValue == 0)
            {
                string sourceFile = Path.Combine(m_wfParams.LogPath, Resources.APTCallsFileName);
                if (File.Exists(sourceFile))
                {
                    this.m_genderCallsFile = FormatGenderFileName(Resources.APTCallsFileName);
                    // The calls file is renamed per workflow and array type, replacing the one of an
                    // earlier run.
                    File.Move(sourceFile, this.m_genderCallsFile, true);
                    
                    return true;
                }
            }
            m_wfParams.ErrorMsg = string.Format(Resources.GenderJobFailed, this.m_wfParams.AptAnalysisParams[Resources.CurrentValueAttribute]);
            return false;
        }
        
        public bool ReadParamFile(string paramFile)
        {
            // Each call creates a new reader, discarding any set selection made earlier.
            m_reader = new WFStepParameterReader();
            if (!m_reader.Load(paramFile))
            {
                m_wfParams.ErrorMsg = m_reader.ErrorMsg;
                return false;
            }
            return true;         

        }
        
        private string FormatGenderFileName(string ext)
        {
            // Output names combine the workflow short name, the first array type and the
            // extension; for example, "wf", "A" and "x" give LogPath/wf.A.x.
            return Path.Combine(this.m_wfParams.LogPath, this.m_wfParams.WorkflowShortName + "." + this.m_wfParams.ArrayType[0] + "." + ext);
        }
        #endregion
  
    }
}
