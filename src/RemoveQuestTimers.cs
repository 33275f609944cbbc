/*
 * Harmony patches, applied at game startup, change the quest and site members that report or act
 * on expiry countdowns. Postfixes and prefixes overwrite results: quest expiry ticks become -1,
 * the inspect strings of delay and world-object-timeout parts become null, and sites report no
 * world object timeout. A delay part marked isBad skips its tick. So does a plain delay part whose
 * quest holds a world-object timeout with equal delayTicks. AddPart also strips label fields from
 * isBad delays as they are added, so they carry no expiry text even before any tick.
 */
using HarmonyLib;
using RimWorld;
using RimWorld.Planet;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace RemoveQuestTimers
{
    [StaticConstructorOnStartup]
    internal static class RemoveQuestTimersInit
    {
        private const string Version = "1.0.1";
        /// <summary>
        /// PatchAll applies every HarmonyPatch-attributed class in this assembly once this static
        /// constructor runs at startup.
        /// </summary>
        static RemoveQuestTimersInit()
        {
            new Harmony("dravarex.removequesttimers").PatchAll();
            Log.Message("[RemoveQuestTimers] v" + Version + " loaded.");
        }
    }

    // ---- Hide the "expires in X" label on quest giver descriptions ----
    [HarmonyPatch(typeof(Quest), nameof(Quest.TicksUntilExpiry), MethodType.Getter)]
    internal static class Quest_TicksUntilExpiry_Patch
    {
        /// <summary>
        /// Only non-negative results change: 60000 ticks left becomes -1, while a result already
        /// below zero is returned as is.
        /// </summary>
        private static void Postfix(ref int __result)
        {
            if (__result >= 0) __result = -1;
        }
    }

    // ---- Stop the quest-level delay from firing on timeout ----
    [HarmonyPatch(typeof(QuestPart_Delay), nameof(QuestPart_Delay.QuestPartTick))]
    internal static class QuestPart_Delay_QuestPartTick_Patch
    {
        /// <summary>
        /// Returning false tells Harmony to skip the original tick, so the delay never counts down
        /// or completes.
        /// </summary>
        private static bool Prefix(QuestPart_Delay __instance)
        {
            // Delays flagged as bad never tick.
            if (__instance.isBad)
            {
                // Cleared before skipping so the part lists no inspect targets even though it
                // stays in the quest.
                __instance.inspectStringTargets = null;
                return false; // skip original QuestPartTick()
            }

            // If the quest also holds a QuestPart_WorldObjectTimeout with the same delayTicks,
            // skip the plain Delay part and let the timeout part handle the world object leaving.
            if (__instance.GetType() == typeof(QuestPart_Delay) && __instance.quest != null)
            {
                List<QuestPart> parts = __instance.quest.PartsListForReading;
                // The first timeout part whose delayTicks equals this delay's, for example both
                // 180000, stops the tick. Subclasses of QuestPart_Delay and parts with a null
                // quest skip this scan and tick normally.
                for (int i = 0; i < parts.Count; i++)
                {
                    if (parts[i] is QuestPart_WorldObjectTimeout wot &&
                        wot.delayTicks == __instance.delayTicks)
                    {
                        __instance.inspectStringTargets = null;
                        return false;
                    }
                }
            }
            // No matching timeout was found, so the original tick runs.
            return true;
        }
    }

    // ---- Scrub bad delays at the source ----
    // When a QuestPart_Delay with isBad=true gets added, clear its expiry labels and inspect targets.
    [HarmonyPatch(typeof(Quest), nameof(Quest.AddPart), new System.Type[] { typeof(QuestPart) })]
    internal static class Quest_AddPart_Patch
    {
        private static void Postfix(QuestPart part)
        {
            // Runs after every single-part AddPart call; parts that are not bad delays are left
            // untouched.
            if (part is QuestPart_Delay qpd && qpd.isBad)
            {
                qpd.expiryInfoPart = null;
                qpd.expiryInfoPartTip = null;
                qpd.inspectStringTargets = null;
            }
        }
    }

    // ---- Suppress the expiry info part of bad delays ----
    [HarmonyPatch(typeof(QuestPart_Delay), nameof(QuestPart_Delay.ExpiryInfoPart), MethodType.Getter)]
    internal static class QuestPart_Delay_ExpiryInfoPart_Patch
    {
        /// <summary>
        /// For bad delays the getter body is skipped and null is returned; other delays use the
        /// original getter.
        /// </summary>
        private static bool Prefix(QuestPart_Delay __instance, ref string __result)
        {
            if (__instance.isBad)
            {
                __result = null;
                return false;
            }
            return true;
        }
    }

    // ---- Suppress the generic "target expires in N days" inspectString line ----
    [HarmonyPatch(typeof(QuestPart_Delay), nameof(QuestPart_Delay.ExtraInspectString))]
    internal static class QuestPart_Delay_ExtraInspectString_Patch
    {
        /// <summary>
        /// Overwrites whatever the original computed, for every delay part, bad or not.
        /// </summary>
        private static void Postfix(ref string __result)
        {
            __result = null;
        }
    }

    [HarmonyPatch(typeof(QuestPart_WorldObjectTimeout), nameof(QuestPart_WorldObjectTimeout.ExtraInspectString))]
    internal static class QuestPart_WorldObjectTimeout_ExtraInspectString_Patch
    {
        /// <summary>
        /// The same blanking applies to world object timeout parts.
        /// </summary>
        private static void Postfix(ref string __result)
        {
            __result = null;
        }
    }

    // ---- Report that sites have no world object timeout ----
    [HarmonyPatch(typeof(Site), nameof(Site.HasWorldObjectTimeout), MethodType.Getter)]
    internal static class Site_HasWorldObjectTimeout_Patch
    {
        /// <summary>
        /// The original getter never runs, so every site reports false.
        /// </summary>
        private static bool Prefix(ref bool __result)
        {
            __result = false;
            return false;
        }
    }
}
