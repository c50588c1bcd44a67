/*
 * Harmony hooks around PLOC_Stand.Update hide an active reload from the standing state for the
 * length of that call. The prefix saves the wielded item's IsReloading flag in RunReload_Manager
 * and clears it. The postfix restores the flag.
 */
using HarmonyLib;

namespace APEX_Prisoners;

[HarmonyPatch(typeof(PLOC_Stand))]
static class Patch_PLOC_Stand_RunReload
{
    [HarmonyPatch(nameof(PLOC_Stand.Update))]
    [HarmonyPrefix]
    [HarmonyWrapSafe]
    public static void Update_prefix(PLOC_Stand __instance) {
        if (RunReload_Manager.is_allowed && __instance.m_owner.FPItemHolder.WieldedItem != null) {
            RunReload_Manager.last_reloadState = __instance.m_owner.FPItemHolder.WieldedItem.IsReloading;
            // Cleared only for the duration of Update; the postfix must restore the saved flag.
            __instance.m_owner.FPItemHolder.WieldedItem.IsReloading = false;
        }
    }

    [HarmonyPatch(nameof(PLOC_Stand.Update))]
    [HarmonyPostfix]
	[HarmonyWrapSafe]
    public static void Update_postfix(PLOC_Stand __instance) {
        if (RunReload_Manager.is_allowed && __instance.m_owner.FPItemHolder.WieldedItem != null) {
            __instance.m_owner.FPItemHolder.WieldedItem.IsReloading = RunReload_Manager.last_reloadState;
        }
        // Runs on every call, whether or not run-reloading is allowed or an item is wielded.
        Slide_Manager.stand_exit_check = false;
    }
}
