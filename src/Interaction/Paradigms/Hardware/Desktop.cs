/*
 * Reads desktop input: the held left button gives the pointer position, the Horizontal and
 * Vertical axes give panning, and the scroll wheel gives zoom.
 */
using UnityEngine;
using Input = UnityEngine.Input;

namespace Residuum.Interaction.Paradigms.Hardware
{
    public class Desktop : IHardware
    {
        public bool ScreenPosition(out Vector2 position)
        {
            if (Input.GetMouseButton(0))
            {
                position = Input.mousePosition;
                return true;
            }

            position = default;
            return false;
        }
    
        public Vector2 Pan()
        {
            return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }

        public float Zoom()
        {
            // Positive when scrolling up, zero when the wheel is still.
            return Input.mouseScrollDelta.y;
        }
    }
}
