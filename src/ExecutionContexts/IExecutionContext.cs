namespace Ralvevex.Netcore.Plugins.ExecutionContexts
{
    /// <summary>
    /// The result of a receiving plugin's Execute. The caller's plugins create it; the library
    /// only stores and hands it back, so it has no members.
    /// </summary>
    public interface IExecutionContext
    {
    }
}
