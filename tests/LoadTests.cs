/*
 * Checks that loading the plug-in adds its postfixes to TrainingUI's Prepare and UpdateUI when the
 * config allows it, and adds none when the config file sets Enabled to false. Host.Load removes
 * every Harmony patch before each load, so the counts reflect only the latest load.
 */
using System.IO;
using BMTrainingResetter.Example;
using HarmonyLib;
using Nick;
using Xunit;

// Harmony's patches and the plug-in's statics are global to the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BMTrainingResetter.Tests;

internal static class Host
{
    internal static void Load()
    {
        // UnpatchAll with no owner id removes the patches of every owner, so loading again does
        // not stack a second postfix on each method.
        new Harmony("tests").UnpatchAll();
        Program.Load();
    }
}

public class LoadTests
{
    private static int Postfixes(string method)
    {
        // GetPatchInfo gives null for a method that was never patched, and that case counts as 0
        // postfixes.
        return Harmony.GetPatchInfo(AccessTools.Method(typeof(TrainingUI), method))?.Postfixes.Count ?? 0;
    }

    [Fact]
    public void Awake_PatchesTrainingUIOnlyWhenEnabled()
    {
        string path = Path.Combine("BepInEx", "config", "BMTrainingResetter.cfg");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "[Options]\nEnabled = false\n");
        Host.Load();
        Assert.Equal(0, Postfixes(nameof(TrainingUI.Prepare)) + Postfixes(nameof(TrainingUI.UpdateUI)));

        // With the file gone, Bind writes the default, which the assertion shows is true, so the
        // same load must then patch both methods once.
        File.Delete(path);
        Host.Load();
        Assert.Contains("Enabled = true", File.ReadAllText(path));
        Assert.Equal(1, Postfixes(nameof(TrainingUI.Prepare)));
        Assert.Equal(1, Postfixes(nameof(TrainingUI.UpdateUI)));
    }
}
