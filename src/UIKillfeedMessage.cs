/*
 * One kill-feed line that starts fading once more than _fadDelay seconds have passed since Start.
 * After that, each frame moves the alpha a _fadeSpeed*deltaTime fraction toward zero; at speed 2
 * and 60 fps it keeps about 97 percent per frame, so it approaches zero without reaching it
 * exactly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Each kill feed message fades out after a certain delay.
/// </summary>
public class UIKillfeedMessage : MonoBehaviour {
    public Text killer;
    public Text whatHappend;
    public Text killed;
	CanvasGroup _canvasGroup;	
	Job _fadeJob;
    float elapsedTime;
    public float _fadeSpeed = 2f;
    public float _fadDelay = 3f;
    /// <summary>
    /// Remembers the faded alpha so OnEnable restores it after the object is reactivated instead of
    /// showing full opacity.
    /// </summary>
    float currentAlpha = 1;

	void Awake(){
		_canvasGroup = this.GetComponent<CanvasGroup>();
	}

    void Start(){
        elapsedTime = 0;
        currentAlpha = 1;
    }

    void OnEnable(){
        _canvasGroup.alpha = currentAlpha;
    }

    void OnDisable(){
        
    }
	
	void Update(){
        if(elapsedTime > _fadDelay){
            _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha,0,_fadeSpeed * Time.deltaTime);
            currentAlpha = _canvasGroup.alpha;
        }
        elapsedTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Sets the message.
	/// </summary>
	/// <param name="killer">Killer.</param>
	/// <param name="whatHappend">What happend.</param>
	/// <param name="killed">Killed.</param>
	public void SetMessage(string killer,string whatHappend, string killed){
        this.killer.text = killer;
        this.whatHappend.text = whatHappend;
		this.killed.text =  killed;
	}

	/// <summary>
	/// Same as the three-text overload, but also colours the killer and victim names; the middle
	/// text keeps its colour.
	/// </summary>
	public void SetMessage(string killer,string whatHappend, string killed, Color killerCol, Color killedCol){
        this.killer.text = killer;
        this.killer.color = killerCol;
		this.whatHappend.text = whatHappend;
		this.killed.text =  killed;
        this.killed.color = killedCol;
	}
	
	IEnumerator StartFading(float delay, Text killed, Text killer, Text whatHappend){
		yield return new WaitForSeconds(delay);
        killed.CrossFadeAlpha(0.0f,5.0f,true);
        killer.CrossFadeAlpha(0.0f,5.0f,true);
        whatHappend.CrossFadeAlpha(0.0f,5.0f,true);
	}
}
