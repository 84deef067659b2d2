/*
 * Fills in a UnityEngine.Touch through reflection on its non-public instance fields, because Touch
 * offers no public setters. The Touch is kept boxed in an object, so FieldInfo.SetValue changes
 * that boxed value rather than a throwaway copy. Each getter unboxes it to read the matching
 * public property. UpdateTouch is the usual entry point, and GetTouch hands out an unboxed copy.
 */
#pragma warning disable 1591
namespace Assets.Scripts.Core.Input
{
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;

    public class TouchCreator
    {
        /// <summary>
        /// Maps field names to FieldInfo. Each setter looks up a fixed name, and the indexer throws
        /// KeyNotFoundException if Touch has no field by that name.
        /// </summary>
        private Dictionary<string, FieldInfo> touchValues;

        private object touchObject;

        public TouchCreator()
        {
            touchValues = new Dictionary<string, FieldInfo>();
            FieldInfo[] fields = typeof(Touch).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);

            foreach (var fieldInfo in fields)
            {
                touchValues.Add(fieldInfo.Name, fieldInfo);
            }

            // Boxed once here. Every cast back copies the struct, which is why writes go through
            // FieldInfo and not through a cast.
            touchObject = default(Touch);
        }

        public float DeltaTime
        {
            get
            {
                return ((Touch)touchObject).deltaTime;
            }

            set
            {
                touchValues["m_TimeDelta"].SetValue(touchObject, value);
            }
        }

        public int TapCount
        {
            get
            {
                return ((Touch)touchObject).tapCount;
            }

            set
            {
                touchValues["m_TapCount"].SetValue(touchObject, value);
            }
        }

        public TouchPhase Phase
        {
            get
            {
                return ((Touch)touchObject).phase;
            }

            set
            {
                touchValues["m_Phase"].SetValue(touchObject, value);
            }
        }

        public Vector2 DeltaPosition
        {
            get
            {
                return ((Touch)touchObject).deltaPosition;
            }

            set
            {
                touchValues["m_PositionDelta"].SetValue(touchObject, value);
            }
        }

        public int FingerId
        {
            get
            {
                return ((Touch)touchObject).fingerId;
            }

            set
            {
                touchValues["m_FingerId"].SetValue(touchObject, value);
            }
        }

        public Vector2 Position
        {
            get
            {
                return ((Touch)touchObject).position;
            }

            set
            {
                touchValues["m_Position"].SetValue(touchObject, value);
            }
        }

        public Vector2 RawPosition
        {
            get
            {
                return ((Touch)touchObject).rawPosition;
            }

            set
            {
                touchValues["m_RawPosition"].SetValue(touchObject, value);
            }
        }

        /// <summary>
        /// Sets only phase, delta, position and finger id; time delta, tap count and raw position
        /// keep their earlier values. Began zeroes the delta. Any other phase takes the new
        /// position minus the stored one: stored (100,50) and input (110,45) give delta (10,-5).
        /// </summary>
        public void UpdateTouch(TouchPhase currentPhase, Vector2 inputPosition, int fingerId)
        {
            Phase = currentPhase;

            if (currentPhase == TouchPhase.Began)
            {
                DeltaPosition = Vector2.zero;
                Position = inputPosition;
            }
            else
            {
                DeltaPosition = inputPosition - Position;
                Position = inputPosition;
            }

            FingerId = fingerId;
        }

        /// <summary>
        /// Returns a copy, so later updates leave Touch values already handed out unchanged.
        /// </summary>
        public Touch GetTouch()
        {
            return (Touch)touchObject;
        }
    }
}
