using System;
using System.Collections.Generic;
using System.Reflection;
using Ralvevex.Netcore.Plugins.ExecutionContexts;
using Ralvevex.Netcore.Plugins.Interfaces;
using Ralvevex.Netcore.Plugins.Models;
using Ralvevex.Netcore.Plugins.Exceptions;

namespace Ralvevex.Netcore.Core.PluginInjection
{
    public class ReceivingPluginsExecutionContext
    {
        private List<ICommunityReceivingPlugin> _receivingPlugins;
        private object _pluginPayload;

        public ReceivingPluginsExecutionContext()
        {
            _receivingPlugins = new List<ICommunityReceivingPlugin>();
            _pluginPayload = null;
        }

        public void Execute(Type targetType, MethodInfo targetMethod)
        {
            try
            {
                // Plugins run in registration order, all sharing the same payload; each result
                // becomes the current flow's context and the previous plugin's result is removed,
                // so after the loop only the last plugin's result is kept and readable through
                // GetContext.
                bool added = false;
                _receivingPlugins.ForEach(receivePlugin =>
                {
                    var result = receivePlugin.Execute(_pluginPayload, new ExecutionTarget(targetType, targetMethod));
                    if (added)
                    {
                        ExecutionResultContextRegistry.Clear();
                    }
                    ExecutionResultContextRegistry.AddContext(result);
                    added = true;
                });
            }
            catch (Exception e)
            {
                // The failing plugin's exception is kept as the cause; the first failing plugin
                // stops the remaining ones.
                throw new PluginOperationException(e.Message, e);
            }
        }

        public object GetPluginPayload()
        {
            return _pluginPayload;
        }

        public void AddPluginImplementation(ICommunityReceivingPlugin receivePlugin)
        {
            if (receivePlugin == null)
            {
                throw new ArgumentNullException(nameof(receivePlugin));
            }

            _receivingPlugins.Add(receivePlugin);
        }

        public void SetPluginPayload(object pluginPayload)
        {
            _pluginPayload = pluginPayload;
        }
    }
}
