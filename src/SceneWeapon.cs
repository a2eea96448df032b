/*
 * Scene copy of a weapon. Awake finds its effect children and an AudioSource, and the class then
 * plays muzzle and shell effects and a shot sound.
 */
using UnityEngine;

public class SceneWeapon : SceneItem
{
    public MuzzleEffect _muzzleEffect { get; private set; }

    public ShellEjector _shellEjector { get; private set; }

    public AudioClip _shotSound;
    public AudioSource _audioSource;

    protected override void Awake()
    {
        base.Awake();

        // Searched from the parent down, so a sibling's source can be found; the object needs a
        // parent.
        _audioSource = transform.parent.GetComponentInChildren<AudioSource>();

        _shellEjector = GetComponentInChildren<ShellEjector>();
        _muzzleEffect = GetComponentInChildren<MuzzleEffect>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void Fire()
    {
        if (_muzzleEffect)
        {
            _muzzleEffect.PlayEffect();
        }

        if (_shellEjector)
        {
            _shellEjector.Eject();
        }
    }

    public void PlayShotSound()
    {
        if (_audioSource)
        {
            _audioSource.clip = _shotSound;
            _audioSource.Play();
        }
    }
}
