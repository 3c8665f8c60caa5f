// Stand-in for the on-screen joystick asset (a touch device): the host or a test sets the direction
// the player's thumb points to, and GetInputDirection returns it.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public Vector3 direction;

    public Vector3 GetInputDirection() => direction;
}

public class LeftJoystick : Joystick { }

public class RightJoystick : Joystick { }
