/*
 * Drives a player's camera effects from events on the player's event manager. It fades a
 * tilt-shift blur in while aiming and out when aiming stops, zooms the field of view while Left
 * Control is held during aiming, and shows a damage overlay with a random texture and sound that
 * fades out when health drops. Each effect runs as a Job; starting one direction kills or replaces
 * the opposite job, so each effect has one fade running. Awake must run before OnEnable so the
 * TiltShift and the default FOV are ready. Listeners are added in OnEnable and removed in
 * OnDisable, where jobs are killed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.ImageEffects;

namespace Player
{
    public class PlayerCameraEffects : PlayerComponent
    {
        [SerializeField]
        private Camera _mainCam;

        public ZoomEffect _zoomEffect = new ZoomEffect();
        public AimEffect aimEffect = new AimEffect();

        [SerializeField]
        private TookDamageEffect tookDmgEffect = new TookDamageEffect();

        private TiltShift tiltShift;

        protected override void Awake()
        {
            base.Awake();
            // The search covers the whole hierarchy under the root, not just this object.
            tiltShift = transform.root.GetComponentInChildren<TiltShift>();

            tookDmgEffect.imageComp.enabled = false;
            // The default FOV is recorded once, and all zoom targets are relative to it.
            _zoomEffect.defFOV = _mainCam.fieldOfView;
            _zoomEffect._isOn = false;
        }

        /// <summary>
        /// Jobs section
        /// </summary>
        //aiming
        Job startAimEffect;

        Job stopAimEffect;

        private void OnEnable()
        {
            // These jobs exist so that StartAimEff and StopAimEff can read .running without null
            // checks.
            startAimEffect = Job.make(StartAimEffect(), false);
            stopAimEffect = Job.make(StopAimEffect(), false);

            player._eventMgr.AddListener<Events.Char.Player.AimingChangedEvent>(OnAimingChanged);
            player._eventMgr.AddListener<Events.Char.HealthChangedEvent>(OnHealthChanged);
        }

        private void OnDisable()
        {
            if (startAimEffect != null) startAimEffect.kill();
            if (stopAimEffect != null) stopAimEffect.kill();

            player._eventMgr.RemoveListener<Events.Char.Player.AimingChangedEvent>(OnAimingChanged);
            player._eventMgr.RemoveListener<Events.Char.HealthChangedEvent>(OnHealthChanged);

            StopAllCoroutines();
        }

        private void Update()
        {
            // Zoom only toggles while aiming; letting go of the key or stopping aiming turns it
            // off.
            if (player.isAiming)
            {
                if (Input.GetKeyDown(KeyCode.LeftControl))
                {
                    SetZoomEffect(true);
                }

                if (Input.GetKeyUp(KeyCode.LeftControl))
                {
                    SetZoomEffect(false);
                }
            }
        }

        Job tookDamageEffectJob;

        public void StartTookDmgEffect()
        {
            // Killing the previous job makes repeated hits restart the overlay at full alpha.
            if (tookDamageEffectJob != null) tookDamageEffectJob.kill();
            tookDamageEffectJob = Job.make(LerpScreenOverlayItensy(0));
        }

        /// <summary>
        /// Alpha eases from 1 toward targetVal by a share of the gap each frame, and the image is
        /// hidden once the gap measured before a step is 0.015 or less. With fadeSpeed 1 at 60 fps,
        /// each frame keeps about 98.3% of the alpha, so the fade takes about 250 frames (about 4.2
        /// s).
        /// </summary>
        IEnumerator LerpScreenOverlayItensy(float targetVal)
        {
            // Both arrays need at least one entry, since an element is picked at random on every
            // hit.
            AudioClip audio = tookDmgEffect.audios[Random.Range(0, tookDmgEffect.audios.Length)];
            transform.root.GetComponent<AudioSource>().PlayOneShot(audio);

            tookDmgEffect.imageComp.enabled = true;
            tookDmgEffect.imageComp.texture = tookDmgEffect.sprites[Random.Range(0, tookDmgEffect.sprites.Length)];

            Color col = tookDmgEffect.imageComp.color;
            col.a = 1f;
            tookDmgEffect.imageComp.color = col;

            float diff = 100;

            while (diff > 0.015f)
            {
                diff = Mathf.Abs(col.a - targetVal);
                col.a = Mathf.Lerp(col.a, targetVal, tookDmgEffect.fadeSpeed * Time.deltaTime);
                tookDmgEffect.imageComp.color = col;

                yield return null;
            }

            tookDmgEffect.imageComp.enabled = false;
        }

        public void StartAimEff()
        {
            Debug.Log("StartZoomEff");
            // The fade-out is stopped first, so the blur reverses from its current values.
            if (stopAimEffect.running)
            {
                stopAimEffect.kill();
            }
            if (!startAimEffect.running)
            {
                startAimEffect = Job.make(StartAimEffect());
            }
        }

        public void StopAimEff()
        {
            if (startAimEffect.running)
            {
                startAimEffect.kill();
            }
            // This mirrors StartAimEff: the fade-in is killed and a fade-out starts unless one is
            // already running.
            if (!stopAimEffect.running)
            {
                stopAimEffect = Job.make(StopAimEffect());
            }
        }

        private IEnumerator StartAimEffect()
        {
            tiltShift.enabled = true;
            // Blur size and area each move a fraction of their remaining gap per frame, scaled by
            // speed and frame time.
            while (tiltShift.maxBlurSize < aimEffect.maxBlurSize || tiltShift.blurArea < aimEffect.maxBlurArea)
            {
                tiltShift.maxBlurSize = Mathf.Lerp(tiltShift.maxBlurSize, aimEffect.maxBlurSize, aimEffect.speed * Time.deltaTime);
                tiltShift.blurArea = Mathf.Lerp(tiltShift.blurArea, aimEffect.maxBlurArea, aimEffect.speed * Time.deltaTime);
                yield return null;
            }
        }

        private IEnumerator StopAimEffect()
        {
            // The fade-out ends once both values drop below 0.01, and then the component is turned
            // off.
            while (tiltShift.maxBlurSize > 0.01f || tiltShift.blurArea > 0.01f)
            {
                tiltShift.maxBlurSize = Mathf.Lerp(tiltShift.maxBlurSize, 0, aimEffect.speed * Time.deltaTime);
                tiltShift.blurArea = Mathf.Lerp(tiltShift.blurArea, 0, aimEffect.speed * Time.deltaTime);
                yield return null;
            }
            tiltShift.enabled = false;
        }

        /// <summary>
        /// Zoom jobs
        /// </summary>
        Job zoomEffectJob;

        public void SetZoomEffect(bool isOn)
        {
            // Calls with the current state return early, so repeated stops don't restart the lerp.
            if (_zoomEffect._isOn == isOn) return;

            if (zoomEffectJob != null) zoomEffectJob.kill();

            _zoomEffect._isOn = isOn;
            zoomEffectJob = Job.make(ZoomEffectRoutine(isOn));
        }

        IEnumerator ZoomEffectRoutine(bool isOn)
        {
            float targetFov = 0;

            if (isOn)
            {
                // For example, defFOV 60 with _zoomPercent 0.9 gives a target of 54.
                targetFov = _zoomEffect.defFOV * (_zoomEffect._zoomPercent);
            }
            else
            {
                targetFov = _zoomEffect.defFOV;
            }
            float diff = 100;

            while (diff > 0.015f)
            {
                diff = Mathf.Abs(targetFov - _mainCam.fieldOfView);
                _mainCam.fieldOfView = Mathf.Lerp(_mainCam.fieldOfView, targetFov, _zoomEffect._lerpSpeed * Time.deltaTime);

                yield return null;
            }
            // The loop tests the gap measured before each step, so the FOV is snapped exactly to
            // the target at the end.
            _mainCam.fieldOfView = targetFov;
        }

        /// <summary>
        /// Events
        /// </summary>
        private void OnAimingChanged(Events.Char.Player.AimingChangedEvent e)
        {
            if (e.isAiming)
            {
                StartAimEff();
            }
            else if (!e.isAiming)
            {
                // Stopping aiming also ends the zoom, which returns the FOV to default.
                StopAimEff();
                SetZoomEffect(false);
            }
        }

        private void OnHealthChanged(Events.Char.HealthChangedEvent e)
        {
            // Only a drop in health triggers the overlay; healing does not.
            if (e.delta < 0) StartTookDmgEffect();
        }

        [System.Serializable]
        public class ZoomEffect
        {
            public float _lerpSpeed = 5f;
            public float _zoomPercent = 0.9f;
            /// <summary>
            /// These are properties, which Unity does not serialize, so Awake sets them.
            /// </summary>
            public float defFOV { get; set; }

            public bool _isOn { get; set; }
        }

        [System.Serializable]
        public class AimEffect
        {
            /// <summary>
            /// These are the blur values the aim fade-in moves toward, and the lerp speed used both
            /// ways.
            /// </summary>
            public float maxBlurArea = 4.8f;
            public float maxBlurSize = 10;

            public float speed = 1f;
        }

        [System.Serializable]
        public class TookDamageEffect
        {
            public Texture2D[] sprites;
            public AudioClip[] audios;

            public RawImage imageComp;

            public float fadeSpeed = 1f;
        }
    }
}
