/*
 * Lowercase snake_case strings that name voice-over situations, from game start through building
 * progress to bedtime.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub {
    public static class VoiceOverCategories  {
        public const string GAME_START = "game_start";
        public const string TRIGGER_BUILDING = "trigger_building";
        public const string BUILDING_COMPLETE = "building_complete";
        public const string ALL_SITES_COMPLETE = "all_sites_complete";
        public const string BUILDING_STAGE_COMPLETE = "building_stage_complete";
        public const string WRONG_HOTSPOT = "wrong_hotspot";
        /// <summary>
        /// The stored value is "dirty_vechicle", spelled exactly so, and data keyed by this
        /// category must use that exact string.
        /// </summary>
        public const string VEHICLE_IS_DIRTY = "dirty_vechicle";
        public const string BEDTIME = "bedtime";
        public const string OBSTRUCTION_REMOVED = "obstruction_removed";
        public const string COLLISION = "collision";
        public const string ACTIVATION = "activation";
    }
}
