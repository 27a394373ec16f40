namespace Zensaro.Core.Common
{
    /// <summary>
    /// Names shared by the workflow steps
    /// </summary>
    public static class AffxResource
    {
        /// <summary>
        /// the DataSource key of the CEL files
        /// </summary>
        public const string CelFileExt = "CEL";
    }
}
