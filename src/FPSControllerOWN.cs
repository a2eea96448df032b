/*
 * Moves a first-person character each physics step. It reads axis input, bends the direction along
 * the ground normal found by a downward sphere cast, applies a stick-to-ground push, the jump
 * speed or gravity, and calls CharacterController.Move. Update only latches the jump button and
 * detects landing and walking off edges, and FixedUpdate consumes that latch. Speed and capsule
 * shape come from character-state events on the root PlayerController's event manager, which also
 * swap head-bob ranges while aiming. A step-cycle counter grown from velocity times the footstep
 * sounds.
 */
using System;
using UnityEngine;
using Player;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;
using Random = UnityEngine.Random;
using Events.Char;
using static Character;
using Events.Char.Player;

[RequireComponent(typeof (CharacterController))]
[RequireComponent(typeof (AudioSource))]
public class FPSControllerOWN : MonoBehaviour
{
	[Serializable] public class MovementOptions
	{
		public float _walkNormalSpeed = 3f;
		public float _walkSlowSPeed = 1.5f;
		public float _runSpeed = 6f;
		public float _crouchSpeed = 1.5f;
		public float _laySpeed = 1f;
	}
	/// <summary>
	/// Crouch and lay shapes come from the inspector, while the standing shape is captured from the
	/// live controller by Init. Init must run before ChangeCollGeometry so that CharController is
	/// set.
	/// </summary>
	[Serializable] public class CharContrlColliderSettings
	{
		[Serializable] public class CharControllGeometry
		{
			public Vector3 _center;
			public float _radius;
			public float _height;
		}
		public enum CharCollSettings
		{
			Default, Crouch, Lay
		}
		[SerializeField] private CharControllGeometry _laySettings = new CharControllGeometry();
		[SerializeField] private CharControllGeometry _crouchSettings = new CharControllGeometry();
		private CharControllGeometry _defSettings = new CharControllGeometry();
		public CharacterController CharController {get; private set;}
		public void Init(GameObject myGo)
		{
			CharController = myGo.GetComponent<CharacterController>();
			_defSettings._center = CharController.center;
			_defSettings._height = CharController.height;
			_defSettings._radius = CharController.radius;
		}
		public void ChangeCollGeometry(CharCollSettings newSettings)
		{
			if(newSettings == CharCollSettings.Crouch)
			{
				SetCollGeometry(_crouchSettings);
			}
			else if (newSettings == CharCollSettings.Lay)
			{
				SetCollGeometry(_laySettings);
			}
			else if (newSettings == CharCollSettings.Default)
			{
				SetCollGeometry(_defSettings);
			}
		}
		private void SetCollGeometry(CharControllGeometry geometry)
		{
			CharController.radius = geometry._radius;
			CharController.height = geometry._height;
			CharController.center = geometry._center;
		}
	}
	[SerializeField] private CharContrlColliderSettings _charControllGeometrySettings = new CharContrlColliderSettings();
	/// <summary>
	/// Overwritten every physics step from the left Shift key in GetInput. It scales the step cycle
	/// and head bob and triggers the FOV kick, but never changes _actSpeed.
	/// </summary>
	[SerializeField] private bool m_IsWalking;
	[SerializeField] private bool m_IsCrouching;
	/// <summary>
	/// Ground speed used by FixedUpdate. Start sets it to the normal walk speed, and after that
	/// only OnCharStateChanged changes it.
	/// </summary>
	[SerializeField] private float _actSpeed;
	[SerializeField] private MovementOptions _movementOptions = new MovementOptions();
	/// <summary>
	/// Share of speed added to the step cycle while running, against the full speed when walking:
	/// speed 6 with 0.7 adds 4.2 instead of 6.
	/// </summary>
	[SerializeField] [Range(0f, 1f)] private float m_RunstepLenghten;
	[SerializeField] private float m_JumpSpeed;
	[SerializeField] private float m_StickToGroundForce;
	[SerializeField] private float m_GravityMultiplier;
	[SerializeField] private bool m_UseFovKick;
	[SerializeField] private FOVKick m_FovKick = new FOVKick();
	[SerializeField] private bool m_UseHeadBob;
    [SerializeField] private CurveControlledBob m_HeadBob = new CurveControlledBob();
    [SerializeField] private LerpControlledBob m_JumpBob = new LerpControlledBob();
    [SerializeField] private float m_StepInterval;
    [SerializeField] private AudioClip[] m_FootstepSounds;    // an array of footstep sounds that will be randomly selected from.
    [SerializeField] private AudioClip m_JumpSound;           // the sound played when character leaves the ground.
    [SerializeField] private AudioClip m_LandSound;           // the sound played when character touches back on ground.
    [SerializeField] private Camera m_Camera;
    private Player.PlayerController player;
    /// <summary>
    /// Set on the jump impulse and cleared on landing, which lets Update tell a jump apart from
    /// walking off a ledge.
    /// </summary>
    public bool IsJumping {get; private set;}
    /// <summary>
    /// Jump press latched in Update and consumed in FixedUpdate, because GetButtonDown is true for
    /// a single frame and that frame may run no physics step.
    /// </summary>
    private bool m_Jump;
    private float m_YRotation;
    private Vector2 m_Input;
    private Vector3 m_MoveDir = Vector3.zero;
    private CharacterController m_CharacterController;
    private CollisionFlags m_CollisionFlags;
    private bool m_PreviouslyGrounded;
    private Vector3 m_OriginalCameraPosition;
    private float m_StepCycle;
    private float m_NextStep;
    private AudioSource m_AudioSource;
	private float _defHeadbobHorizontal;
	private float _defHeadbobVertical;
	private UserInput _userInput;
	
