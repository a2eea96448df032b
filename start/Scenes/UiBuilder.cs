// Small builders for blank UI objects (no art): nodes, texts, images, buttons, input fields.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start.Scenes
{
    public static class Ui
    {
        /// <summary>
        /// A null parent leaves the object at the scene root. SetParent with false keeps the local
        /// values, so a new child starts at its parent's origin.
        /// </summary>
        public static GameObject Obj(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject Node(string name, Transform parent, float width = 100, float height = 30)
        {
            GameObject go = Obj(name, parent);
            // Adding a RectTransform replaces the plain Transform. The default size is 100 by 30.
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return go;
        }

        public static RectTransform Rect(string name, Transform parent, float width = 100, float height = 30)
        {
            return Node(name, parent, width, height).GetComponent<RectTransform>();
        }

        /// <summary>
        /// Add, Txt, Img, Btn and Field all go through Node, so each element sits on a
        /// RectTransform of the default 100 by 30 size.
        /// </summary>
        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent).AddComponent<T>();
        }

        public static Text Txt(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Img(string name, Transform parent)
        {
            return Add<Image>(name, parent);
        }

        public static Button Btn(string name, Transform parent, string label, UnityAction onClick)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            // The label is a child Text named "Text".
            Txt("Text", go.transform, label);
            // A null onClick leaves the button with no listener.
            if (onClick != null)
                b.onClick.AddListener(onClick);
            return b;
        }

        public static InputField Field(string name, Transform parent)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            return go.AddComponent<InputField>();
        }

        public static GameObject Prefab(string name)
        {
            // Loads by Resources path. The "as" cast yields null when nothing is found or the
            // asset is not a GameObject.
            return Resources.Load(name) as GameObject;
        }
    }
}
