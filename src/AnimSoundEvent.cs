/*
 * Plays one of a serialized list of clips by index through the AudioSource on the root's child
 * named WeaponSoundSource, which Awake resolves once.
 */
using UnityEngine;

public class AnimSoundEvent : MonoBehaviour {

    private Character _char;
    private AudioSource _audioSource;
    [SerializeField] AudioClip[] _audios;
	
    void Awake()
    {
        _char = transform.root.GetComponent<Character>();
        _audioSource = Helper.GetChildGameObject(transform.root.gameObject, "WeaponSoundSource").GetComponent<AudioSource>();
    }

   public void PlayAudio(int index)
    {
        // An index at or past the clip count logs an error and plays nothing.
        if (index < _audios.Length)
        {
            _audioSource.PlayOneShot(_audios[index]);
        }
        else
        {
            Debug.LogError("INDEX NOT VAILD FOR ARRAY");
        }
    }
}
