/*
 * Payload contract exposing a class name and a method name, which are set together through
 * SetMetadata.
 */
namespace Ralvevex.Netcore.Plugins.Interfaces {

    public interface IPluginPayload {
        string ClassName { get;  }
        string MethodName { get;  }

        void SetMetadata(string className, string methodName);
    }
}
