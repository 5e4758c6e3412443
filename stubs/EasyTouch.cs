// Stand-in for the EasyTouch touch-input plug-in: the touch screen is a device, so the host raises a touch at a
// screen position and the plug-in's event carries it to the game.
using UnityEngine;

public class Gesture
{
    public Vector2 position;

    public Vector2 NormalizedPosition()
    {
        return new Vector2(position.x / Screen.width, position.y / Screen.height);
    }
}

public static class EasyTouch
{
    public delegate void TouchStartHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;

    // The host: a finger touches the screen at this position, in pixels.
    public static void Touch(Vector2 screenPosition)
    {
        if (On_TouchStart != null)
        {
            On_TouchStart(new Gesture { position = screenPosition });
        }
    }
}
