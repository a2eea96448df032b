// Stand-in for Unity's UI graphics (engine not available here): colour, text, images, and the renderer alpha fade.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static readonly List<Graphic> fading = new List<Graphic>();

        static Graphic()
        {
            Engine.OnReset += () => fading.Clear();
            Engine.BeforeUpdate += StepFades;
        }

        [SerializeField] Color m_Color = Color.white;
        [NonSerialized] internal float rendererAlpha = 1f;
        [NonSerialized] float fadeFrom, fadeTo, fadeDuration, fadeElapsed;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fading.Remove(this);
            fadeFrom = rendererAlpha;
            fadeTo = alpha;
            fadeDuration = duration;
            fadeElapsed = 0f;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                rendererAlpha = alpha;
                return;
            }
            fading.Add(this);
        }

        bool StepFade()
        {
            // ignoreTimeScale is ignored: this always uses Time.deltaTime, while Unity uses
            // unscaled time when it is true.
            fadeElapsed += Time.deltaTime;
            float t = Mathf.Clamp01(fadeElapsed / fadeDuration);
            rendererAlpha = Mathf.Lerp(fadeFrom, fadeTo, t);
            return t >= 1f;
        }

        static void StepFades()
        {
            foreach (Graphic g in fading.ToArray())
            {
                if (g == null || !g.gameObject.activeInHierarchy || g.StepFade())
                    fading.Remove(g);
            }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
