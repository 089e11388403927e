/*
 * Lists plugin language kinds with implicit values, from Clr as zero to Python27 as ten.
 */
namespace Ralvevex.Netcore.Plugins.Enums
{
    public enum PluginLangType
    {
        Clr, 
        Go,
        Jvm,
        Netcore,
        Perl,
        Python,
        Ruby,
        Nodejs,
        Cpp,
        Php,
        Python27
    }
}
