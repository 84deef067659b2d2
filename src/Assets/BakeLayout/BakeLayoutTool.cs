/*
 * Shifts each listed GameObject by offset plus its list index times spacing, then flips Direction
 * so the next call moves them back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.BakeLayout
{
	[ExecuteInEditMode]
	public class BakeLayoutTool : MonoBehaviour
	{
		[SerializeField]
		private Vector3 offset;
		[SerializeField]
		private float spacing;
		[HideInInspector]
		public List<GameObject> MovedObjects;
		[SerializeField]
		private List<GameObject> objsToMove = new List<GameObject>();
		[HideInInspector]
		public int Direction = 1;

		public void MoveObjects()
		{
			MovedObjects = new List<GameObject>();
			for (var i = 0; i < objsToMove.Count; i++)
			{
				var go = objsToMove[i];
				// Nulls and repeats are skipped, but i still advances, so spacing follows list
				// position: index 3 with spacing 2 shifts x by 6.
				if (go != null && !MovedObjects.Contains(go))
				{
					MovedObjects.Add(go);
					var newPosition = go.transform.position + offset * Direction;
					newPosition.x += i*spacing*Direction;
					go.transform.position = newPosition;
				}
			}
			Direction *= -1;
		}
	}
}
