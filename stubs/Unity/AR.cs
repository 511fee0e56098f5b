// A stand-in for the Unity engine: AR Foundation as an AR device would answer it. With no device
// (the default) the session settles on Unsupported; with one, on Ready, then on SessionTracking once
// an ARSession runs. Its one detected plane is the floor y = 0: ray casts hit it, and the plane
// manager makes one plane for it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.XR.ARSubsystems;

namespace UnityEngine.XR.ARSubsystems
{
    [System.Flags]
    public enum TrackableType { None = 0, PlaneWithinPolygon = 1 }
}

namespace UnityEngine.XR.ARFoundation
{
    public enum ARSessionState { None, Unsupported, CheckingAvailability, NeedsInstall, Installing, Ready, SessionInitializing, SessionTracking }

    public class ARSession : MonoBehaviour
    {
        /// <summary>Set by the host: whether this machine is an AR device.</summary>
        public static bool deviceAvailable { get; set; }
        public static ARSessionState state { get; private set; } = ARSessionState.None;

        public static IEnumerator CheckAvailability()
        {
            state = ARSessionState.CheckingAvailability;
            yield return null;
            state = deviceAvailable ? ARSessionState.Ready : ARSessionState.Unsupported;
        }

        private void Start()
        {
            if (deviceAvailable) state = ARSessionState.SessionTracking;
        }
    }

    public class ARPlaneManager : MonoBehaviour
    {
        public GameObject planePrefab;
        private GameObject _plane;

        /// <summary>Once the session tracks, the floor shows as one plane made from planePrefab, under this session origin.</summary>
        private void Update()
        {
            if (!_plane && planePrefab && ARSession.state == ARSessionState.SessionTracking) _plane = Instantiate(planePrefab, transform);
        }
    }

    public struct ARRaycastHit
    {
        public Pose pose { get; internal set; }
    }

    public class ARRaycastManager : MonoBehaviour
    {
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes = TrackableType.PlaneWithinPolygon)
        {
            hitResults.Clear();
            var camera = Camera.main;
            if (!ARSession.deviceAvailable || !camera) return false;
            var ray = camera.ScreenPointToRay(screenPoint);
            // The distance along the ray to y = 0; none when the ray runs parallel to it or away from it.
            var distance = -ray.origin.y / ray.direction.y;
            if (System.Math.Abs(ray.direction.y) < 1e-6f || distance < 0) return false;
            var point = ray.GetPoint(distance);
            hitResults.Add(new ARRaycastHit { pose = new Pose(new Vector3(point.x, 0, point.z), Quaternion.identity) });
            return true;
        }
    }
}
