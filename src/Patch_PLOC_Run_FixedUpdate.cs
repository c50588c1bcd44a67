/*
 * Harmony hooks around PLOC_Run.FixedUpdate slow running while the wielded item reloads. The
 * prefix stores the current speed scale in RunReload_Manager and cuts it for the duration of the
 * call. The postfix puts the stored value back, so the cut never accumulates across frames.
 */
using HarmonyLib;

namespace APEX_Prisoners;

[HarmonyPatch(typeof(PLOC_Run))]
static class Patch_PLOC_Run_FixedUpdate
{
		[HarmonyPatch(nameof(PLOC_Run.FixedUpdate))]
		[HarmonyPrefix]
		[HarmonyWrapSafe]
        public static void FixedUpdate_prefix(PLOC_Run __instance) {
            // Saved on every call, even when the cut is skipped, so the postfix always has this
            // frame's value.
            RunReload_Manager.last_speedScale = __instance.m_speedScale;
            if (RunReload_Manager.is_allowed && __instance.m_owner.FPItemHolder.WieldedItem != null && __instance.m_owner.FPItemHolder.WieldedItem.IsReloading) {
                // A scale of 1.0 becomes 0.75 inside FixedUpdate only.
                __instance.m_speedScale *= 0.75f;
            }
        }

		[HarmonyPatch(nameof(PLOC_Run.FixedUpdate))]
		[HarmonyPostfix]
		[HarmonyWrapSafe]
        public static void FixedUpdate_postfix(PLOC_Run __instance) {
            if (RunReload_Manager.is_allowed && __instance.m_owner.FPItemHolder.WieldedItem != null && __instance.m_owner.FPItemHolder.WieldedItem.IsReloading) {
                __instance.m_speedScale = RunReload_Manager.last_speedScale;
            }
        }
}
