/*
 * Constants identifying the plugin, passed to Plugin's BepInPlugin attribute.
 */
namespace BMTrainingResetter;

public static class PluginInfo
{
    public const string PLUGIN_GUID = "BMTrainingResetter";
    public const string PLUGIN_NAME = "BMTrainingResetter";
    public const string PLUGIN_VERSION = "1.0.0";
}
