using UnityEngine;
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;

namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
	public class CarWashEnterCollisionTrigger : PlaymatEnterCollisionTrigger
	{
		public override void OnTrigger(object parameters)
		{
			// Checked first so only accepted objects are read as cars. The wash event is sent
			// before the base handling.
			if (!CheckTrigger(parameters)) { return; }
					
			var trigger = parameters as GameObject;
			var car = trigger.GetComponent<PlaymatCar>();
			var carName = car.carName;

			EventDispatcher.Instance.SendEvent("CarWashed", carName);
			base.OnTrigger(parameters);
		}
	}
}
