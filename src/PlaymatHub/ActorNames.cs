/*
 * Lowercase string identifiers for actors; since they are const, their values are compiled into
 * callers. ALL holds the plain string "all" beside the individual names.
 */
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub {
    public static class ActorNames  {
        public const string MUCK = "muck";
        public const string LOFTY = "lofty";
        public const string SCOOP = "scoop";
        public const string ROLEY = "roley";
        public const string TWO_TONNE = "twotonne";
        public const string BOB = "bob";
        public const string ALL = "all";
    }
}
