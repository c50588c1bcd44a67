/*
 * Lets the local player reload while running. Around each CanReloadCurrent call, the prefix clears
 * the locomotion running flag so the check sees a player who is not running. The postfix then sets
 * the flag back from the first-person item holder's running state. Both halves act only when
 * is_allowed is set and the owner is locally owned.
 */
using HarmonyLib;
using Player;

namespace APEX_Prisoners
{
    /// <summary>
    /// Only is_allowed is read by the patches in this file.
    /// </summary>
    static public class RunReload_Manager
    {
        public static bool can_slide_boost = false;
        public static bool is_allowed = false;
        public static float last_speedScale = 1;
        public static bool last_reloadState = false;
    }

    [HarmonyPatch(typeof(PlayerInventoryBase))]
    static class Patch_PlayerInventoryBase
    {
        [HarmonyPatch(nameof(PlayerInventoryBase.CanReloadCurrent))]
        [HarmonyPrefix]
        [HarmonyWrapSafe]
        public static void CanReloadCurrent_prefix(PlayerInventoryBase __instance)
        {
            //リロード可能?
            if ((RunReload_Manager.is_allowed) && (__instance.Owner.IsLocallyOwned))
            {
                //走り状態を一旦リセットする
                __instance.Owner.Locomotion.IsRunning = false;
            }
        }

        [HarmonyPatch(nameof(PlayerInventoryBase.CanReloadCurrent))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void CanReloadCurrent_postfix(PlayerInventoryBase __instance)
        {
            //リロード可能?
            if ((RunReload_Manager.is_allowed) && (__instance.Owner.IsLocallyOwned))
            {
                // When the holder is null, the running flag stays false after the check.
                if (__instance.Owner.FPItemHolder != null)
                {
                    //走り状態を戻す
                    __instance.Owner.Locomotion.IsRunning = __instance.Owner.FPItemHolder.IsRunning;
                }
            }
        }
    }

}
