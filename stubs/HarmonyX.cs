// Stand-in for HarmonyX's Harmony.CreateAndPatchAll, which the real Lib.Harmony lacks; the patching
// itself is Lib.Harmony's.
using System.Reflection;

namespace HarmonyLib;

public static class HarmonyXExtensions
{
    extension(Harmony)
    {
        public static Harmony CreateAndPatchAll(Assembly assembly)
        {
            var harmony = new Harmony(assembly.GetName().Name);
            harmony.PatchAll(assembly);
            return harmony;
        }
    }
}
