/*
 * Lists four parameter kinds: integer, float, string and GameObject.
 */
using UnityEngine;
namespace Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements {
    public enum  ParameterType {
        INT,
        FLOAT,
        STRING,
        GAMEOBJECT
    }
}
