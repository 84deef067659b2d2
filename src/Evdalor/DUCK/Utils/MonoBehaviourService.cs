/*
 * Relays Unity lifecycle callbacks and coroutines to plain code through one hidden component. The
 * private constructor creates a GameObject that is hidden in the hierarchy and kept across scene
 * loads, attaches a MonoBehaviourServiceInstance to it, and forwards each of that component's
 * events to the matching event here. Subscribers therefore need no MonoBehaviour of their own.
 */
using System;
using System.Collections;
using Evdalor.DUCK.Singleton;
using UnityEngine;

namespace Evdalor.DUCK.Utils
{
	public sealed class MonoBehaviourService : GenericSingleton<MonoBehaviourService>
	{
		public event Action OnUpdate;
		public event Action OnLateUpdate;
		public event Action OnFixedUpdate;

		public event Action<bool> ApplicationPause;

		public event Action ApplicationQuit;

		public event Action<bool> ApplicationFocus;

		public event Action OnStart;

		public event Action OnAwake;

		public event Action OnLevelLoaded;

		public event Action OnCleanUp;

		private MonoBehaviourServiceInstance serviceInstance;

		private MonoBehaviourService()
		{

			var gameObject = new GameObject();

			//Hide game object from the hierarchy.
			gameObject.hideFlags = HideFlags.HideInHierarchy;

			//Don't destroy MonoBehaviour Instance.
			UnityEngine.Object.DontDestroyOnLoad(gameObject);

			// This component is the only source of the lifecycle events raised here and hosts
			// every coroutine started through this class.
			serviceInstance = gameObject.AddComponent<MonoBehaviourServiceInstance>();

			#region Assign Functions
			// Each lambda reads the outer event at the moment it is raised, so listeners added
			// after construction still receive it.
			serviceInstance.OnAwake += () =>
			{
				OnAwake.SafeInvoke();
			};

			serviceInstance.OnStart += () =>
			{
				OnStart.SafeInvoke();
			};

			serviceInstance.OnLevelLoaded += () =>
			{
				OnLevelLoaded.SafeInvoke();
			};

			serviceInstance.OnCleanUp += () =>
			{
				OnCleanUp.SafeInvoke();
			};

			serviceInstance.OnLateUpdate += () =>
			{
				OnLateUpdate.SafeInvoke();
			};

			serviceInstance.OnUpdate += () =>
			{
				OnUpdate.SafeInvoke();
			};

			serviceInstance.OnFixedUpdate += () =>
			{
				OnFixedUpdate.SafeInvoke();
			};

			serviceInstance.ApplicationPause += (paused) =>
			{
				ApplicationPause.SafeInvoke(paused);
			};

			serviceInstance.ApplicationFocus += (focused) =>
			{
				ApplicationFocus.SafeInvoke(focused);
			};

			serviceInstance.ApplicationQuit += () =>
			{
				ApplicationQuit.SafeInvoke();
			};
			#endregion

		}

		public Coroutine StartCoroutine(IEnumerator toRun)
		{
			return serviceInstance.StartCoroutine(toRun);
		}

		/// <summary>
		/// A null coroutine throws ArgumentException rather than being passed on to the component's
		/// StopCoroutine.
		/// </summary>
		public void StopCoroutine(Coroutine toStop)
		{
			if(toStop != null)
			{
				serviceInstance.StopCoroutine(toStop);
				return;
			}

			throw new ArgumentException("toStop");
		}
	}
}
