/*
 * Turns this object's parent toward a camera, taken once in Awake from the current GameCamera or
 * else the main camera. Update runs only while the renderer is visible and a camera was found. It
 * aims the parent at a point one unit from it along the camera's view axis, using the chosen axis,
 * rotated by the camera, as up.
 */
using UnityEngine;
using DesignPatterns.Observer;

[AddComponentMenu("Tools/CameraFacing")]
public class CameraFacing : MonoBehaviour
{
	
	Camera referenceCamera;
	public bool reverseFace = false;
	
	public Axis axis = Axis.up;
	
	Transform cachedTransform;
	Transform cachedCamTransform;
	
	public enum Axis { up, down, left, right, forward, back };
	public Vector3 GetAxis(Axis refAxis)
	{
		switch (refAxis)
		{
		case Axis.down:
			return Vector3.down;
		case Axis.forward:
			return Vector3.forward;
		case Axis.back:
			return Vector3.back;
		case Axis.left:
			return Vector3.left;
		case Axis.right:
			return Vector3.right ;
		}
		
		// default is Vector3.up
		return Vector3.up;
	}
	
	void Awake()
	{
		// Starts off so Update waits for OnBecameVisible.
		enabled = false;
		cachedTransform = transform.parent;
		
		if (GameCamera.Current != null)
			referenceCamera = GameCamera.Current.AttachedCamera;
		else
			referenceCamera = Camera.main;
		
		
		if (referenceCamera == null)
		{
			enabled = false;
			return;
		}
		
		cachedCamTransform = referenceCamera.transform;
	}
	
	void OnBecameVisible()
	{
		// Stays off when Awake found no camera to face.
		enabled = cachedCamTransform != null;
	}
	
	void OnBecameInvisible()
	{
		enabled = false;
	}
	
	void Update()
	{
		// Camera rotation times back is the direction toward the camera, so by default the
		// parent's forward points at the viewer.
		Vector3 targetPos = cachedTransform.position + (cachedCamTransform.rotation
                        * (reverseFace ? Vector3.forward : Vector3.back));
		Vector3 targetOrientation = cachedCamTransform.rotation 
			* (GetAxis(axis));
		
		cachedTransform.LookAt(targetPos, targetOrientation);
	}
}
