/*
 * Reads touch input. The first touch acts as the pointer and drives panning, and a two-finger
 * pinch drives zoom.
 */
using System;
using UnityEngine;

namespace Residuum.Interaction.Paradigms.Hardware
{
public class Mobile : IHardware
{
    private const float MinimumPinchSpeed = 5f;

    public bool ScreenPosition(out Vector2 position)
    {
        if (Input.touchCount > 0)
        {
            position = Input.GetTouch(0).position;
            return true;
        }

        position = default;
        return false;
    }
    
    public Vector2 Pan()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Negated so the view pans opposite to the finger's drag.
                return -Input.GetTouch(0).deltaPosition;
            }
        }

        return default;
    }

    public float Zoom()
    {
        // Zoom needs two touches, both moving this frame.
        if (Input.touchCount < 2 || !(Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved))
        {
            return 0f;
        }

        var one = Input.GetTouch(0);
        var two = Input.GetTouch(1);
            
        // Current finger separation minus previous separation, e.g. fingers 100 pixels apart
        // moving to 120 gives +20; pinching together gives a negative value.
        var distance = (one.position - two.position)
                           .magnitude - ((one.position - one.deltaPosition) - (two.position - two.deltaPosition))
                           .magnitude;

        // Speed in pixels per second of the slower finger; pinches slower than MinimumPinchSpeed
        // return zero.
        var speed = Math.Min(one.deltaPosition.magnitude / one.deltaTime, two.deltaPosition.magnitude / two.deltaTime);
        
        return speed < MinimumPinchSpeed ? 0f : distance;
    }
}
}
