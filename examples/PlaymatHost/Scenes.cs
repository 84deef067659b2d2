// The game's scenes as the engine's scene files would hold them, built in code (no scene files are written): the
// objects, their components and the serialized fields and button wiring set in the inspector. No game logic.
// Objects are found by name with Scenes.Find.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Core.Cameras;
using Assets.Scripts.Core.Localisation;
using Assets.Scripts.Core.Scene;
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements;
using Assets.Scripts.Core.TriggerSystem.Triggerables;
using Assets.Scripts.Core.TriggerSystem.Triggers;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.InteractiveObjects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Objects.UI;
using Assets.Scripts.PlaymatHub.Objects.Zones;
using Assets.Scripts.PlaymatHub.UI;
using Assets.Scripts.PlaymatHub.Waypoints;
using Assets.Scripts.Utils;
using MainMenuScript = Assets.Scripts.PlaymatHub.Objects.UI.MainMenu;

namespace PlaymatHost
{
	public static class Scenes
	{
		public const string SplashScene = "Splash";
		public const string MainMenuScene = "MainMenu";
		public const string PlaymatScene = "Playmat";

		public static void RegisterAll()
		{
			Engine.RegisterScene(SplashScene, Splash);
			Engine.RegisterScene(MainMenuScene, MainMenu);
			Engine.RegisterScene(PlaymatScene, Playmat);
		}

		// The first object with that name: an active one if any, else an inactive one under an active object.
		public static GameObject Find(string name)
		{
			GameObject inactive = null;
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				{
					if (t.gameObject.name != name) continue;
					if (t.gameObject.activeInHierarchy) return t.gameObject;
					if (inactive == null) inactive = t.gameObject;
				}
			return inactive;
		}

		// ---- Splash: the logo, then the main menu ----

		public static void Splash()
		{
			MakeCamera(new Vector3(0, 0, -10), Quaternion.identity);
			Add<EventSystem>(Obj("EventSystem"));
			GameObject splash = Obj("SplashScreen");
			Animation fade = AddAnimation(splash, "splash_fade", 1f, false);
			Add<SplashScreenController>(splash, "splashScreenLifetime", 2f, "sceneToLoadName", MainMenuScene, "fadeAnim", fade);
		}

		// ---- MainMenu: play button, for-parents button with the birth-year gate, parents' area ----

