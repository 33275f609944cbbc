/*
 * A stand-in of the game, not the game: the quest and site types the mod patches. Each patched
 * member has a small body of its own, so a caller can see whether it ran and what a patch changed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RimWorld
{
    public class Quest
    {
        public int ticksUntilExpiry;
        private readonly List<QuestPart> parts = new List<QuestPart>();

        public int TicksUntilExpiry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ticksUntilExpiry; }
        }

        public List<QuestPart> PartsListForReading
        {
            get { return parts; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPart(QuestPart part)
        {
            part.quest = this;
            parts.Add(part);
        }
    }

    public class QuestPart
    {
        public Quest quest;
    }

    public class QuestPart_Delay : QuestPart
    {
        public bool isBad;
        public int delayTicks;
        public int ticksPassed;
        public List<object> inspectStringTargets;
        public string expiryInfoPart;
        public string expiryInfoPartTip;

        public string ExpiryInfoPart
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return expiryInfoPart; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void QuestPartTick()
        {
            // Only counts the tick; the game's QuestPartTick also completes the delay once
            // ticksPassed reaches delayTicks, which this stub never does.
            ticksPassed++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string ExtraInspectString()
        {
            return expiryInfoPartTip;
        }
    }

    public class QuestPart_WorldObjectTimeout : QuestPart_Delay
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ExtraInspectString()
        {
            return expiryInfoPartTip;
        }
    }
}

namespace RimWorld.Planet
{
    public class Site
    {
        public bool hasWorldObjectTimeout = true;

        public bool HasWorldObjectTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return hasWorldObjectTimeout; }
        }
    }
}
