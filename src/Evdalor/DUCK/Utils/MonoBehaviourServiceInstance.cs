using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Evdalor.DUCK.Utils
{
	/// <summary>
	/// The hidden component behind MonoBehaviourService: it raises an event for each engine message
	/// it receives. It also puts a MonoBehaviourServiceCleanUpObject into the scene in which it
	/// starts and into each scene loaded after, so OnCleanUp is raised when that scene goes.
	/// </summary>
	public sealed class MonoBehaviourServiceInstance : MonoBehaviour
	{
		public event Action OnAwake;
		public event Action OnStart;
		public event Action OnUpdate;
		public event Action OnLateUpdate;
		public event Action OnFixedUpdate;
		public event Action OnLevelLoaded;
		public event Action OnCleanUp;

		public event Action<bool> ApplicationPause;
		public event Action<bool> ApplicationFocus;
		public event Action ApplicationQuit;

		private MonoBehaviourServiceCleanUpObject cleanUpObject;

		/// <summary>
		/// Raises OnCleanUp. Called by the clean-up object of the scene that goes.
		/// </summary>
		public void CleanUp()
		{
			OnCleanUp.SafeInvoke();
		}

		private void Awake()
		{
			SceneManager.sceneLoaded += HandleSceneLoaded;

			// The service is made lazily, so the scene it is made in gets its clean-up object here
			// as later scenes get theirs on load.
			AddCleanUpObject();

			OnAwake.SafeInvoke();
		}

		private void Start()
		{
			OnStart.SafeInvoke();
		}

		private void Update()
		{
			OnUpdate.SafeInvoke();
		}

		private void LateUpdate()
		{
			OnLateUpdate.SafeInvoke();
		}

		private void FixedUpdate()
		{
			OnFixedUpdate.SafeInvoke();
		}

		private void OnApplicationPause(bool paused)
		{
			ApplicationPause.SafeInvoke(paused);
		}

		private void OnApplicationFocus(bool focused)
		{
			ApplicationFocus.SafeInvoke(focused);
		}

		private void OnApplicationQuit()
		{
			ApplicationQuit.SafeInvoke();
		}

		private void OnDestroy()
		{
			SceneManager.sceneLoaded -= HandleSceneLoaded;
		}

		private void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			// The previous scene's clean-up object is gone by now. One that is still there was made
			// in this scene already, when the service was made during its load.
			if(cleanUpObject == null)
			{
				AddCleanUpObject();
			}

			OnLevelLoaded.SafeInvoke();
		}

		private void AddCleanUpObject()
		{
			var cleanUpGameObject = new GameObject();
			cleanUpGameObject.name = "MonoBehaviourServiceCleanUp";
			cleanUpGameObject.hideFlags = HideFlags.HideInHierarchy;

			cleanUpObject = cleanUpGameObject.AddComponent<MonoBehaviourServiceCleanUpObject>();
			cleanUpObject.monoBehaviourServiceInstance = this;
		}
	}
}
