/*
 * Tests ReceivingPluginsExecutionContext. Every added plugin gets the same payload and target. The
 * result kept in ExecutionResultContextRegistry is that of the last plugin added. A null plugin is
 * rejected, and a plugin's exception is wrapped in PluginOperationException with the cause kept as
 * the inner exception.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Ralvevex.Netcore.Core.PluginInjection;
using Ralvevex.Netcore.Plugins.Exceptions;
using Ralvevex.Netcore.Plugins.ExecutionContexts;
using Xunit;

namespace Ralvevex.Netcore.Plugins.Tests
{
    public class ReceivingPluginsExecutionContextTests
    {
        [Fact]
        public void ExecuteRunsEachPluginOnThePayloadAndTarget()
        {
            var context = new ReceivingPluginsExecutionContext();
            var echo = new EchoPlugin();
            // Two separate instances, so each records its own Returned and the test can tell their
            // results apart.
            var audit = new EchoPlugin();
            context.AddPluginImplementation(echo);
            context.AddPluginImplementation(audit);
            context.SetPluginPayload("payload");
            ReceivingPluginsExecutionContextRegistry.SetContext(context);

            // Type.EmptyTypes selects the parameterless Trim overload.
            var method = typeof(string).GetMethod(nameof(string.Trim), Type.EmptyTypes);
            ReceivingPluginsExecutionContextRegistry.GetContext().Execute(typeof(string), method);

            foreach (var plugin in new[] { echo, audit })
            {
                Assert.Equal("payload", plugin.Returned.Payload);
                Assert.Same(typeof(string), plugin.Returned.Target.TargetType);
                Assert.Same(method, plugin.Returned.Target.TargetMethod);
            }
            // The result registry holds audit's result, the one from the plugin added last.
            Assert.Same(audit.Returned, ExecutionResultContextRegistry.GetContext());

            ReceivingPluginsExecutionContextRegistry.Clear();
            ExecutionResultContextRegistry.Clear();

            // Nothing the run added stays in the result registry's map after Clear.
            var map = (IDictionary)typeof(ExecutionResultContextRegistry)
                .GetField("_map", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.DoesNotContain(echo.Returned, map.Values.Cast<object>());
        }

        [Fact]
        public void AddingNullPluginThrows()
        {
            Assert.Throws<ArgumentNullException>(() =>
                new ReceivingPluginsExecutionContext().AddPluginImplementation(null));
        }

        [Fact]
        public void FailingPluginGivesOperationExceptionWithItsCause()
        {
            var context = new ReceivingPluginsExecutionContext();
            context.AddPluginImplementation(new FailingPlugin());

            // A null method is enough here, because the plugin throws without reading the target.
            var thrown = Assert.Throws<PluginOperationException>(() => context.Execute(typeof(string), null));

            // The wrapper copies the inner exception's message, so "plugin failed" appears on
            // both.
            Assert.Equal("plugin failed", thrown.Message);
            Assert.IsType<InvalidOperationException>(thrown.InnerException);
        }
    }
}
