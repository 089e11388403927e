/*
 * Checks that each of the three context registries hands the same object to work started with
 * Task.Run and back to the awaiting flow. It also checks that each registry returns null once
 * cleared. The registries are independent: each keeps its own value and needs its own Clear.
 */
using System.Threading.Tasks;
using Ralvevex.Netcore.Core.PluginInjection;
using Ralvevex.Netcore.Plugins.ExecutionContexts;
using Xunit;

namespace Ralvevex.Netcore.Plugins.Tests
{
    public class ExecutionContextRegistriesTests
    {
        [Fact]
        public async Task EachRegistryKeepsItsContextForTheFlowUntilClear()
        {
            var context = new Result();
            var result = new Result();
            var receiving = new ReceivingPluginsExecutionContext();
            ExecutionContextRegistry.AddContext(context);
            ExecutionResultContextRegistry.AddContext(result);
            ReceivingPluginsExecutionContextRegistry.SetContext(receiving);

            // The lambda runs on a pool thread but must still see the values set before the task
            // started.
            await Task.Run(() =>
            {
                Assert.Same(context, ExecutionContextRegistry.GetContext());
                Assert.Same(result, ExecutionResultContextRegistry.GetContext());
                Assert.Same(receiving, ReceivingPluginsExecutionContextRegistry.GetContext());
            });
            Assert.Same(context, ExecutionContextRegistry.GetContext());
            Assert.Same(result, ExecutionResultContextRegistry.GetContext());
            Assert.Same(receiving, ReceivingPluginsExecutionContextRegistry.GetContext());

            ExecutionContextRegistry.Clear();
            ExecutionResultContextRegistry.Clear();
            ReceivingPluginsExecutionContextRegistry.Clear();

            // Clear leaves GetContext returning null rather than throwing.
            Assert.Null(ExecutionContextRegistry.GetContext());
            Assert.Null(ExecutionResultContextRegistry.GetContext());
            Assert.Null(ReceivingPluginsExecutionContextRegistry.GetContext());
        }
    }
}
