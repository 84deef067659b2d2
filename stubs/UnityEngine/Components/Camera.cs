// Stand-in for the Unity engine (UnityEngine.Camera): plain perspective projection from the transform, renders nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects)
				{
					if (go == null || !go.activeInHierarchy || go.tag != "MainCamera") continue;
					foreach (Camera camera in go.GetComponents<Camera>())
					{
						if (camera != null && camera.enabled) return camera;
					}
				}
				return null;
			}
		}

		private float TanHalfFov { get { return (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		private float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// Ray from the near plane through the screen point (pixels, origin bottom left); z is ignored.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float u = Screen.width > 0 ? position.x / Screen.width : 0.5f;
			float v = Screen.height > 0 ? position.y / Screen.height : 0.5f;
			var local = new Vector3((2f * u - 1f) * TanHalfFov * Aspect, (2f * v - 1f) * TanHalfFov, 1f);
			Quaternion rotation = transform.rotation;
			return new Ray(transform.position + rotation * (local * nearClipPlane), rotation * local);
		}

		// x, y in 0..1 across the view (bottom left 0, 0); z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (Mathf.Abs(local.z) < 1e-6f) local.z = 1e-6f;
			float x = local.x / (local.z * TanHalfFov * Aspect);
			float y = local.y / (local.z * TanHalfFov);
			return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, local.z);
		}
	}
}
