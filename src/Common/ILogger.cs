namespace Zensaro.Core.Common
{
    /// <summary>
    /// A workflow logger, resolved by name from the DIContainer
    /// </summary>
    public interface ILogger
    {
    }
}
