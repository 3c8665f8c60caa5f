/*
 * Turns the garage camera's pivot around the displayed vehicle. By default it spins automatically.
 * Holding the left mouse button switches to manual yaw and clamped pitch from mouse movement.
 * Releasing the button resumes spinning in the direction of the drag. UI buttons call
 * OverButtonHandler and ReleaseButtonHandler, so clicks on them do not start a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VehicleSelectionCamera : MonoBehaviour
{
    [SerializeField]
    private Transform cameraTarget;

    [SerializeField]
    private float autoRotateSpeed;

    [SerializeField]
    private float manualRotateSpeed;

    [SerializeField]
    private float minVerticalAngle;

    [SerializeField]
    private float maxVerticalAngle;

    float mouseX;
    float mouseY;
    /// <summary>
    /// Only the horizontal screen coordinate of the press and release is kept, since it decides the
    /// spin direction.
    /// </summary>
    float pressMousePosition;
    float releaseMousePosition;
    /// <summary>
    /// Holds the sign of the automatic spin direction: 1 or -1.
    /// </summary>
    float lastMouseX;

    bool autoRotate;
    bool mouseOverUI;

    void Start()
    {
        // The camera spins in the positive direction until the first drag.
        lastMouseX = 1.0f;
        autoRotate = true;
    }

    void Update()
    {
        // While the pointer is over a button, presses and releases are ignored, so the current
        // mode stays as it is.
        if (!mouseOverUI)
        {
            HandleEvents();
        }

        if (autoRotate)
        {
            AutoRotate();
            return;
        }

        ManualRotate();
    }

    private void HandleEvents()
    {
        if (Input.GetMouseButtonDown(0))
        {
            autoRotate = false;
            pressMousePosition = Input.mousePosition.x;
        }

        if (Input.GetMouseButtonUp(0))
        {                
            autoRotate = true;
            releaseMousePosition = Input.mousePosition.x;

            // For example, a press at x 400 and a release at 250 is a leftward drag, giving -1.
            // Equal positions leave the direction unchanged.
            if (pressMousePosition > releaseMousePosition)
            {
                lastMouseX = -1.0f;
            }

            if (pressMousePosition < releaseMousePosition)
            {
                lastMouseX = 1.0f;
            }
        }
    }

    // Control camera with mouse.
    private void ManualRotate()
    {
            // Each frame's input is clamped to ±1 before scaling. With speed 100 and deltaTime
            // 0.02, any fast swipe adds at most 2 degrees per frame.
            mouseX += Mathf.Clamp(Input.GetAxis("Mouse X"), -1.0f, 1.0f) * manualRotateSpeed * Time.deltaTime;
            mouseY += Mathf.Clamp(Input.GetAxis("Mouse Y") * -1.0f, -1.0f, 1.0f) * manualRotateSpeed * Time.deltaTime;
            // The pitch accumulator is clamped to the inspector range; yaw is not, so it keeps
            // growing.
            mouseY = Mathf.Clamp (mouseY, minVerticalAngle, maxVerticalAngle);
            cameraTarget.rotation = Quaternion.Euler (new Vector3 (cameraTarget.rotation.x + mouseY, cameraTarget.rotation.y + mouseX, 0.0f));
    }

    // Control camera automatically.
    private void AutoRotate()
    {
        mouseX += lastMouseX * autoRotateSpeed * Time.deltaTime;
        // mouseY is kept from manual mode, so the pitch set by dragging stays while the camera
        // spins.
        cameraTarget.rotation = Quaternion.Euler (new Vector3 (cameraTarget.rotation.x + mouseY, cameraTarget.rotation.y + mouseX, 0.0f));
    }

    private bool IsMouseOverUI() {
        return EventSystem.current.IsPointerOverGameObject(); // To determine whether the mouse cursor is on UI or not.
    }

    // Control on buttons which are on selection scene.
    public void OverButtonHandler()
    {
        mouseOverUI = true;
    }

    public void ReleaseButtonHandler()
    {
        mouseOverUI = false;
    }
}
