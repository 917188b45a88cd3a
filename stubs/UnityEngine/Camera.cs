// Stand-in for UnityEngine's Camera (the engine cannot be had here): nothing is drawn; Camera.main and
// the world/viewport/screen maps of an orthographic camera (2D, rotation included) over Screen's size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static Camera _main;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return Screen.width / (float) Screen.height; } }

        // The first active, enabled camera tagged "MainCamera" (kept until it is gone or off).
        public static Camera main
        {
            get
            {
                if (_main != null && _main.isActiveAndEnabled && _main.CompareTag("MainCamera")) return _main;
                _main = null;
                foreach (var camera in Object.Live<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        _main = camera;
                        break;
                    }
                }
                return _main;
            }
        }

        internal static void ResetMain()
        {
            _main = null;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            var height = orthographicSize * 2;
            var width = height * aspect;
            return new Vector3(0.5f + local.x / width, 0.5f + local.y / height, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            var height = orthographicSize * 2;
            var width = height * aspect;
            var local = new Vector3((position.x - 0.5f) * width, (position.y - 0.5f) * height, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }
    }

    // Not Unity API: forgets the systems' cached state (the host calls it on EngineHost.Reset).
    internal static class SystemsState
    {
        internal static void ResetState()
        {
            Camera.ResetMain();
            Physics2D.ResetState();
            UnityEngine.Analytics.Analytics.Records.Clear();
        }
    }
}
