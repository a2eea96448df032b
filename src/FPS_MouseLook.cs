/*
 * Turns mouse movement into camera or body rotation, in Update or in LateUpdate depending on
 * useLateUpdate. Target angles take the mouse delta, a small randomly redirected aim swing and
 * one-frame recoil, and the applied angles SmoothDamp toward those targets. While mousAimSwing is
 * on, a coroutine picks a new swing target every 0.6 to 0.9 seconds. Recoil and sensitivity
 * factors come in through public methods, and the settings event reloads sensitivity from
 * PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using System;
using Events.General;

[AddComponentMenu("Camera-Control/FPS_Mouse Look")]
public class FPS_MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	
	public RotationAxes axes = RotationAxes.MouseXAndY;
	
    public float currentRotationY {get; private set;}
    public float currentRotationX {get; private set;}

    public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	
	public float minimumX = -360f;
	public float maximumX = 360f;
	
	public float minimumY = -60f;
    public float maximumY = 60f;

    /// <summary>
    /// Radius of each random swing offset. Start saves it so that SetDefaultMousAimSwingStrengh and
    /// SetMouseSwingStrenghtRel scale from that first value.
    /// </summary>
    public float mousAimSwingStrengh = .01f ;
    	

	Vector2 weaponSwing = Vector2.zero;
	Vector2 lastDirection = Vector2.zero;

	Transform tr;
	
	public bool useLateUpdate = false;

	private float defSensitivityX;
	private float defSensitivityY;

	public float smoothTime = 0.1f;

	private float rotationY;
	private float rotationX;
	private float recoilX;

	public bool mousAimSwing = false;
	/// <summary>
	/// Keeps a single swing coroutine alive at a time.
	/// </summary>
	private bool crRunning = false;

	private float initMousAimSwingStrengh;
	private float velocity;
	private float velocityY;
	
	void Awake()
	{
		tr = transform;
		currentRotationY = 0;
		currentRotationX = 0;
		defSensitivityX = sensitivityX;
		defSensitivityY = sensitivityY;
	}
	void Update () 
	{
		if(!useLateUpdate)
		{
			HandleMouse();
		}
	}
	void LateUpdate () 
	{
		if(useLateUpdate)
		{
			HandleMouse();
		}
	}
	void OnEnable()
	{
		// GameMaster.inst must already exist when this component is enabled.
		GameMaster.inst.eventManager.AddListener<SettingsChangedEvent>(OnSettingsChanged);
	}
	void OnDisable()
	{
		GameMaster.inst.eventManager.RemoveListener<SettingsChangedEvent>(OnSettingsChanged);
		// A swing coroutine stopped here would leave the flag set and no new one would start.
		crRunning = false;
	}
	void HandleMouse()
	{
		//apply mouse aim swing
		if(mousAimSwing)
		{
			if(!crRunning)
			{
				StartCoroutine(SwitchMouseAimSwing());
			}
			float smoothing = UnityEngine.Random.Range(1f,1.6f);
			swingX = Mathf.SmoothDamp(swingX, weaponSwing.x, ref swingVelocityX, smoothing * Time.smoothDeltaTime);
			swingY = Mathf.SmoothDamp(swingY, weaponSwing.y, ref swingVelocityY, smoothing * Time.smoothDeltaTime);
			waeponAimSwingSmoothed = new Vector2(swingX, swingY);
		}
		else
		{
			waeponAimSwingSmoothed = Vector2.zero;
			weaponSwing = Vector2.zero;
			
		}
		if(axes == RotationAxes.MouseXAndY)
		{
			// Yaw is rebuilt from the transform's angle each frame. Pitch accumulates in rotationY
			// and is clamped, for example to ±60 degrees.
			rotationX = tr.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX * Time.smoothDeltaTime + waeponAimSwingSmoothed.x + recoilX;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY * Time.smoothDeltaTime + waeponAimSwingSmoothed.y;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			currentRotationX = Mathf.SmoothDamp(currentRotationX, rotationX, ref velocity, smoothTime * Time.smoothDeltaTime);
			currentRotationY = Mathf.SmoothDamp(currentRotationY, rotationY, ref velocityY, smoothTime * Time.smoothDeltaTime);
			//apply final values
			tr.localEulerAngles = new Vector3(-currentRotationY, currentRotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
			rotationX = Input.GetAxis("Mouse X") * sensitivityX * Time.smoothDeltaTime + waeponAimSwingSmoothed.x + recoilX;
			currentRotationX = Mathf.SmoothDamp(currentRotationX, rotationX, ref velocity, smoothTime * Time.smoothDeltaTime);
			// In this mode rotationX is a per-frame delta, applied incrementally.
			tr.Rotate(0, currentRotationX, 0);
		}
		else
		{
			rotationY -= Input.GetAxis("Mouse Y") * sensitivityY * Time.smoothDeltaTime + waeponAimSwingSmoothed.y;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			currentRotationY = Mathf.SmoothDamp(currentRotationY, rotationY, ref velocity, smoothTime * Time.smoothDeltaTime);
			tr.localEulerAngles = new Vector3(currentRotationY, tr.localEulerAngles.y, 0);
		}
		// Recoil yaw is cleared so that each ApplyRecoilEffect call turns the view once.
		recoilX = 0;
	}
    void Start () 
    {
	    // Make the rigid body not change rotation
    	if (GetComponent<Rigidbody>())
    		GetComponent<Rigidbody>().freezeRotation = true;
		initMousAimSwingStrengh = mousAimSwingStrengh;
	}

//MOUSE Aim swing
	public void MousAimSwing()
	{
		// The new target adds the reverse of the previous offset, so each swing first undoes the
		// last one: last x 0.006 and new x -0.002 give -0.008. A previous component of exactly
		// zero leaves that target unchanged.
		Vector2 direction = UnityEngine.Random.insideUnitCircle * mousAimSwingStrengh;
		if(lastDirection.x < 0)
		{
			weaponSwing.x = Mathf.Abs(lastDirection.x) + direction.x;
		}
		else if (lastDirection.x > 0)
		{
			weaponSwing.x = -1 * lastDirection.x + direction.x;
		}
		
		if(lastDirection.y < 0)
		{
			weaponSwing.y = Mathf.Abs(lastDirection.y) + direction.y;
		}
		else if (lastDirection.y > 0)
		{
			weaponSwing.y = -1 * lastDirection.y + direction.y;
		}
	
		
		lastDirection = direction;
	}
	public void SetDefaultMousAimSwingStrengh()
	{
		mousAimSwingStrengh = initMousAimSwingStrengh;
	}
	private IEnumerator SwitchMouseAimSwing()
	{
		crRunning = true;
		MousAimSwing();
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.6f,0.9f));
		crRunning = false;
	}
	public void ApplyRecoilEffect(float effectValue)
	{
		// The pitch target drops by 10 to 30% of the value, so 10 gives 1 to 3 degrees. Up to ±6%
		// of the value goes into one-frame yaw.
		rotationY -= effectValue * UnityEngine.Random.Range(0.1f,0.3f);
		recoilX += effectValue * UnityEngine.Random.Range(-0.06f,0.06f);
	}
	public void SetSensitivityFactor(float factor)
	{
		// Scales from the saved defaults so that factors don't compound: 15 × 0.5 = 7.5.
		sensitivityX = defSensitivityX * factor;
		sensitivityY = defSensitivityY * factor;
	}
	public float RotationY
	{
		get
		{
			return rotationY;
		}
	}
	public float RotationX
	{
		get
		{
			return rotationX;
		}
	}
	static float ClampAngle ( float angle ,float min,float max) 
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
	public void SetMouseSwingStrenghtRel (float factor1, float factor2)
	{
		mousAimSwingStrengh = initMousAimSwingStrengh * factor1 * factor2;
	}

	void OnSettingsChanged(SettingsChangedEvent e)
	{
		
		// A stored 0.1 gives 15. The defaults are updated too, so SetSensitivityFactor scales the
		// new value.
		sensitivityX = PlayerPrefs.GetFloat("MouseSensivty") *150f;
		sensitivityY =  PlayerPrefs.GetFloat("MouseSensivty") *150f;
		defSensitivityX = sensitivityX;
		defSensitivityY = sensitivityY;
		
	}

	float swingX;
	float swingY;
	float swingVelocityX;
	float swingVelocityY;
	private Vector2 waeponAimSwingSmoothed;
}
