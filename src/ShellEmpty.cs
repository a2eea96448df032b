/*
 * Spent shell that returns itself to the pool ten seconds after each activation, and is reset to
 * rest whenever it is disabled.
 */
using UnityEngine;
using System.Collections;
using ObjectPooling;

[RequireComponent (typeof(Rigidbody))]
public class ShellEmpty : MonoBehaviour {

	Rigidbody ridgidBody;
	
	void Awake()
	{
		ridgidBody = GetComponent<Rigidbody>();
	}

	void OnEnable()
	{
		// Each activation from the pool starts a fresh ten-second timer.
		StartCoroutine(RecycleTimer());
	}

	void OnDisable()
	{
		// Zeroing motion and sleeping the body means a reused shell starts at rest.
		ridgidBody.velocity = Vector3.zero;
		ridgidBody.angularVelocity = Vector3.zero;
		ridgidBody.Sleep();
		// Stops a pending timer so it cannot recycle the shell during a later use.
		StopAllCoroutines();
	}

	void Start () {
	
	}
	
	IEnumerator RecycleTimer()
	{
		yield return new WaitForSeconds(10);
		gameObject.Recycle();
	}
}
