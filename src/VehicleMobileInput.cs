/*
 * Turns UI button presses or a LeftJoystick into Horizontal and Vertical values between -1 and 1,
 * computed again each frame. The button handlers only set flags, and Update reads them later.
 */
using UnityEngine;

public class VehicleMobileInput : MonoBehaviour
{
    public LeftJoystick carJoystick;

    private bool positiveHorizontal;
    private bool negativeHorizontal;

    private bool positiveVertical;
    private bool negativeVertical;

    public float Horizontal;
    public float Vertical;

    public bool touchController;
    public bool joystickController;

    public bool autoMove;

    void Start()
    {
        // Replaces any joystick assigned in the Inspector with the first one found in the scene.
        carJoystick = FindObjectOfType<LeftJoystick>();
    }

    void Update()
    {
        if (touchController)
        {
            TouchController();
        }

        // When both modes are on, the joystick runs last and its values win.
        if (joystickController)
        {
            JoystickController();
        }
    }

    void JoystickController()
    {
        Horizontal = carJoystick.GetInputDirection().x;
        Vertical = carJoystick.GetInputDirection().y;
    }

    void TouchController()
    {
        // Left wins when left and right are held together.
        if (negativeHorizontal)
        {
            Horizontal = -1;
        }
        else if (positiveHorizontal)
        {
            Horizontal = 1;
        }
        else
        {
            Horizontal = 0;
        }

        // Auto-move ignores the up and down buttons: throttle is 0.9 during play and 0.2 once the
        // game is won or lost.
        if (autoMove)
        {
            if (GameManager.Instance.gameWin || GameManager.Instance.gameLose)
            {
                Vertical = 0.2f;
                return;
            }
            else
            {
                Vertical = 0.9f;
                return;
            }
        }

        // Up wins over down; with neither held, throttle is 0.
        if (positiveVertical)
        {
            Vertical = 1;
        }
        else if (negativeVertical)
        {
            Vertical = -1;
        }
        else
        {
            Vertical = 0;
        }
    }

    /// <summary>
    /// Each Press sets a flag that holds until the matching Release.
    /// </summary>
    public void LeftButtonPress()
    {
        negativeHorizontal = true;
    }

    public void LeftButtonRelease()
    {
        negativeHorizontal = false;
    }

    public void RightButtonPress()
    {
        positiveHorizontal = true;
    }

    public void RightButtonRelease()
    {
        positiveHorizontal = false;
    }

    public void UpButtonPress()
    {
        positiveVertical = true;
    }

    public void UpButtonRelease()
    {
        positiveVertical = false;
    }

    public void DownButtonPress()
    {
        negativeVertical = true;
    }

    public void DownButtonRelease()
    {
        negativeVertical = false;
    }
}
