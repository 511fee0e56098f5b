/*
 * Maps a screen point to a world pose, returning false on no hit.
 */
using UnityEngine;

namespace Residuum.Interaction.Paradigms.Environment
{
public interface IEnvironment
{
    bool WorldPosition(Camera camera, Vector2 screenPosition, out Vector3 position, out Quaternion rotation);
}
}
