/*
 * Component added to the application's camera object. It exposes the Camera, places it by
 * position, rotation and field of view, and shakes it through iTween; pressing Space shakes it
 * with the default settings.
 */
using UnityEngine;

namespace ClientFramework.App
{
    public class CameraController : PumpBehaviour
    {
        public Camera camera {get; private set;}
        
        public CameraController()
        {
        }
        
        protected override void Awake()
        {
            base.Awake();
            
            _dontDestroyOnDispose = true;

            camera = GetComponent<Camera>();
        }

        public void Setup(Vector3 pos, Quaternion rotation, float fov)
        {
            // Setup does nothing when Awake found no Camera on this object.
            if (camera == null)
            {
                return;
            }

            camera.transform.position = pos;
            camera.transform.rotation = rotation;
            camera.fieldOfView = fov;
        }

        public void Shake(float shakePower = 0.5f, float shakeTime = 0.5f)
        {
            // The shake amplitude is equal on all three axes: the defaults give (0.5, 0.5, 0.5)
            // for 0.5 seconds.
            iTween.ShakePosition(gameObject, Vector3.one * shakePower, shakeTime);
        }
        
        protected override void Update()
        {
            if (Input.GetKeyUp(KeyCode.Space))
            {
                Shake();
            }
            
            base.Update();
        }
        
        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            
            camera = null;
            
            base.Dispose();
        }
    }
}
