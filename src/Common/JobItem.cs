namespace Zensaro.Core.Common
{
    /// <summary>
    /// A workflow job handed to a step
    /// </summary>
    public class JobItem
    {
        /// <summary>
        /// the step's parameter file name, relative to the library path
        /// </summary>
        public string JobParams { get; set; }
    }
}
