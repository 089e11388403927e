/*
 * Receiving plugins turn an untyped command payload and an ExecutionTarget into an
 * IExecutionContext.
 */
using Ralvevex.Netcore.Plugins.ExecutionContexts;
using Ralvevex.Netcore.Plugins.Models;

namespace Ralvevex.Netcore.Plugins.Interfaces
{
    public interface ICommunityReceivingPlugin : ICommunityPlugin
    {
        IExecutionContext Execute(object commandPayload, ExecutionTarget executionTarget);
    }
}
