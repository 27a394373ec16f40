using System;
using System.IO;
using Zensaro.WorkflowFramework.Properties;

namespace Zensaro.WorkflowFramework
{
    /// <summary>
    /// Class to read gender file
    /// </summary> 
    public class ReadGenderFile : IDisposable
    {
        StreamReader sr = null;

        public ReadGenderFile()
        {
        }

        /// <summary>
        /// get the number of male
        /// </summary>        
        public int NumMale { get; set; }

        /// <summary>
        /// get the number of female
        /// </summary>        
        public int NumFemale { get; set; }

        /// <summary>
        /// get the number of unknown
        /// </summary>        
        public int NumUnknown { get; set; }

        /// <summary>
        /// Get Gender Count
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns>true or false</returns>
        public bool GetGenderCount(string path)
        {
            try
            {
                this.sr = new StreamReader(path);
                string line = sr.ReadLine();

                while (line != null)
                {
                    // Blank or whitespace-only lines are skipped.
                    if (!string.IsNullOrEmpty(line.Trim()))
                    {
                        // The gender is the text between the first and last tab, or after the
                        // only tab. For example, "s1\tmale\t0.9" and "s1\tmale" give "male". A
                        // line with no tab gives "".
                        int first = line.IndexOf("\t");
                        int last = line.LastIndexOf("\t") > first ? line.LastIndexOf("\t") : line.Length;
                        string gender = first < 0 ? string.Empty : line.Substring(first + 1, last - first - 1);
                        // The comparison ignores case, and the resource text is trimmed. Values
                        // that match none of the three labels, such as a header, are not counted.
                        if (gender.ToLower() == Resources.Male.Trim().ToLower())
                        {
                            // Counts add to any earlier totals, because they are never reset
                            // between calls.
                            this.NumMale++;
                        }
                        else if (gender.ToLower() == Resources.Female.Trim().ToLower())
                        {
                            this.NumFemale++;
                        }
                        else if (gender.ToLower() == Resources.Unknown.Trim().ToLower())
                        {
                            this.NumUnknown++;
                        }
                    }
                    line = sr.ReadLine();
                }
                this.sr.Close();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// implementation of disposing.
        /// </summary>
        public void Dispose()
        {
            if (this.sr != null)
            {
                this.sr.Dispose();
                this.sr = null;
            }
        }
    }
}
