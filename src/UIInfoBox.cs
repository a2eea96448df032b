/*
 * Shows a text box that fades in, stays for _waitTime seconds, fades out and then hides.
 * SpwanMessage sets the text, draws the box and stops any running fade, so a new message restarts
 * the whole sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIInfoBox : UISubManager {
	[SerializeField]
	Text txt;
	CanvasGroup canvasGroup;
    Job FadeJob;
	[SerializeField]
	float fadeInSpeed = 2.0f;
	[SerializeField]
	float fadeOutSpeed = 2.0f;
	[SerializeField]
	float _waitTime = 1.0f;

    protected override void Awake()
    {
        base.Awake();
        canvasGroup = this.GetComponent<CanvasGroup>();
    }

    protected override void Start()
    {
        base.Start();
    }
	void Update(){
	}

	void OnEnable(){
	}

	void OnDisable(){

	}

	public override void Draw(bool show)
	{
		base.Draw(show);
	}

	public void TESST () {
		SpwanMessage("BLAAAAAAA BALLLLLLL");
	}

	public void SpwanMessage(string message){
		txt.text = message;
		Draw(true);
		StopAllCoroutines();
		StartCoroutine(FadeRoutine(_waitTime));
	}

	IEnumerator FadeRoutine(float waitTime){
        yield return StartCoroutine(Fade(fadeInSpeed,1.0f));
		yield return new WaitForSeconds(waitTime);
        yield return StartCoroutine(Fade(fadeOutSpeed,0.0f));
		Draw(false);
	}

	/// <summary>
	/// Each frame moves alpha a fadeSpeed*deltaTime fraction of the remaining gap; with speed 2 at
	/// 60 fps that is about 3.3 percent per frame. Alpha approaches the target and stops once
	/// within 0.02, which is measured before the step.
	/// </summary>
	IEnumerator Fade(float fadeSpeed, float targetAlpha){
		if(targetAlpha > 1.0f){
			targetAlpha = 1.0f;
		}
		if(targetAlpha < 0){
			targetAlpha = 0;
		}
		
		// Starting far above 0.02 makes the loop run at least once.
		float dif = 100;
		while(dif > 0.02f){
			yield return  null;
			dif = Mathf.Abs(canvasGroup.alpha - targetAlpha);
			canvasGroup.alpha = Mathf.Lerp (canvasGroup.alpha,targetAlpha,fadeSpeed * Time.deltaTime);
		}
	}
}
