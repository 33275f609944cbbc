/*
 * Tests of the mod's Harmony patches against the stub quest types. The static constructor starts
 * the mod once through GameStart.Start and captures its console output, so the patches are
 * process-wide before any test runs. Each test then builds stub objects and checks what the
 * patched members return or change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using RimWorld;
using RimWorld.Planet;
using RemoveQuestTimers.Example;
using Xunit;

namespace RemoveQuestTimers.Tests
{
    public class ModTests
    {
        private static readonly Assembly Mod = Assembly.Load("RemoveQuestTimers");
        /// <summary>
        /// Log.Message in the Verse stub writes to Console, so the mod's load message ends up here.
        /// </summary>
        private static readonly StringWriter StartLog = new StringWriter();

        // Starts the mod once, as the game does, before any test, and keeps what it logged.
        static ModTests()
        {
            // Console.Out is restored in finally, so a throwing class constructor still leaves the
            // console as it was.
            TextWriter console = Console.Out;
            Console.SetOut(StartLog);
            try { GameStart.Start(Mod); }
            finally { Console.SetOut(console); }
        }

        [Fact]
        public void StartAppliesEveryPatchAndLogs()
        {
            Assert.Contains("[RemoveQuestTimers] v1.0.1 loaded.", StartLog.ToString());
            // Only types that carry [HarmonyPatch] on the class itself count as patch classes.
            var patchClasses = Mod.GetTypes().Where(t => t.IsDefined(typeof(HarmonyPatch), false));
            // Gathers the declaring type of each prefix and postfix owned by the mod's Harmony id
            // across all patched methods. Sorted by name, the two sequences match only if each
            // patch class yields exactly one applied prefix or postfix.
            var applied = Harmony.GetAllPatchedMethods().Select(Harmony.GetPatchInfo)
                .SelectMany(info => info.Prefixes.Concat(info.Postfixes))
                .Where(p => p.owner == "dravarex.removequesttimers")
                .Select(p => p.PatchMethod.DeclaringType);
            Assert.Equal(patchClasses.OrderBy(t => t.Name), applied.OrderBy(t => t.Name));
        }

        [Fact]
        public void TicksUntilExpiryHidesOnlyNonNegativeCounts()
        {
            // 60000 turns into -1, but -5 comes back unchanged.
            Assert.Equal(-1, new Quest { ticksUntilExpiry = 60000 }.TicksUntilExpiry);
            Assert.Equal(-5, new Quest { ticksUntilExpiry = -5 }.TicksUntilExpiry);
        }

        /// <summary>
        /// A result of 0 means the patch skipped the original tick body; 1 means the body ran.
        /// </summary>
        private static int Ticks(QuestPart_Delay part)
        {
            part.QuestPartTick();
            return part.ticksPassed;
        }

        [Fact]
        public void QuestPartTickSkipsBadDelaysAndDelaysMatchingATimeout()
        {
            // A bad delay neither ticks nor keeps its inspectStringTargets.
            var bad = new QuestPart_Delay { isBad = true, inspectStringTargets = new() { "site" } };
            Assert.Equal(0, Ticks(bad));
            Assert.Null(bad.inspectStringTargets);

            var quest = new Quest();
            var timeout = new QuestPart_WorldObjectTimeout { delayTicks = 180000 };
            quest.AddPart(timeout);
            // This part shares delayTicks 180000 with the quest's timeout, so it is skipped. A
            // 60000 delay still ticks, and so do the timeout itself and a 180000 delay that
            // belongs to no quest.
            var matching = new QuestPart_Delay { delayTicks = 180000 };
            var other = new QuestPart_Delay { delayTicks = 60000 };
            quest.AddPart(matching);
            quest.AddPart(other);
            Assert.Equal(0, Ticks(matching));
            Assert.Equal(1, Ticks(other));
            Assert.Equal(1, Ticks(timeout));
            Assert.Equal(1, Ticks(new QuestPart_Delay { delayTicks = 180000 }));
        }

        [Fact]
        public void AddPartScrubsOnlyBadDelays()
        {
            var quest = new Quest();
            var bad = new QuestPart_Delay { isBad = true, expiryInfoPart = "x", expiryInfoPartTip = "y", inspectStringTargets = new() };
            var good = new QuestPart_Delay { expiryInfoPart = "x", expiryInfoPartTip = "y", inspectStringTargets = new() };
            // Adding the bad delay nulls its three display fields. The good one keeps them.
            quest.AddPart(bad);
            quest.AddPart(good);
            Assert.Null(bad.expiryInfoPart);
            Assert.Null(bad.expiryInfoPartTip);
            Assert.Null(bad.inspectStringTargets);
            Assert.Equal("x", good.expiryInfoPart);
            Assert.Equal("y", good.expiryInfoPartTip);
            Assert.NotNull(good.inspectStringTargets);
        }

        [Fact]
        public void ExpiryInfoPartIsNullOnlyForBadDelays()
        {
            Assert.Null(new QuestPart_Delay { isBad = true, expiryInfoPart = "x" }.ExpiryInfoPart);
            Assert.Equal("x", new QuestPart_Delay { expiryInfoPart = "x" }.ExpiryInfoPart);
        }

        [Fact]
        public void ExtraInspectStringIsNull()
        {
            // Null comes back even though the tip field holds "x".
            Assert.Null(new QuestPart_Delay { expiryInfoPartTip = "x" }.ExtraInspectString());
            Assert.Null(new QuestPart_WorldObjectTimeout { expiryInfoPartTip = "x" }.ExtraInspectString());
        }

        [Fact]
        public void SitesHaveNoWorldObjectTimeout()
        {
            // The field defaults to true, yet the patched getter gives false.
            Assert.False(new Site().HasWorldObjectTimeout);
        }
    }
}
