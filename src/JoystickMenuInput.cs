using UnityEngine;

/// <summary>
/// Tells the menus whether they are driven by a joystick or keyboard, or by the mouse. Moving the
/// Horizontal axis or pressing Fire1 switches joystick mode on; a mouse click switches it off.
/// </summary>
[AddComponentMenu("Scripts/Game/Joystick Menu Input")]
public class JoystickMenuInput : MonoBehaviour
{
    public float axisThreshold = 0.5f;

    public bool isJoystickMode { get; private set; }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isJoystickMode = false;
        }
        else if (Mathf.Abs(Input.GetAxis("Horizontal")) > axisThreshold || Input.GetButtonDown("Fire1"))
        {
            isJoystickMode = true;
        }
    }
}
