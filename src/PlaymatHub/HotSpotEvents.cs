/*
 * Static events raised when a car reaches a hotspot, either the right car or the wrong one. Each
 * Fire method invokes its event directly, so a call with no subscriber throws
 * NullReferenceException.
 */
using System;

using Assets.Scripts.PlaymatHub.Objects.Zones;

namespace Assets.Scripts.PlaymatHub
{
    public static class HotSpotEvents 
    {
        public static event Action<HotSpotZone, string> OnHotSpotCorrect;
        public static void FireCorrect(HotSpotZone hotSpot, string carName)
        {
            OnHotSpotCorrect(hotSpot, carName);
        }

        public static event Action<string, string> OnHotSpotIncorrect;
        public static void FireIncorrect(string requiredCarName, string usedCarName)
        {
            OnHotSpotIncorrect(requiredCarName, usedCarName);
        }
    }
}
