/*
 * Tests the gender check step end to end. Each test writes small CEL text files into its own
 * temporary folder, which is also the log path, and runs the step with a parameter file from the
 * test's base folder. The outcomes checked are the return value, ErrorMsg, WarningMsg and the
 * calls file left in that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zensaro.Core.Common;
using Zensaro.WorkflowFramework;

namespace Zensaro.WorkflowFramework.Tests
{
    public class CytoCheckCELGenderTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string m_folder = Directory.CreateTempSubdirectory("CheckCELGender Tests.").FullName;

        private WorkflowStepParameters Params(params string[] celFiles)
        {
            WorkflowStepParameters wfParams = new WorkflowStepParameters
            {
                LibraryPath = AppContext.BaseDirectory,
                LogPath = m_folder,
                WorkflowShortName = "WF",
                ArrayType = new List<string> { "A" },
            };
            wfParams.DataSource[AffxResource.CelFileExt] = new List<string>(celFiles);
            return wfParams;
        }

        /// <summary>
        /// The program computes the ratio of chrY to chrX intensity from these two lines, so x 1000
        /// and y 900 gives 0.9.
        /// </summary>
        private string CelFile(string name, double x, double y)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllText(path, $"chrX\t{x}\nchrY\t{y}\n");
            return path;
        }

        private static bool Run(string jobParams, WorkflowStepParameters wfParams)
        {
            return new CytoCheckCELGender().GetCELFileGenders(new JobItem { JobParams = jobParams }, wfParams);
        }

        [Fact]
        public void ParameterFileThatIsMissing_FailsWithTheReadersMessage()
        {
            WorkflowStepParameters wfParams = Params(CelFile("a.CEL", 1000, 900));

            Assert.False(Run("missing.xml", wfParams));
            // The path in the message is LibraryPath joined with JobParams.
            Assert.StartsWith("Cannot read the parameter file " + Path.Combine(AppContext.BaseDirectory, "missing.xml"), wfParams.ErrorMsg);
        }

        [Fact]
        public void FewerCelFilesThanRequired_FailsAskingForMore()
        {
            WorkflowStepParameters wfParams = Params();

            Assert.False(Run("CheckCELGender.xml", wfParams));
            // An empty CEL list reports 0 against a minimum of 1.
            Assert.Equal("0 CEL file(s) selected; at least 1 are recommended. Select more CEL files.", wfParams.ErrorMsg);
        }

        [Fact]
        public void ParameterSetWithoutExe_FailsWithExeNameNotFound()
        {
            // This copies the shipped parameter file without its exe attribute and points
            // LibraryPath at the copy.
            File.WriteAllText(Path.Combine(m_folder, "noexe.xml"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CheckCELGender.xml")).Replace(" exe=\"apt-gender\"", ""));
            WorkflowStepParameters wfParams = Params(CelFile("a.CEL", 1000, 900));
            wfParams.LibraryPath = m_folder;

            Assert.False(Run("noexe.xml", wfParams));
            Assert.Equal("The parameter file names no gender-calling program.", wfParams.ErrorMsg);
        }

        [Fact]
        public void GenderCalls_AreCountedAndWarnedAboutAndReplacedOnARerun()
        {
            // The ratios are 0.9, 0.6, 0.05 and 0.3. The expected calls put the male threshold
            // between 0.3 and 0.6 and the female threshold between 0.05 and 0.3.
            WorkflowStepParameters wfParams = Params(CelFile("m1.CEL", 1000, 900), CelFile("m2.CEL", 1000, 600),
                CelFile("f1.CEL", 1000, 50), CelFile("u1.CEL", 1000, 300));

            Assert.True(Run("CheckCELGender.xml", wfParams));

            // The calls file name is prefixed with the workflow short name and the array type.
            string callsFile = Path.Combine(m_folder, "WF.A.gender.calls.txt");
            Assert.Equal(new[] { "cel_files\tcomputed_gender\tratio", "m1.CEL\tmale\t0.9", "m2.CEL\tmale\t0.6", "f1.CEL\tfemale\t0.05", "u1.CEL\tunknown\t0.3" },
                File.ReadAllLines(callsFile));
            // Four files are fewer than the five recommended, and one female is fewer than the two
            // recommended, so the step warns twice but still succeeds.
            Assert.Equal(new[]
            {
                "4 CEL file(s) selected; at least 5 are recommended.\n\rYou may continue.",
                "At least 2 male and 2 female samples are recommended. Found 2 male, 1 female and 1 unknown.\n\rThe gender calls are in " + callsFile + ".\n\rYou may continue.",
            }, wfParams.WarningMsg);
            Assert.Null(wfParams.ErrorMsg);
            // A second run into the same folder, where the calls file already exists, must also
            // succeed.
            Assert.True(Run("CheckCELGender.xml", Params(wfParams.DataSource[AffxResource.CelFileExt].ToArray())));
        }

        [Fact]
        public void CelFileThatCannotBeRead_FailsNamingTheProgramsLog()
        {
            // The second file does not exist, so the program fails while reading it, before any
            // calls file is written.
            WorkflowStepParameters wfParams = Params(CelFile("m1.CEL", 1000, 900), Path.Combine(m_folder, "none.CEL"));

            Assert.False(Run("CheckCELGender.xml", wfParams));
            Assert.Equal("The gender-calling job failed. See the log file " + Path.Combine(m_folder, "WF.A.log") + ".\n\rContact technical support if the problem persists.", wfParams.ErrorMsg);
            Assert.False(File.Exists(Path.Combine(m_folder, "WF.A.gender.calls.txt")));
        }
    }
}
