/*
 * Checks that ReadGenderFile counts the calls in a calls file, matching the second tab-separated
 * field without regard to case and skipping the header, blank lines and lines with no tab.
 */
using System.IO;
using Xunit;
using Zensaro.WorkflowFramework;

namespace Zensaro.WorkflowFramework.Tests
{
    public class ReadGenderFileTests
    {
        [Fact]
        public void GetGenderCount_CountsEachCallIgnoringCaseHeaderBlankLinesAndLinesWithoutACall()
        {
            string path = Path.GetTempFileName();
            // The e.CEL line has no ratio but still counts, giving two females.
            File.WriteAllText(path, "cel_files\tcomputed_gender\tratio\n\na.CEL\tMale\t0.8\nb.CEL\tmale\t0.7\nc.CEL\tFEMALE\t0.1\nd.CEL\tunknown\t0.3\ne.CEL\tfemale\nno tab\n");

            using (ReadGenderFile genderFile = new ReadGenderFile())
            {
                Assert.True(genderFile.GetGenderCount(path));
                Assert.Equal(2, genderFile.NumMale);
                Assert.Equal(2, genderFile.NumFemale);
                Assert.Equal(1, genderFile.NumUnknown);
            }
        }
    }
}
