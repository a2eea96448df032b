using System;
using UnityEngine;
using FPS;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps the user name across scene loads. The last instance to wake becomes inst.
/// </summary>
public class UserDataManger : MonoBehaviour {

    public static UserDataManger inst;

    public string userName;




    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        inst = this;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
