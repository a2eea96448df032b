/*
 * Sways this transform's local position, and optionally its tilt, against mouse movement. Update
 * eases offsets toward the negated mouse axes, zeroing them when the FPS_MouseLook references
 * report their rotation at a limit, clamps them to maxMoveAmount around the start position, and
 * stores the blended pose in curPos and curRot; LateUpdate writes that pose. Start records the
 * tuning values so SetValues can change them and SetDefaultValues can restore them.
 */
using UnityEngine;



public class WDragRotation : MonoBehaviour {

	public float mouseSensitivity = 10.0f;
	public float maxMoveAmount = 0.5f;
    public float defaultMaxMoveAmount { get; set; }
	public bool isEnabled = true;
	public		float smoothSpeed = 3.0f;
    public float defaultSmoothSpeed { get; set; }

    private float defaulmouseSensitivity;
	private	Vector3 startPos;
	private	Vector3 targetPos;
	public 	float  rotateAmount = 45.0f;
	public	float  maxRotAmount = 10.0f;
	public	float smoothRotationSpeed = 2.0f;
    public bool instantOnTargetPos;
	private float factorX;
	private float factorY;
	public bool bRotate;
	private bool defaultBrotate;
	
	private float tiltAroundZ;
	private float tiltAroundX;
	public 	float minRotValue = 2.0f;
	
	private Vector3 curPos;
	private Quaternion curRot;

	public FPS_MouseLook mouslookX;
	public FPS_MouseLook mouslookY;

	


    private Transform tr;
    private Transform axisCorrection;


   
    void Awake()
    {
        factorX = 0;
        factorY = 0;
    }


    void Start()
    {
        tr = transform; 
		startPos = transform.localPosition;


        defaultSmoothSpeed = smoothSpeed;
        defaultMaxMoveAmount = maxMoveAmount;
        defaulmouseSensitivity = mouseSensitivity;
        defaultBrotate = bRotate;
    }

    void Update()
    {
        if (isEnabled == false)
        {
            // When disabled, the pose snaps to zero local position and rotation, not back to
            // startPos.
            tr.localPosition = new Vector3(0, 0, 0);
            tr.localEulerAngles = new Vector3(0, 0, 0);
            return;
        }

        // Strict comparisons: at exactly the minimum or maximum the offset drops to zero at once
        // instead of easing out.
        if (mouslookX.currentRotationX < mouslookX.maximumX && mouslookX.currentRotationX > mouslookX.minimumX)
            factorX = Mathf.Lerp(factorX, -Input.GetAxis("Mouse X") * mouseSensitivity, Time.deltaTime * 10);
        else
        {
            factorX = 0;
        }
        

        if (mouslookY.currentRotationY < mouslookY.maximumY && mouslookY.currentRotationY > mouslookY.minimumY)
        {
            // Eases toward the negated mouse delta times sensitivity at a rate of deltaTime times
            // 10; at 60 fps that closes about a sixth of the gap per frame.
            factorY = Mathf.Lerp(factorY, -Input.GetAxis("Mouse Y") * mouseSensitivity, Time.deltaTime * 10);
            if (bRotate)
            {
                // Tilt is not eased here: it comes straight from this frame's mouse delta, clamped
                // to plus or minus maxRotAmount, and magnitudes below minRotValue are zeroed. With
                // rotateAmount 45, a delta of 0.03 gives 1.35, under the default 2 and so 0; a
                // delta of 0.5 gives 22.5, clamped to 10.
                tiltAroundX = Mathf.Clamp(Input.GetAxis("Mouse Y") * rotateAmount, -maxRotAmount, maxRotAmount);
                if (Mathf.Abs(tiltAroundX) < minRotValue)
                {
                    tiltAroundX = 0;
                }

                tiltAroundZ = Mathf.Clamp(Input.GetAxis("Mouse X") * rotateAmount, -maxRotAmount, maxRotAmount);
                if (Mathf.Abs(tiltAroundZ) < minRotValue)
                {
                    tiltAroundZ = 0;
                }
            }
        }
        else
        {
            // Tilt is cleared only by this vertical check, so a horizontal limit alone leaves it
            // as computed.
            factorY = 0;
            tiltAroundX = 0;
            tiltAroundZ = 0;
        }

        // Clamping after easing keeps each offset within maxMoveAmount; with the default 0.5 and
        // sensitivity 10, a delta of 0.2 targets -2 but is held at -0.5.
        if (factorX > maxMoveAmount)
            factorX = maxMoveAmount;
        if (factorX < -maxMoveAmount)
            factorX = -maxMoveAmount;
        if (factorY > maxMoveAmount)
            factorY = maxMoveAmount;
        if (factorY < -maxMoveAmount)
            factorY = -maxMoveAmount;

        // z stays at its start value; only x and y sway.
        targetPos = new Vector3(startPos.x + factorX, startPos.y + factorY, startPos.z);


        if (bRotate)
        {
            Vector3 tilt = new Vector3(tiltAroundX, 0, tiltAroundZ);
            // Slerps from the current rotation toward the tilt by deltaTime times
            // smoothRotationSpeed; at 60 fps and speed 2 that is about 3% of the remaining angle
            // per frame.
            curRot = Quaternion.Slerp(tr.localRotation, Quaternion.Euler(tilt), Time.deltaTime * smoothRotationSpeed);

        }

        // With instantOnTargetPos set, the stored pose is zero position and rotation rather than
        // targetPos.
        if (instantOnTargetPos)
        {
            curPos = Vector3.zero;
            curRot = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            // Lerps from the current local position, so the ease compounds over frames;
            // smoothSpeed 3 at 60 fps moves 5% of the gap each frame.
            curPos = Vector3.Lerp(tr.localPosition, targetPos, smoothSpeed * Time.deltaTime);
        }
        
    }

    void LateUpdate()
    {
        // Update has already zeroed the pose when disabled, so nothing is written here.
        if (isEnabled == false)
            return;

        if (bRotate)
        {
            // Written only while bRotate is on, so turning it off leaves the last rotation in
            // place.
            transform.localRotation = curRot;
        }

        tr.localPosition = curPos;


        if (instantOnTargetPos)
        {
            tr.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

	/// <summary>
	/// bRotate defaults to false, so a call without it turns rotation off.
	/// </summary>
	public void SetValues(float maxMove, float smoothSpeed, float mouseSensitivy, bool bRotate = false)
	{
		this.maxMoveAmount			= maxMove;
		this.smoothSpeed			= smoothSpeed;
		this.mouseSensitivity		= mouseSensitivy;
		this.bRotate					= bRotate;
	}

    /// <summary>
    /// Restores the values captured in Start; called before Start, it sets them to zero or false.
    /// </summary>
    public void SetDefaultValues()
    {
        maxMoveAmount = defaultMaxMoveAmount;
        smoothSpeed = defaultSmoothSpeed;
        mouseSensitivity = defaulmouseSensitivity;
        bRotate = defaultBrotate;
    }

    public void InstantSetTargetPos()
    {
        // Jumps straight to the last computed target; the next Update eases onward from there.
        tr.localPosition = targetPos;
    }

    /// <summary>
    /// Drops the accumulated sway so easing restarts from no offset.
    /// </summary>
    public void ResetFactorXY()
    {
        factorX = 0;
        factorY = 0;
    }
}