		public static void MainMenu()
		{
			MakeCamera(new Vector3(0, 0, -10), Quaternion.identity);
			Add<EventSystem>(Obj("EventSystem"));
			Add<AndroidBackButtonController>(Obj("AndroidBackButton"), "quitPopupPrefab", QuitPopupPrefab());
			Add<ChartBoostAddAgeGate>(Obj("ChartboostAgeGate"), "parentGatePrefab", ParentGatePrefab());
			Transform canvas = UiRoot();

			GameObject title = Obj("Title", canvas);
			Image titleImage = Add<Image>(title, "sprite", Resources.Load<Sprite>("Localisation/Sprites/en/title_en"));
			Add<ImageLocaliser>(title, "localisableImage", titleImage);

			GameObject menu = Obj("MainMenu", canvas);
			AudioSource music = Add<AudioSource>(menu, "clip", Clip("Music/playmat_theme"), "loop", true, "playOnAwake", false);
			GameObject opening = Obj("OpeningPlayButton", canvas);
			GameObject play = Obj("PlayButton", canvas);
			MainMenuScript mainMenu = Add<MainMenuScript>(menu, "openingPlayButtonObject", opening, "clickablePlayButtonObject", play, "titleMusic", music);
			Add<ClipEndEvent>(opening, "clipAnimation", AddAnimation(opening, "play_button_opening", 1.5f, false), "target", mainMenu, "method", "HandleOpenAnimationCompleted");

			Image playImage = Add<Image>(play, "sprite", Resources.Load<Sprite>("Localisation/Sprites/en/play_button_en"));
			Add<ImageLocaliser>(play, "localisableImage", playImage);
			Add<Button>(play);
			Animation playPulse = AddAnimation(play, "play_button_idle", 1f, true);

			GameObject transition = Obj("Transition", canvas);
			AddAnimation(Obj("TransitionAnimation", transition.transform), "transition_out", 1f, false);
			OnClick(play, Add<SceneTransitionController>(transition, "transitionLength", 1f, "sceneToLoadName", PlaymatScene), "StartTransition");

			// Parents' area: EULA pages, privacy links, closes with the exit ad.
			GameObject zone = Obj("ParentZone", canvas);
			GameObject eulaButton = MakeButton("EulaButton", zone.transform);
			GameObject eula = Obj("EULA", zone.transform);
			ParentZone parentZone = Add<ParentZone>(zone, "eulaButton", eulaButton, "playButtonObj", play, "eula", eula);
			OnClick(eulaButton, parentZone, "ShowEula");
			OnClick(MakeButton("PrivacySummaryButton", zone.transform), parentZone, "LaunchPrivacyStatment", "true");
			OnClick(MakeButton("PrivacyFullButton", zone.transform), parentZone, "LaunchPrivacyStatment", "false");
			OnClick(MakeButton("ParentZoneCloseButton", zone.transform), parentZone, "ShowAdAndHide");
			Add<EULAController>(eula, "ios", Obj("EulaIOS", eula.transform, false), "google", Obj("EulaGoogle", eula.transform, false), "amazon", Obj("EulaAmazon", eula.transform, false));
			OnClick(MakeButton("EulaCloseButton", eula.transform), parentZone, "HideEula");
			GameObject pages = Obj("EulaPages", eula.transform);
			GameObject next = MakeButton("EulaNextButton", pages.transform), previous = MakeButton("EulaPreviousButton", pages.transform);
			PageManager pageManager = Add<PageManager>(pages, "pages", new[] { Obj("EulaPage1", pages.transform), Obj("EulaPage2", pages.transform) },
				"pageNumText", Add<Text>(Obj("EulaPageNumber", pages.transform)), "nextButton", next.GetComponent<Button>(), "previousButton", previous.GetComponent<Button>());
			OnClick(next, pageManager, "Next");
			OnClick(previous, pageManager, "Previous");

			GameObject forParents = MakeButton("ForParentsButton", canvas);
			GameObject forParentsText = Obj("ForParentsText", forParents.transform);
			Add<TextLocaliser>(forParentsText, "localisableText", Add<Text>(forParentsText, "text", "For Parents"), "localisableTextName", "for_parents");
			OnClick(forParents, Add<ForParentsBtn>(forParents, "playButton", playPulse, "parentZone", parentZone, "parentGatePrefab", ParentGatePrefab()), "OnClickHandler");
		}

