using System;

namespace Ralvevex.Netcore.Plugins.Exceptions {
    /// <summary>
    /// Wyjątek dla warstwy serwisów pluginów.
    /// </summary>
    public class PluginOperationException : Exception {
        /// <summary>
        /// A message is required; there is no parameterless or inner-exception constructor.
        /// </summary>
        public PluginOperationException(string message) : base(message) { }
    }
}
