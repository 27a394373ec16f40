using System.Collections.Generic;

namespace Zensaro.Cyto.DI
{
    /// <summary>
    /// Registry of shared instances by name
    /// </summary>
    public static class DIContainer
    {
        private static readonly Dictionary<string, object> m_instances = new Dictionary<string, object>();

        public static void Register(string name, object instance)
        {
            m_instances[name] = instance;
        }

        /// <summary>
        /// the instance registered under name, or default(T) when none is
        /// </summary>
        public static T Resolve<T>(string name)
        {
            return m_instances.TryGetValue(name, out object instance) ? (T)instance : default(T);
        }
    }
}
