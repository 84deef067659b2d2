using UnityEngine;

using Evdalor.DUCK.Singleton;

using Assets.Scripts.Core.Input;

using Assets.Scripts.PlaymatHub;
using Assets.Scripts.Core.TouchableObjects;
using Assets.Scripts.Core.TouchableObjects.NavMesh;

namespace Assets.Scripts
{
    public class Main
    {
        /// <summary>
        /// Runs once at startup without needing an object in any scene.
        /// </summary>
        [RuntimeInitializeOnLoadMethod()]
        private static void Init()
        {
            TouchManager.Instance.SetTouchLimit(2);

            // Channels are created before the signaler starts, so touch responses can find them.
            AudioChannels.CreateChannels();

            TouchableSignaler.StartMonitoring();

            Upsight.init();

#if DEBUG
            new PlaymatHub.Objects.UI.DebugMenuButtonController();
#endif
        }
    }
}