	[Serializable] public class OnAimingSettings
	{
		public float headBobVer = 0.01f;
		public float headBobHor = 0.1f;
	}
	[SerializeField] OnAimingSettings aimingSettings = new OnAimingSettings();

	void Start()
	{
		player = 	GetComponent<PlayerController>();
		_userInput =GetComponentInChildren<UserInput>();
		_charControllGeometrySettings.Init(gameObject);
		m_CharacterController = GetComponent<CharacterController>();
		m_OriginalCameraPosition = m_Camera.transform.localPosition;
		m_FovKick.Setup(m_Camera);
		m_HeadBob.Setup(m_Camera, m_StepInterval);
		_defHeadbobHorizontal = m_HeadBob.HorizontalBobRange;
		_defHeadbobVertical = m_HeadBob.VerticalBobRange;
		m_StepCycle = 0f;
		// The cycle starts at 0, so m_NextStep is 0 and the first physics step that moves the
		// character plays a footstep at once.
		m_NextStep = m_StepCycle/2f;
		IsJumping = false;
		m_AudioSource = GetComponent<AudioSource>();
		_actSpeed = _movementOptions._walkNormalSpeed;
	}
	/// <summary>
	/// Handlers go on the root PlayerController's event manager and are removed in OnDisable, so a
	/// disabled controller gets no speed, stance or aiming changes.
	/// </summary>
	void OnEnable()
	{
		PlayerController rootPlayer = transform.root.GetComponent<PlayerController>();
		if(rootPlayer)
		{
			rootPlayer._eventMgr.AddListener<AimingChangedEvent>(OnAimingChanged);
			rootPlayer._eventMgr.AddListener<CharStateChangedEvent>(OnCharStateChanged);
			
		}
	}
	void OnDisable()
	{
		PlayerController rootPlayer = transform.root.GetComponent<PlayerController>();
		if(rootPlayer)
		{
			rootPlayer._eventMgr.RemoveListener<AimingChangedEvent>(OnAimingChanged);
			rootPlayer._eventMgr.RemoveListener<CharStateChangedEvent>(OnCharStateChanged);
			
		}
	}
    public void Update()
    {
        // Polls only while no jump is pending, so a latched press is kept until FixedUpdate uses
        // it. Polling also needs a standing stance and movement allowed by UserInput.
        if (!m_Jump & IsJumpAllowed())
        {
            m_Jump = CrossPlatformInputManager.GetButtonDown("Jump");
        }

        // Landing frame: vertical speed is cleared so the fall speed does not carry into the next
        // grounded move.
        if (!m_PreviouslyGrounded && m_CharacterController.isGrounded)
        {
            StartCoroutine(m_JumpBob.DoBobCycle());
            PlayLandingSound();
            m_MoveDir.y = 0f;
            IsJumping = false;
        }

        // Left the ground without jumping, such as walking off an edge: the stick-to-ground push
        // is cleared so the fall starts from zero vertical speed.
        if (!m_CharacterController.isGrounded && !IsJumping && m_PreviouslyGrounded)
        {
            m_MoveDir.y = 0f;
        }
        m_PreviouslyGrounded = m_CharacterController.isGrounded;
    }
    public void FixedUpdate()
    {
        float speed;
        GetInput(out speed);
        UpdateAnimation(speed);
        // always move along the camera forward as it is the direction that it being aimed at
        Vector3 desiredMove = transform.forward*m_Input.y + transform.right*m_Input.x;

        // get a normal for the surface that is being touched to move along it
        RaycastHit hitInfo;
        // The cast runs down from the pivot for half the capsule height to find the ground normal
        // used below.
        Physics.SphereCast(transform.position, m_CharacterController.radius, Vector3.down, out hitInfo,
                           m_CharacterController.height/2f);
        // Projecting onto the ground plane and renormalizing keeps the direction along a slope.
        // Only x and z are kept, so on a 30 degree slope a speed of 6 moves about 5.2 units per
        // second horizontally.
        desiredMove = Vector3.ProjectOnPlane(desiredMove, hitInfo.normal).normalized;

        m_MoveDir.x = desiredMove.x*speed;
        m_MoveDir.z = desiredMove.z*speed;
        
        if (m_CharacterController.isGrounded)
        {
            m_MoveDir.y = -m_StickToGroundForce;
            if (m_Jump)
            {
                m_MoveDir.y = m_JumpSpeed;
                PlayJumpSound();
                m_Jump = false;
                IsJumping = true;
            }
        }
        else
        {
            // Airborne: gravity builds up in the vertical speed. With gravity -9.81, multiplier 2
            // and a 0.02 s step, about 0.39 is subtracted per step.
            m_MoveDir += Physics.gravity*m_GravityMultiplier*Time.fixedDeltaTime;
        }
        m_CollisionFlags = m_CharacterController.Move(m_MoveDir*Time.fixedDeltaTime);

        ProgressStepCycle(speed);
        UpdateCameraPosition(speed);
    }
    private void PlayLandingSound()
    {
        m_AudioSource.clip = m_LandSound;
        m_AudioSource.PlayOneShot(m_AudioSource.clip, 0.5f);
        // Pushes the next footstep half a unit of cycle ahead so a footstep does not sound right
        // on top of the landing.
        m_NextStep = m_StepCycle + .5f;
    }
    private void PlayJumpSound()
    {
        m_AudioSource.clip = m_JumpSound;
        m_AudioSource.Play();
    }
    private void ProgressStepCycle(float speed)
    {
        if (m_CharacterController.velocity.sqrMagnitude > 0 && (m_Input.x != 0 || m_Input.y != 0))
        {
            // The cycle grows by velocity plus scaled speed per second: velocity 3 and walking
            // speed 3 add 6 × 0.02 = 0.12 per step.
            m_StepCycle += (m_CharacterController.velocity.magnitude  + speed * (m_IsWalking ? 1f : m_RunstepLenghten))*
                         Time.fixedDeltaTime;
        }
        if (!(m_StepCycle > m_NextStep))
        {
            return;
        }
        m_NextStep = m_StepCycle + m_StepInterval;
        PlayFootStepAudio();
    }
    private void PlayFootStepAudio()
    {
        if (!m_CharacterController.isGrounded)
        {
            return;
        }
        // pick & play a random footstep sound from the array,
        // excluding sound at index 0
        int n = UnityEngine.Random.Range(1, m_FootstepSounds.Length);
        m_AudioSource.clip = m_FootstepSounds[n];
        m_AudioSource.PlayOneShot(m_AudioSource.clip, 0.1f);
        // move picked sound to index 0 so it's not picked next time
        m_FootstepSounds[n] = m_FootstepSounds[0];
        m_FootstepSounds[0] = m_AudioSource.clip;
    }
    private void UpdateCameraPosition(float speed)
    {
		if(!m_UseHeadBob)
			return;
        
        Vector3 newCameraPosition;
        if (m_CharacterController.velocity.magnitude > 0 && m_CharacterController.isGrounded)
        {
            m_Camera.transform.localPosition = m_HeadBob.DoHeadBob(m_CharacterController.velocity.magnitude + speed * (m_IsWalking ? 1f : m_RunstepLenghten));
            newCameraPosition = m_Camera.transform.localPosition;
            newCameraPosition.y = m_Camera.transform.localPosition.y - m_JumpBob.Offset();
        }
        else
        {
            // Time.deltaTime equals the fixed step here because this runs from FixedUpdate. With
            // 0.02 s the camera closes 10% of the gap to its start position each step.
            newCameraPosition = Vector3.Lerp(m_Camera.transform.localPosition, m_OriginalCameraPosition, Time.deltaTime*5);
            if (newCameraPosition.x < 0.0001 && newCameraPosition.x > -0.0001)
            {
                newCameraPosition.x = 0;
            }
            if (newCameraPosition.y < 0.0001 && newCameraPosition.y > -0.0001)
            {
                newCameraPosition.y = 0;
            }
            if (newCameraPosition.z < 0.0001 && newCameraPosition.z > -0.0001)
            {
                newCameraPosition.z = 0;
            }
        }
        m_Camera.transform.localPosition = newCameraPosition;
    }
    private void GetInput(out float speed)
    {
    	if(_userInput.CharacterMovementALlowed())
    	{
    		// Read input
	        float horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
	        float vertical = CrossPlatformInputManager.GetAxis("Vertical");
	        m_Input = new Vector2(horizontal, vertical);
    	}
    	else
    	{
    		m_Input = Vector2.zero;
    	}
        // On standalone builds, walk/run speed is modified by a key press.
        // keep track of whether or not the character is walking or running
        var wasWalking = m_IsWalking;
        // Shift only sets the walking flag; the actual speed is _actSpeed, set by state events.
        m_IsWalking = !Input.GetKey(KeyCode.LeftShift);
        speed = _actSpeed;
        // normalize input if it exceeds 1 in combined length:
        if (m_Input.sqrMagnitude > 1)
        {
            // For example, (1,1) has length about 1.41 and becomes about (0.71,0.71), so diagonal
            // movement is not faster.
            m_Input.Normalize();
        }
        // handle speed change to give an fov kick
        // only if the player is going to a run, is running and the fovkick is to be used
        if (m_IsWalking != wasWalking && m_UseFovKick)
        {
            Vector3 velo = m_CharacterController.velocity;
            if(velo.sqrMagnitude > 0)
            {
                // Stops a kick still running before starting the opposite one. This also stops
                // every other coroutine on this component, including a landing bob started in
                // Update.
                StopAllCoroutines();
                StartCoroutine(m_IsWalking ? m_FovKick.FOVKickDown() : m_FovKick.FOVKickUp());
            }
        }
    }
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }
    void UpdateAnimation(float speed)
    {
	    float forwardVell = m_CharacterController.velocity.magnitude;
	    // Forward is actual speed over run speed, so a speed of 6 gives 1 and 3 gives 0.5, damped
	    // over 0.1 s.
	    player.anim.SetFloat("Forward", forwardVell / _movementOptions._runSpeed, 0.1f,Time.fixedDeltaTime);
    }
    public void SetHeadBob(float vert, float hor)
    {
    	m_HeadBob.VerticalBobRange = vert;
    	m_HeadBob.HorizontalBobRange = hor;
    }
    bool IsJumpAllowed()
    {
    	if(player.CharState.actStance == Stance.Stand && _userInput.CharacterMovementALlowed())
    	{
    		return true;
    	}
    	return false;
    }
    void OnAimingChanged(AimingChangedEvent e)
    {
    	if(e.isAiming)
    	{
    		SetHeadBob(aimingSettings.headBobVer, aimingSettings.headBobHor);
    	}
    	else
    	{
    		SetHeadBob(_defHeadbobVertical, _defHeadbobHorizontal);
    	}
    }
    /// <summary>
    /// Movement state picks the speed first, then stance may override it. Crouch and lay set their
    /// own speed and collider. Standing restores the captured collider and sets walk speed unless
    /// running, so running while standing keeps the run speed.
    /// </summary>
    void OnCharStateChanged(CharStateChangedEvent e)
    {
    	switch (e.charState.actMovementState)
    	{
    		case MovementState.WalkNormal:
    			_actSpeed = _movementOptions._walkNormalSpeed;
    			break;
    		case MovementState.WalkSlow:
    			_actSpeed = _movementOptions._walkSlowSPeed;
    			break;
    		case MovementState.Runn:
    			_actSpeed = _movementOptions._runSpeed;
    			break;
    	}
    	switch (e.charState.actStance)
    	{
    		case Stance.Crouch:
    			_actSpeed = _movementOptions._crouchSpeed;
    			_charControllGeometrySettings.ChangeCollGeometry(CharContrlColliderSettings.CharCollSettings.Crouch);
    			break;
    		case Stance.Lay:
    			_actSpeed = _movementOptions._laySpeed;
    			_charControllGeometrySettings.ChangeCollGeometry(CharContrlColliderSettings.CharCollSettings.Lay);
    			break;
    		case Stance.Stand: //make default settings
    			_charControllGeometrySettings.ChangeCollGeometry(CharContrlColliderSettings.CharCollSettings.Default);
    			if(e.charState.actMovementState != MovementState.Runn)
    			{
    				_actSpeed = _movementOptions._walkNormalSpeed;
    			}
    			break;
    	}
    }
}
