// Stand-in for Unity UI's graphics: Graphic, Text, Image, RawImage and CanvasRenderer hold what they would draw.
using System;
using System.Globalization;

namespace UnityEngine.UI
{
    internal interface IShown
    {
        string Shown();
    }

    public class CanvasRenderer : Component
    {
        public float alpha = 1f;

        public void SetAlpha(float value) { alpha = value; }
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        /// <summary>
        /// The alpha is applied at once, and duration and ignoreTimeScale are ignored, unlike
        /// Unity's gradual fade.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public class Text : Graphic, IShown
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public float preferredHeight { get { return m_Text.Split('\n').Length * 16f; } }

        string IShown.Shown() { return "\"" + m_Text.Replace("\n", "\\n") + "\""; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic, IShown
    {
        public Texture texture;

        string IShown.Shown() { return texture == null ? null : texture.name; }
    }
}
