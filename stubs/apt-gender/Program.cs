// Stand-in for the external gender-calling program that the CheckCELGender step runs. The real
// program reads CEL files and array library files; this one reads stand-in CEL text files, one
// probe a line, "<chromosome>\t<intensity>", and calls each sample from the ratio of its mean chrY
// intensity to its mean chrX intensity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AptGender
{
    public static class Program
    {
        // The calls file the step looks for in out-dir (its resource APTCallsFileName).
        private const string CallsFileName = "gender.calls.txt";

        public static int Main(string[] args)
        {
            List<XElement> parameters = XDocument.Load(args[Array.IndexOf(args, "--xml-file") + 1]).Descendants("Parameter").ToList();
            List<string> Values(string name) => parameters
                .Where(parameter => (string)parameter.Attribute("name") == name)
                .Select(parameter => (string)parameter.Attribute("currentValue"))
                .ToList();
            double maleThreshold = double.Parse(Values("male-threshold")[0], CultureInfo.InvariantCulture);
            double femaleThreshold = double.Parse(Values("female-threshold")[0], CultureInfo.InvariantCulture);

            List<string> calls = new List<string> { "cel_files\tcomputed_gender\tratio" };
            using (StreamWriter log = new StreamWriter(Values("log-file")[0]))
            {
                foreach (string celFile in Values("cel-files"))
                {
                    double ratio;
                    try
                    {
                        ratio = YToXRatio(celFile);
                    }
                    catch (Exception ex) when (ex is IOException || ex is FormatException || ex is IndexOutOfRangeException)
                    {
                        log.WriteLine("cannot read " + celFile + ": " + ex.Message);
                        return 1;
                    }
                    string call = ratio >= maleThreshold ? "male" : ratio <= femaleThreshold ? "female" : "unknown";
                    calls.Add(Path.GetFileName(celFile) + "\t" + call + "\t" + ratio.ToString("0.####", CultureInfo.InvariantCulture));
                    log.WriteLine(celFile + ": " + call);
                }
            }
            File.WriteAllLines(Path.Combine(Values("out-dir")[0], CallsFileName), calls);
            return 0;
        }

        private static double YToXRatio(string celFile)
        {
            double sumX = 0, sumY = 0;
            int countX = 0, countY = 0;
            foreach (string line in File.ReadLines(celFile))
            {
                string[] fields = line.Split('\t');
                double intensity = double.Parse(fields[1], CultureInfo.InvariantCulture);
                if (fields[0] == "chrX")
                {
                    sumX += intensity;
                    countX++;
                }
                else if (fields[0] == "chrY")
                {
                    sumY += intensity;
                    countY++;
                }
            }
            return (sumY / countY) / (sumX / countX);
        }
    }
}
