/*
 * Abstracts pointer, pan and zoom input across desktop and touch devices.
 */
using UnityEngine;

namespace Residuum.Interaction.Paradigms.Hardware
{
    public interface IHardware
    {
        bool ScreenPosition(out Vector2 position);

        Vector2 Pan();

        float Zoom();
    }
}
