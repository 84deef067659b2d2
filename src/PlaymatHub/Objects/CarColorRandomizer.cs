/*
 * On Awake it picks one random index and uses it for both lists, so materials and hornSprites are
 * paired by position. hornSprites needs at least as many entries as materials. Only the material
 * slot at targetMaterialIndex is replaced.
 */
using System.Collections.Generic;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
    [RequireComponent(typeof(MeshRenderer))]
    public class CarColorRandomizer : MonoBehaviour
    {
        [SerializeField] private List<Material> materials;
        [SerializeField] private int targetMaterialIndex;
        [SerializeField] private List<Sprite> hornSprites;
        [SerializeField] private PlaymatCar car;

        private void Awake()
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            var index = Random.Range(0, materials.Count);
            Material mat = materials[index];
            Sprite sprite = hornSprites[index];

            // Renderer.materials returns a copy of the array, so the changed array must be
            // assigned back to take effect.
            Material[] materialsArray = meshRenderer.materials;
            materialsArray[targetMaterialIndex] = mat;
            meshRenderer.materials = materialsArray;

            car.hornSprite = sprite;
        }
    }
}
