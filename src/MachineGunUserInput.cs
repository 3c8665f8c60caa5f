/*
 * Collects gun input into public fields that PlayerVehicleHMGController reads each frame. Update
 * reads only the RightJoystick through AndroidInput; nothing in this class calls WindowsInput or
 * the button handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineGunUserInput : MonoBehaviour {
    public RightJoystick machineGunJoystick;

    public float rotationHorizontalInput;
    public float rotationVerticalInput;

    public float MovementHorizontalInput;
    public float MovementVerticalInput;

    public bool Aiming;
    public bool Shooting;

    private Image crossHair;
    private Image reloadProgressbar;

    private void Awake() {
        machineGunJoystick = FindObjectOfType<RightJoystick>();
        crossHair = GameObject.Find("Crosshair").GetComponent<Image>();
    }

    private void Start() {
        
    }
    void Update() {
        AndroidInput();
    }


    public void AndroidInput() {
        rotationHorizontalInput = machineGunJoystick.GetInputDirection().x;
        // The stick's y is negated here, and PlayerVehicleHMGController negates it again, so
        // pushing up moves the crosshair up.
        rotationVerticalInput = machineGunJoystick.GetInputDirection().y * -1;
    }

    public void WindowsInput() {
        rotationHorizontalInput = Input.GetAxis("Mouse X");
        rotationVerticalInput = Input.GetAxis("Mouse Y") * -1;

        MovementHorizontalInput = Input.GetAxis("Horizontal");
        MovementVerticalInput = Input.GetAxis("Vertical");

        // Shooting stays true from the frame Fire1 is pressed until the frame it is released.
        if (Input.GetButtonDown("Fire1")) {
            Shooting = true;
        }
        if (Input.GetButtonUp("Fire1")) {
            Shooting = false;
        }
        if (Input.GetKeyDown(KeyCode.F)) {
            Aiming = !Aiming;
        }
    }

    public void AimButton() {
        // Each call flips Aiming, so two calls restore it.
        Aiming = !Aiming;
    }

    public void ShootButtonDown() {
        Shooting = true;
    }

    public void ShootButtonUp() {
        Shooting = false;
    }
}
