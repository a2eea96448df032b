/*
 * Moves an activated camera from a death position toward a point offset by (2, 12, 3), covering
 * smoothSpeed × deltaTime of the remaining distance each frame while facing the death position.
 */
using System.Collections;
using UnityEngine;

public class DeathCam : MonoBehaviour
{
	public float smoothSpeed = 5;

	public void StartOverWatch (Vector3 deathPos)
	{
		gameObject.SetActive(true);
		// Stopping first keeps an earlier move from running alongside the new one.
		StopAllCoroutines();
		StartCoroutine("MoveToOverWatch", deathPos);
	}

	private IEnumerator MoveToOverWatch (Vector3 deathPos)
	{
		Vector3 overwatchPos = deathPos + new Vector3(2, 12, 3);
		transform.position = deathPos;
		transform.LookAt(deathPos - new Vector3(0, -20, 0));

		while (Vector3.Distance(deathPos, overwatchPos) > 0.5) {
			transform.position = Vector3.Lerp (transform.position, overwatchPos, smoothSpeed * Time.deltaTime);
			transform.LookAt(deathPos);
			yield return null;
		}
	}
}
