/*
 * Declares a single parameterless Execute action that returns no result.
 */
namespace Ralvevex.Netcore.Plugins
{
    public interface ISetup
    {
        void Execute();
    }
}
