// A stand-in for the Unity engine: AR Foundation as an AR device would answer it. With no device
// (the default) the session settles on Unsupported; with one, on Ready, and ray casts hit the floor
// plane y = 0 as a detected plane would.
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
    }

    public class ARPlaneManager : MonoBehaviour
    {
        public GameObject planePrefab;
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
