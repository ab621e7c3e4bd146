/*
 * Turns the object to face the application's camera each frame, then restores the previous Euler
 * angle on each frozen axis.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    public bool freezeXRotation;
    public bool freezeYRotation;
    public bool freezeZRotation;

    private CameraManager cam;

    // Use this for initialization
    void Start()
    {
        cam = BaseApplication.GetInstance().CameraMgr;
    }

    // Update is called once per frame
    void Update()
    {
        // Angles are read before and after turning so frozen axes keep their prior value.
        Vector3 prevRot = transform.eulerAngles;
        transform.LookAt(cam.transform);
        Vector3 newRot = transform.eulerAngles;

        if (freezeXRotation)
        {
            newRot.x = prevRot.x;
        }
        if (freezeYRotation)
        {
            newRot.y = prevRot.y;
        }
        if (freezeZRotation)
        {
            newRot.z = prevRot.z;
        }

        transform.eulerAngles = newRot;
    }
}
