/*
 * When a trigger passes the base check, sends a CarWashed event with the car's name, then runs the
 * base trigger handling.
 */
using UnityEngine;
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;

namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
	public class CarWashEnterCollisionTrigger : PlaymatEnterCollisionTrigger
	{
		public override void OnTrigger(object parameters)
		{
			if (!CheckTrigger(parameters)) { return; }
					
			var carObject = parameters as GameObject;
			var car = carObject.GetComponent<PlaymatCar>();

			EventDispatcher.Instance.SendEvent("CarWashed", car.carName);
			base.OnTrigger(parameters);
		}
	}
}
