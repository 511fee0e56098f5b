/*
 * Resolves a screen point to a pose on planes detected by AR Foundation, for use when an AR
 * session is running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

namespace Residuum.Interaction.Paradigms.Environment
{
public class Augmented : IEnvironment
{
    private ARRaycastManager _raycastManager;

    private ARRaycastManager RaycastManager
    {
        get
        {
            // Created lazily on first use, and created again if the object has been destroyed.
            if (!_raycastManager)
            {
                _raycastManager = new GameObject("AR Raycast Manager").AddComponent<ARRaycastManager>();
            }

            return _raycastManager;
        }
    }

    public bool WorldPosition(Camera camera, Vector2 screenPosition, out Vector3 position, out Quaternion rotation)
    {
        var hits = new List<ARRaycastHit>();

        // Only hits inside a detected plane's polygon count; the pose of the first hit is
        // returned.
        if (!RaycastManager.Raycast(screenPosition, hits, TrackableType.PlaneWithinPolygon))
        {
            position = default;
            rotation = default;
            return false;
        }

        position = hits[0].pose.position;
        rotation = hits[0].pose.rotation;
        return true;
    }
}
}
