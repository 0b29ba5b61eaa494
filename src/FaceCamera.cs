/*
 * Turns this object each frame so its forward axis is the reverse of a chosen camera's forward,
 * making it face that camera. The camera comes from the CameraControl singleton by cameraType: the
 * UI camera, the Earth UI camera, or the target camera for any other type. Only in the
 * target-camera case can it also roll the object about its forward axis toward the up direction
 * recorded at Start.
 */
using Assets.Script.Cameras;
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    public CameraControl.ECameraType cameraType;

    [Tooltip("Up correction is only useful for 3D camera")]
    public bool isUpCorrection;

    Vector3 startUp = Vector3.zero;

	// Use this for initialization
	void Start ()
	{
	    // Records the object's world up once; the up correction later rolls the object back toward
	    // this direction.
	    startUp = new Vector3(transform.up.x,transform.up.y,transform.up.z);

	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (cameraType == CameraControl.ECameraType.UICamera)
	    {
	        if (CameraControl.Instance != null && Assets.Script.Cameras.CameraControl.Instance.uiCamera != null)
	        {
	            transform.forward = Assets.Script.Cameras.CameraControl.Instance.uiCamera.transform.forward * -1;
	        } 
	    }
        else if(cameraType == CameraControl.ECameraType.EarthUICamera)
	    {
	        if (CameraControl.Instance != null && Assets.Script.Cameras.CameraControl.Instance.earthUICamera != null)
	        {
	            transform.forward = Assets.Script.Cameras.CameraControl.Instance.earthUICamera.transform.forward * -1;
	        }
	    }
        else
        {
            if (CameraControl.Instance != null && Assets.Script.Cameras.CameraControl.Instance.targetCamera != null)
            {
                Vector3 targetForward = Assets.Script.Cameras.CameraControl.Instance.targetCamera.transform.forward;
                transform.forward = targetForward * -1;

                if (isUpCorrection)
                {
                    // Projects startUp onto the plane of the current right and up axes, dropping
                    // its part along forward; u2 is that projection.
                    Vector3 u0 = Vector3.Dot(startUp, transform.right) * transform.right;
                    Vector3 u1 = Vector3.Dot(startUp, transform.up) * transform.up;
                    Vector3 u2 = u0 + u1;
                    // If startUp lies along forward, the projection is zero and there is no angle
                    // to measure, so the roll is skipped.
                    if (u2.Equals(Vector3.zero))
                        return;
                    Vector3 u3 = u2;
                    Vector3 u4 = transform.up;
                    if (u3.Equals(u4))
                        return;
                    // Cosine of the angle between the current up and the projection, clamped
                    // because rounding can push it slightly outside [-1, 1], where Mathf.Acos
                    // returns NaN.
                    float cos = Vector3.Dot(u4, u3) / (u3.magnitude * u4.magnitude);
                    if (cos < -1.0f)
                    {
                        cos = -1.0f;
                    }else if( cos > 1.0f)
                    {
                        cos = 1.0f;
                    }
                    float acos = Mathf.Acos(cos) * Mathf.Rad2Deg;
                    // Rolls about local forward by the unsigned angle in degrees, from 0 to 180.
                    transform.Rotate(Vector3.forward,acos,Space.Self);
                }
            }
        }
	}
}
