/*
 * A single feed message with three coloured texts that fades itself out. On Start, if fading is
 * enabled, it hands a coroutine to Job.make that waits _waitTime seconds and then eases the canvas
 * group's alpha toward zero. UIPersonalInfo reads the canvas group and rect transform set in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;


public class UIPersonalInfoMsg : MonoBehaviour {

	[SerializeField]
	FadeSettings _fadeSettings = new FadeSettings();
	
	public Text _txtComp0;
	public Text _txtComp1;
	public Text _txtComp2;

	public CanvasGroup _canvasGroup {get;set;}
	public RectTransform _rectTr {get;set;}

	[System.Serializable]
    public class FadeSettings
    {
        public bool _fadeOut = true;
        public float _fadeSpeed = 2f;
        public float _waitTime = 2f;
    }

	void Awake()
	{
		_canvasGroup = GetComponent<CanvasGroup>();
		_rectTr = GetComponent<RectTransform>();
	}

	 void Start()
    {
        if(_fadeSettings._fadeOut) {
            Job.make(startFading(gameObject));
        }
    }

	public void SetMsg(string txt0, string txt1,string txt2, Color col0, Color col1, Color col2)
	{
		_txtComp0.text = txt0;
		_txtComp1.text = txt1;
		_txtComp2.text = txt2;

		_txtComp0.color = col0;
		_txtComp1.color = col1;
		_txtComp2.color = col2;
	}

    IEnumerator startFading(GameObject myGo) {
        float alpha = 1;

        yield return new WaitForSeconds(_fadeSettings._waitTime);
        while (alpha >= 0.02f)
        {
            if(_canvasGroup) {
                 // Each frame moves alpha the fraction fadeSpeed times deltaTime toward zero: with
                 // speed 2 at 60 frames per second that is about 3.3% per frame, so alpha drops
                 // below 0.02 after roughly two seconds.
                 _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, 0, _fadeSettings._fadeSpeed * Time.deltaTime);
                 alpha = _canvasGroup.alpha;
            }
            else {
                yield break;
            }
         
            yield return null;
        }
        // Snaps to zero, below the 0.01 that UIPersonalInfo treats as faded out.
        _canvasGroup.alpha = 0;
        
        
        
    }
}
