/*
 * Ejects spent shells from pooled prefabs with physics impulses. Each Eject starts a coroutine
 * that spawns a shell frozen at the ejector, waits one physics step, then releases it with the
 * ejector's own velocity plus a random push and spin in the ejector's local frame. The ejector's
 * velocity is derived from its position change, because the shell should inherit the gun's motion.
 */
using UnityEngine;
using System.Collections;
using ObjectPooling;

public class ShellEjector : MonoBehaviour {

	public GameObject _emptyshellPrefab;
	CharacterController _charController;

	public float force = 30.0f;
	public float torque = 12.0f;

	/// <summary>
	/// Each axis is drawn on its own from its min/max range, so the result is a box of directions,
	/// not a normalized vector.
	/// </summary>
	[System.Serializable]
	public class RandomDir
	{
		public float xMin;
		public float xMax;

		public float yMin;
		public float yMax;
		
		public float zMin;
		public float ZMax;

		
		public Vector3 GetRandomDir()
		{
			float x = Random.Range( xMin, xMax );
			float y = Random.Range( yMin, yMax );
			float z = Random.Range( zMin, ZMax );
			return new Vector3(x,y,z);
		}
	}
	[SerializeField]
	RandomDir _randomForceDir = new RandomDir();

	[SerializeField]
	RandomDir _randomTorqueDir = new RandomDir();
	
	private Vector3 forceDir = Vector3.zero;
	private Vector3 torqDir = Vector3.zero;
	
	/// <summary>
	/// Local point where the random push acts, 0.2 forward along z, so the push also makes the
	/// shell spin.
	/// </summary>
	public Vector3 LocForcePos = new Vector3(0,0,0.2f);


	void Start ()
	{
		// The pool must exist before the first Eject spawns from it.
		ObjectPoolExtensions.CreatePool(_emptyshellPrefab);
		_charController = transform.root.GetComponent<CharacterController>();
		_oldPos = transform.position;
		_myVelocity = Vector3.zero;
	}
	
	public void Eject()
	{
		StartCoroutine( EjectRoutine() );
	}

	void LateUpdate()
	{

	}
	
	void UpdatOwnVelocity()
	{
		Vector3 displacement = transform.position - _oldPos;
		// Example: moving 0.05 units over a 0.02-second step gives a speed of 2.5 units per
		// second.
		_myVelocity = displacement / Time.deltaTime;
		_oldPos = transform.position;
	}

	private Vector3 _oldPos;
	private Vector3 _myVelocity;

	IEnumerator EjectRoutine()
	{
		
		GameObject go = ObjectPoolExtensions.Spawn( _emptyshellPrefab, transform.position, Quaternion.identity );
		go.transform.rotation = transform.rotation;
		Rigidbody rb = go.GetComponent<Rigidbody>();
		// Kinematic with zeroed velocities so motion left from the shell's previous use cannot
		// carry into this spawn.
		rb.isKinematic = true;
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
		// This first call mainly moves _oldPos to the current position, so the call after the wait
		// measures only the motion during that physics step.
		UpdatOwnVelocity();

		yield return new WaitForFixedUpdate();
		UpdatOwnVelocity();
		rb.isKinematic = false;
		
		// The gun may have moved during the wait, so the shell is snapped back to the ejector's
		// current pose.
		go.transform.position = transform.position;
		go.transform.rotation = transform.rotation;
		
		forceDir = transform.TransformDirection(_randomForceDir.GetRandomDir());
		torqDir = transform.TransformDirection(_randomTorqueDir.GetRandomDir());
		Vector3 realtivForcePos = transform.TransformPoint(LocForcePos);
		
		// Impulse mode changes velocity by impulse divided by mass, so the shell gains exactly the
		// ejector's velocity only when its mass is 1.
		rb.AddForce( _myVelocity, ForceMode.Impulse );
		rb.AddForceAtPosition( forceDir * force, realtivForcePos, ForceMode.Impulse );
		rb.AddTorque( torqDir * torque, ForceMode.Impulse );
	}


}
