/*
 * BepInEx entry point for the plugin. It binds the Enabled setting, logs it and stores itself in
 * the static Instance that the log helpers use. It then applies every Harmony patch in this
 * assembly, but only when the setting is true.
 */
using BepInEx;
using BepInEx.Logging;
using BepInEx.Configuration;
using HarmonyLib;
using System.Reflection;
using Nick;
using System.Linq;
using UnityEngine;

namespace BMTrainingResetter;

[BepInPlugin(PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
public class Plugin : BaseUnityPlugin
{
    internal static Plugin Instance;
    internal ConfigEntry<bool> configIsModEnabled;
        
    private void Awake()
    {
        // global config
        configIsModEnabled = Config.Bind("Options", "Enabled", defaultValue: true, description: "Valid values: true, false");
        
        Logger.LogInfo(string.Join(" ", 
            $"Plugin {PluginInfo.PLUGIN_GUID} is loaded:",
            $"enabled={configIsModEnabled.Value}"
        ));

        // Instance is assigned before patching because the static log helpers dereference it.
        // Calling them before Awake would throw.
        Instance = this;

        // The setting is read once at startup, so changing it later neither adds nor removes
        // patches.
        if (configIsModEnabled.Value) 
            Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly());
    }

    internal static void LogDebug(string message)
    {
        Instance.Logger.LogDebug(message);
    }

    internal static void LogInfo(string message)
    {
        Instance.Logger.LogInfo(message);
    }

    internal static void LogWarning(string message)
    {
        Instance.Logger.LogWarning(message);
    }
    
    internal static void LogError(string message)
    {
        Instance.Logger.LogError(message);
    }
}
