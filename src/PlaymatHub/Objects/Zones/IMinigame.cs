/*
 * Contract for a minigame that can be spawned and removed.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.Zones {  
    public interface IMinigame  {
        void SpawnMinigame();
        void RemoveMinigame();
    }
}
