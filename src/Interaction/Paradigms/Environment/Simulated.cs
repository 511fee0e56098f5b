/*
 * Resolves screen points against colliders on the SimFloor layer when no AR session is used. It
 * returns the camera rotation with its x and z quaternion components zeroed.
 */
using UnityEngine;

namespace Residuum.Interaction.Paradigms.Environment
{
    public class Simulated : IEnvironment
    {
        public bool WorldPosition(Camera camera, Vector2 screenPosition, out Vector3 position, out Quaternion rotation)
        {
            rotation = camera.transform.rotation;
            rotation.x = 0f;
            rotation.z = 0f;
        
            Ray ray = camera.ScreenPointToRay(screenPosition);
            // On a miss the method returns false with a default position, though the rotation is
            // still set.
            if (Physics.Raycast(ray, out RaycastHit raycastHit, float.MaxValue, LayerMask.GetMask("SimFloor")))
            {
                position = raycastHit.point;
                return true;
            }

            position = default;
            return false;
        }
    }
}
