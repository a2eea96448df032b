using UnityEngine;

/// <summary>
/// Pairs one clip with the shared pooled prefab; each play takes an instance from that pool.
/// </summary>
public class SoundObjectPool
{
    public AudioClip clip;
    public string name;
    public float volume;

    public SoundObjectPool(AudioClip aClip, string aName, float aVolume, GameObject soundObjPrefab)
    {
        this.soundObjPrefab = soundObjPrefab;
        clip = aClip;
        name = aName;
        volume = aVolume;
    }

    public GameObject soundObjPrefab;

    public void PlaySound(Vector3 atPosition)
    {
        //Retrieve an instance from the pool.
        //The Recycle() method will be called automatically on it after the clip is finished playing.

        GameObject newObject = soundObjPrefab.Spawn(atPosition);
        var sound = newObject.GetComponent<SoundObject>();
        // SoundObject recycles the instance itself once the clip has had time to finish.
        sound.PlaySound(clip);
        sound.audiosource.volume = volume;
    }
}