		// The birth-year gate (a prefab): digit buttons Digit0..Digit9, a close button and the year text.
		private static ParentGate ParentGatePrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject root = Obj("ParentGate");
				GameObject ui = Obj("ParentGateUI", root.transform);
				GameObject close = MakeButton("ParentGateCloseButton", ui.transform);
				ParentGate gate = Add<ParentGate>(root, "yearText", Add<Text>(Obj("YearText", ui.transform)), "parentGateUI", ui, "closeBtn", close.GetComponent<Button>());
				OnClick(close, gate, "HideAndFail");
				for (int digit = 0; digit <= 9; digit++)
					OnClick(MakeButton("Digit" + digit, ui.transform), gate, "InputNumber", digit.ToString(CultureInfo.InvariantCulture));
				return gate;
			});
		}

		// The quit prompt (a prefab) that the back key opens when nothing else takes it.
		private static QuitPopup QuitPopupPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject root = Obj("QuitPopup");
				QuitPopup popup = Add<QuitPopup>(root);
				OnClick(MakeButton("QuitYesButton", root.transform), popup, "Quit");
				OnClick(MakeButton("QuitNoButton", root.transform), popup, "DestroyPopup");
				return popup;
			});
		}

		// ---- Playmat ----
		// The camera looks straight down from CameraHeight over the origin, turned as the camera code expects: screen x
		// runs along world -x and screen y along world -z (1280x720, field of view 60: the view spans x -30.8..30.8 and
		// z -17.3..17.3 on the floor).

		public const float CameraHeight = 30f;
		public static readonly Vector3 SitePosition = new Vector3(6, 0, 3);

		public static void Playmat()
		{
			GameObject camera = MakeCamera(new Vector3(0, CameraHeight, 0), Quaternion.Euler(90, 180, 0));
			Add<MainCameraController>(camera, "topLeftBound", new Vector3(-20, 0, -20), "bottomRightBound", new Vector3(20, 0, 20),
				"centralArea", 0.6f, "tracingSpeedMultiplierMin", 0.2f, "tracingSpeedMultiplierMax", 5f, "momentumDrag", 4f);
			Add<EventSystem>(Obj("EventSystem"));
			GameObject transitionIn = Obj("TransitionIn");
			AddAnimation(Obj("TransitionInAnimation", transitionIn.transform), "transition_out", 1f, false);
			Add<PlayReverseTransition>(transitionIn);

			GameObject floor = Obj("Floor");
			floor.layer = LayerMask.NameToLayer("RaycastFloor");
			Add<BoxCollider>(floor, "center", new Vector3(0, -0.5f, 0), "size", new Vector3(200, 0.98f, 200));

			Waypoint[] w = Road();

			Add<SoundEffectsController>(Obj("SoundEffects"), "soundJson", Resources.Load<TextAsset>("Data/sound_data"));
			Add<PlaymatCarThemeMusicController>(Obj("CarThemeMusic"), "originClip", Clip("Music/playmat_theme"), "musicTracks", new[]
			{
				new PlaymatCarThemeMusic { carName = "Muck", clip = Clip("Music/theme_muck") },
				new PlaymatCarThemeMusic { carName = "Scoop", clip = Clip("Music/theme_scoop") },
				new PlaymatCarThemeMusic { carName = "Lofty", clip = Clip("Music/theme_lofty") },
			});

			// The hub: its data controller makes the cars from the stored state or the bundled scene data.
			GameObject hub = Obj("PlaymatHub");
			AudioSource horn = Add<AudioSource>(hub, "loop", false, "playOnAwake", false);
			Add<PlaymatHubController>(hub, "nameOfScene", PlaymatScene);
			Set(hub.GetComponent<PlaymatCarController>(), "hornAudioSource", horn);
			Set(hub.GetComponent<PlaymatDataController>(), "jsonFile", Resources.Load<TextAsset>("Data/playmat_scene_data"));

			BuildingSite();
			Obstacles(w);

			GameObject parking = Obj("Parking", null, new Vector3(-20, 0, 0));
			parking.tag = "Parking";
			Add<BoxCollider>(parking, "center", new Vector3(0, 1, 0), "size", new Vector3(6, 2, 6), "isTrigger", true);

			GameObject carWash = Obj("CarWash", null, new Vector3(20, 0, 12));
			Add<BoxCollider>(carWash, "center", new Vector3(0, 1, 0), "size", new Vector3(4, 2, 4));
			Add<CarWashEnterCollisionTrigger>(carWash, "allowedTypes", new string[0], "carsAllowedToTrigger", new[] { "Muck", "Scoop", "Lofty" });

			Add<BuildingProgressTracker>(Obj("BuildingProgressTracker"));
			Add<AndroidBackButtonController>(Obj("AndroidBackButton"), "quitPopupPrefab", QuitPopupPrefab());

			// The loading screen: once the next scene is loaded and held, it says it is shown (the hand-over that
			// PlaymatSceneManager waits for before it launches the scene).
			GameObject loading = Obj("LoadingScreen");
			EventTrigger loaded = Add<EventTrigger>(loading, "eventsToListenFor", new List<EventString> { new EventString { type = "SceneLoadEnded" } });
			Add<TriggerableEvent>(loading, "triggerElements", new List<TriggerableCustomEvent>
			{
				new TriggerableCustomEvent { name = "Shown", trigger = loaded, event_type = "LoadingScreenShowFinished", parameterType = ParameterType.STRING }
			});

			Transform canvas = UiRoot();
			GameObject hornButton = MakeButton("HornButton", canvas);
			HornButton hornScript = Add<HornButton>(hornButton, "hornButtonImage", Add<Image>(hornButton, "sprite", Resources.Load<Sprite>("Sprites/Horn/horn_muck")),
				"hornButtonAnimator", Add<Animator>(hornButton), "hideDelay", 5f);
			OnClick(hornButton, hornScript, "HornPressed");
			OnClick(hornButton, hornScript, "HornReleased");

			GameObject mute = MakeButton("MuteButton", canvas);
			var soundOn = new Sprite("sound_on");
			OnClick(mute, Add<MuteButton>(mute, "enabledSprite", soundOn, "disabledSprite", new Sprite("sound_off"), "buttonImage", Add<Image>(mute, "sprite", soundOn)), "OnTouch");

			// Home: back to the main menu through the held load (the scene's state is saved on the way out).
			GameObject home = MakeButton("HomeButton", canvas);
			Add<SpringCityHomeButton>(home);
			OnClick(home, ButtonTrigger(home), "OnTrigger");
			Add<TriggerableEvent>(home, "triggerElements", new List<TriggerableCustomEvent>
			{
				new TriggerableCustomEvent { name = "Home", trigger = home.GetComponent<EventTrigger>(), event_type = "LoadScene", params_str = MainMenuScene, parameterType = ParameterType.STRING }
			});

			GameObject canWeBuildIt = Obj("CanWeBuildItPopup", canvas);
			Add<CanWeBuildItPopup>(canWeBuildIt, "imageRandomizers", new List<ImageRandomizer>(), "animator", Add<Animator>(canWeBuildIt), "autoHideDelay", 3f);
			GameObject success = Obj("BobSuccessPopup", canvas);
			Add<BobSuccessPopup>(success, "imageRandomizers", new List<ImageRandomizer>(), "animator", Add<Animator>(success), "autoHideDelay", 3f,
				"popupSound", Add<AudioSource>(success, "clip", Clip("SFX/sfx_pop"), "loop", false, "playOnAwake", false));
		}

		// A small road: a ring of eight waypoints round the middle of the mat and a spur east to W10, off screen.
		private static Waypoint[] Road()
		{
			GameObject system = Obj("WaypointSystem");
			Vector3[] at =
			{
				new Vector3(-12, 0, -8), new Vector3(0, 0, -8), new Vector3(12, 0, -8), new Vector3(12, 0, 0),
				new Vector3(12, 0, 8), new Vector3(0, 0, 8), new Vector3(-12, 0, 8), new Vector3(-12, 0, 0),
				new Vector3(26, 0, 0), new Vector3(40, 0, 0)
			};
			var w = new Waypoint[at.Length];
			for (int i = 0; i < at.Length; i++) w[i] = Add<Waypoint>(Obj("W" + (i + 1), system.transform, at[i]));
			for (int i = 0; i < 8; i++) Link(w[i], w[(i + 1) % 8]);
			Link(w[3], w[8]);
			Link(w[8], w[9]);
			Add<WaypointSystem>(system);
			return w;
		}

		private static void Link(Waypoint a, Waypoint b)
		{
			a.links.Add(b);
			b.links.Add(a);
		}

		// The building site: three stage zones (each wants Muck, with its Build button and indicator) and the building
		// with its tarp.
		private static void BuildingSite()
		{
			GameObject site = Obj("BuildingSite", null, SitePosition);
			var zones = new HotSpotZone[3];
			for (int i = 0; i < zones.Length; i++)
			{
				GameObject stage = Obj("Stage" + (i + 1), site.transform);
				Add<BoxCollider>(stage, "center", new Vector3(0, 1, 0), "size", new Vector3(6, 2, 6), "isTrigger", true);
				BuildingZone zone = Add<BuildingZone>(stage, "requiredCarName", "muck");
				zones[i] = zone;

				GameObject build = MakeButton("BuildButton", stage.transform);
				Add<CanvasGroup>(build);
				Add<BobActionButton>(build, "buildingZone", zone);
				Add<TriggerableStartBuilding>(build, "buildingName", BuildingZoneController.BuildingNames.HouseA, "trigger", ButtonTrigger(build));
				OnClick(build, build.GetComponent<EventTrigger>(), "OnTrigger");

				GameObject indicator = Obj("Indicator", stage.transform);
				Add<AudioSource>(indicator, "clip", Clip("SFX/sfx_pop"), "loop", false, "playOnAwake", false);
				AddAnimation(indicator, "indicator_pulse", 1f, true);
				Add<IndicatorHighlight>(indicator);
			}

			GameObject building = Obj("Building", site.transform);
			GameObject tarpCloud = Obj("TarpCloud", building.transform);
			Add<MeshRenderer>(tarpCloud);
			GameObject celebration = Obj("Celebration", building.transform);
			Add<ParticleSystem>(celebration, "playOnAwake", false, "duration", 3f);
			BuildingAnimator animator = Add<BuildingAnimator>(building,
				"initialBuildingStage", Obj("Foundations", building.transform),
				"buildingStages", new[] { Obj("HouseStage1", building.transform), Obj("HouseStage2", building.transform), Obj("HouseStage3", building.transform) },
				"tarp", Obj("Tarp", building.transform, new Vector3(0, 3, 0)), "tarpHeight", 3f, "tarpAnimInTime", 1f, "tarpAnimPauseTime", 2f,
				"tarpAnimOutTime", 1f, "tarpBounce", 0.2f, "tarpBounceTime", 1f, "tarpParticlesContainer", Obj("TarpParticles", building.transform),
				"navMeshObstacle", Obj("BuildingObstacle", building.transform), "tarpCloud", tarpCloud,
				"buildingSounds", new[] { Clip("SFX/sfx_build") }, "celebrationParticles", new[] { celebration.GetComponent<ParticleSystem>() });

			Add<BuildingZoneController>(site, "hotSpotZones", zones, "buildingName", BuildingZoneController.BuildingNames.HouseA,
				"buildingAnimator", animator, "buildPopUpTime", 3.5f, "animationTime", 2f, "minResetTime", 180f, "maxResetTime", 360f);
		}

		// The obstacle spawner with one obstacle on the spur (off screen, where obstacles appear): it wants Scoop and
		// its removal button; the car is then sent along the spur.
		private static void Obstacles(Waypoint[] w)
		{
			GameObject spawner = Obj("ObstacleSpawner");
			GameObject obstacle = Obj("Obstacle1", spawner.transform, w[9].transform.position);
			Add<SetCarPath>(obstacle, "waypoints", new List<Waypoint> { w[9], w[8], w[3] }, "speedLimit", 3f);
			// Blocked by the controller while the obstacle stands, so not on its own at start.
			Add<WaypointObstacle>(obstacle, "isDynamic", false, "waypoints", new List<Waypoint> { w[9] }).enabled = false;

			GameObject zoneObject = Obj("ObstacleZone1", obstacle.transform);
			Add<BoxCollider>(zoneObject, "center", new Vector3(0, 1, 0), "size", new Vector3(4, 2, 4), "isTrigger", true);
			Add<NavMeshObstacle>(zoneObject);
			ObstacleZone zone = Add<ObstacleZone>(zoneObject, "requiredCarName", "scoop", "removalSound", Clip("SFX/sfx_removal"), "roadWorksAnimPrefab", RoadWorksPrefab());
			ObstacleZoneController controller = Add<ObstacleZoneController>(obstacle, "hotSpotZones", new HotSpotZone[] { zone });

			GameObject removal = MakeButton("RemovalButton", zoneObject.transform);
			Add<CanvasGroup>(removal);
			Add<BobActionButton>(removal);
			Add<TriggerableStartObstacleRemoval>(removal, "obstacleZoneController", controller, "trigger", ButtonTrigger(removal));
			OnClick(removal, removal.GetComponent<EventTrigger>(), "OnTrigger");

			Add<ObstacleSpawner>(spawner, "maxObstacles", 1, "minSpawnDelay", 5f, "maxSpawnDelay", 10f);
		}

		// The road works (a prefab): smoke particles, the sign and the smoke image.
		private static RoadWorksAnimController RoadWorksPrefab()
		{
			return Engine.Prefab(() =>
			{
				GameObject root = Obj("RoadWorks");
				GameObject smoke = Obj("Smoke", root.transform);
				Add<ParticleSystem>(smoke, "duration", 4f);
				return Add<RoadWorksAnimController>(root, "particleSmoke", smoke, "smokeImageFadeInTime", 2f, "smokeImageFadeOutTime", 1f,
					"signFadeInTime", 0.5f, "signVisibleTime", 2f, "signFadeOutTime", 0.5f, "rewardDelay", 1.5f,
					"signCanvasGroup", Add<CanvasGroup>(Obj("Sign", root.transform)), "smokeCanvasGroup", Add<CanvasGroup>(Obj("SmokeImage", root.transform)));
			});
		}

		// ---- what every scene uses ----

		private static GameObject MakeCamera(Vector3 position, Quaternion rotation)
		{
			GameObject camera = Obj("Main Camera", null, position);
			camera.tag = "MainCamera";
			camera.transform.rotation = rotation;
			Add<Camera>(camera, "fieldOfView", 60f);
			Add<AudioListener>(camera);
			return camera;
		}

		private static Transform UiRoot()
		{
			GameObject canvas = Obj("Canvas");
			Add<Canvas>(canvas);
			return canvas.transform;
		}

		private static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
		{
			return Obj(name, parent, true, position);
		}

		private static GameObject Obj(string name, Transform parent, bool active, Vector3 position = default(Vector3))
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			go.SetActive(active);
			return go;
		}

		private static GameObject MakeButton(string name, Transform parent)
		{
			GameObject go = Obj(name, parent);
			Add<Button>(go);
			return go;
		}

		// A trigger for a button to pull (an EventTrigger that listens to no event).
		private static EventTrigger ButtonTrigger(GameObject button)
		{
			return Add<EventTrigger>(button, "eventsToListenFor", new List<EventString>());
		}

		// Adds the component (or takes the one [RequireComponent] already added) and sets its fields: name, value, ...
		private static T Add<T>(GameObject go, params object[] fields) where T : Component
		{
			T component = go.GetComponent<T>();
			if (component == null || typeof(T) == typeof(AudioSource) || typeof(T) == typeof(ButtonCall)) component = go.AddComponent<T>();
			for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
			return component;
		}

		private static void Set(object target, string field, object value)
		{
			Engine.SetField(target, field, value);
		}

		private static void OnClick(GameObject button, Object target, string method, string argument = null)
		{
			Add<ButtonCall>(button, "target", target, "method", method, "argument", argument);
		}

		private static Animation AddAnimation(GameObject go, string clipName, float length, bool loop)
		{
			return Add<Animation>(go, "clip", new AnimationClip { name = clipName, length = length, isLooping = loop });
		}

		private static AudioClip Clip(string path)
		{
			return Resources.Load<AudioClip>("Audio/" + path);
		}
	}

	// A button's onClick entry as a scene file holds it: the target object, its public method and the argument set in
	// the inspector. Bound to the Button when it wakes, so a prefab's clone calls its own objects.
	public class ButtonCall : MonoBehaviour
	{
		public Object target;
		public string method;
		public string argument;

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(Call);
		}

		private void Call()
		{
			MethodInfo m = target.GetType().GetMethod(method);
			ParameterInfo[] parameters = m.GetParameters();
			object[] args = new object[parameters.Length];
			if (parameters.Length > 0 && argument != null)
				args[0] = System.Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture);
			m.Invoke(target, args);
		}
	}

	// An animation clip's part that the stand-in's Animation lacks: the clip plays when the object starts ("Play
	// Automatically") and its event at the end calls the target's method.
	public class ClipEndEvent : MonoBehaviour
	{
		public Animation clipAnimation;
		public Object target;
		public string method;
		private bool playing;

		private void Start()
		{
			playing = clipAnimation.Play();
		}

		private void Update()
		{
			if (!playing || clipAnimation.isPlaying) return;
			playing = false;
			target.GetType().GetMethod(method).Invoke(target, null);
		}
	}
}
