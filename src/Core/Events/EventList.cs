/*
 * Gathers event-name strings, grouped by area into nested static classes: audio, building,
 * character, data, mission, navigation, objects, obstacles, scenes, touches and UI. Because each
 * is a const, its value is copied into referencing code at compile time, so changing one means
 * rebuilding every assembly that uses it.
 */
using UnityEngine;

namespace Assets.Scripts.Core.Events {
    public static class EventList {
        public static class Audio {
            public const string CHANGE_AUDIO = "ChangeAudio";
            public const string CHANGE_AUDIO_SETTINGS = "ChangeAudioSettings";
        }

        public static class Building {
            public const string BUILDING_COMPLETE = "BuildingComplete";
            public const string DEACTIVATE_ZONE = "DeactivateZone";
            public const string ZONE_SOLVED = "ZoneSolved";
            public const string START_BUILD = "StartBuild";
            public const string ALL_BUILDINGS_COMPLETE = "AllBuildingsComplete";
        }

        public static class Character {
            /// <summary>
            /// The value drops the SEND_ prefix, so code that matches raw strings must use
            /// "CharacterAction".
            /// </summary>
            public const string SEND_CHARACTER_ACTION = "CharacterAction";
            public const string CAR_COLLISION = "CarCollision";
            public const string CAR_WASHED = "CarWashed";
            public const string OBSTACLE_REMOVAL = "ObstacleRemoval";
        }

        public static class Data {
            /// <summary>
            /// The stored strings carry a Scene prefix that the constant names lack, so
            /// LOAD_DATA_FINISHED equals "SceneDataLoadFinished", not "LoadDataFinished".
            /// </summary>
            public const string LOAD_DATA_FINISHED = "SceneDataLoadFinished";
            public const string SAVE_DATA_FINISHED = "SceneDataSaveFinished";
        }

        public static class Mission {
            public const string MISSION_STARTED = "MissionStarted";
            public const string MISSION_COMPLETED = "MissionCompleted";
            public const string MISSION_ENDED = "MissionEnded";
        }

        public static class NavMesh {
            public const string NAV_MESH_TARGET_REACHED = "NavMeshTargetReached";
        }

        /// <summary>
        /// Inside EventList, the unqualified name Object resolves to this nested class rather than
        /// to UnityEngine.Object or System.Object, so references to those need full qualification
        /// there.
        /// </summary>
        public static class Object {
            public const string PLAYMAT_CAR_INITIALISED = "PlaymatCarInitialised";
            public const string PLAYMAT_CAR_SELECTED = "PlaymatCarSelected";
            public const string OBJECT_TOUCHED = "ObjectTouched";
            public const string PLAYMAT_CAR_RELEASED = "PlaymatCarReleased";
            public const string OBJECT_RELEASED = "ObjectReleased";
        }

        public static class Obstacle {
            public const string OBSTACLE_REMOVED = "ObstacleRemoved";
            public const string START_OBSTACLE_REMOVAL = "StartObstacleRemoval";
        }

        public static class Scene {
            public const string START_LOADING_SCENE = "StartLoadingScene";
            public const string LOAD_SCENE = "LoadScene";
            /// <summary>
            /// LAUNCH_SCENE_EVENT maps to "LaunchScene", without the Event suffix.
            /// </summary>
            public const string LAUNCH_SCENE_EVENT = "LaunchScene";
            /// <summary>
            /// SCENE_LOAD_END maps to "SceneLoadEnded".
            /// </summary>
            public const string SCENE_LOAD_END = "SceneLoadEnded";
        }

        public static class Touch {
            public const string TOUCH_START = "TouchStart";
            public const string TOUCH_END = "TouchEnd";
            public const string TOUCH_MOVED = "TouchMoved";
            public const string TOUCH_STATIONARY = "TouchStationary";
        }

        public static class UI {
            public const string SHOW_UI_COMPONENT = "ShowUIComponent";
            public const string HIDE_UI_COMPONENT = "HideUIComponent";
            public const string LOADING_SCREEN_HIDE_FINISHED = "LoadingScreenHideFinished";
            public const string LOADING_SCREEN_SHOW_FINISHED = "LoadingScreenShowFinished";
            public const string SHOW_HORN_BUTTON = "ShowHornButton";
            public const string HIDE_HORN_BUTTON = "HideHornButton";
            /// <summary>
            /// The value says Fade where the constant says Hide; only the string
            /// "StartHornButtonFadeTimer" exists at runtime.
            /// </summary>
            public const string START_HORN_BUTTON_HIDE_TIMER = "StartHornButtonFadeTimer";
            public const string ADD_ANDROID_BACK_ACTION = "AddAndroidBackAction";
            /// <summary>
            /// The value omits Back: it is "DisableAndroidButton".
            /// </summary>
            public const string DISABLE_ANDROID_BACK_BUTTON = "DisableAndroidButton";
            public const string REMOVE_ANDROID_BACK_ACTION = "RemoveAndroidBackAction";
        }
    }
}
