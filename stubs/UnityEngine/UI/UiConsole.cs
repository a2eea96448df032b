// The stand-in's own control surface for UI (not Unity API): what the console's type, click and ui commands do.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    internal static class UiConsole
    {
        // The field has focus while the text goes in and for one frame, then loses it.
        internal static void Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();
            if (field == null) throw new ArgumentException("no InputField at '" + PathOf(go) + "'");
            if (!field.IsUsable()) throw new ArgumentException("the InputField at '" + PathOf(go) + "' is inactive or not interactable");
            field.ActivateInputField();
            field.text = text;
            Engine.Frame();
            field.DeactivateInputField();
        }

        // A pointer click goes, as in Unity, to the click handlers of the nearest object upwards that has any.
        internal static void Click(GameObject go)
        {
            if (!go.activeInHierarchy) throw new ArgumentException("'" + PathOf(go) + "' is inactive");
            List<IPointerClickHandler> handlers = new List<IPointerClickHandler>();
            for (Transform t = go.transform; t != null && handlers.Count == 0; t = t.parent)
            {
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (c is IPointerClickHandler h && (!(c is Behaviour b) || b.enabled)) handlers.Add(h);
            }
            if (handlers.Count == 0) throw new ArgumentException("nothing to click at '" + PathOf(go) + "'");
            if (handlers.TrueForAll(h => h is Button b && !b.IsUsable()))
                throw new ArgumentException("the Button at '" + PathOf(((Button)handlers[0]).gameObject) + "' is not interactable");
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (IPointerClickHandler h in handlers)
            {
                try { h.OnPointerClick(data); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Engine.Frame();
        }

        // One line per active Text, InputField and Button, in hierarchy order: PATH [Type] text.
        internal static List<string> List()
        {
            List<string> lines = new List<string>();
            foreach (GameObject go in Engine.Objects())
                if (go.transform.parent == null) Walk(go.transform, go.name, lines);
            return lines;
        }

        static void Walk(Transform t, string path, List<string> lines)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                if (!(c is Behaviour b) || !b.enabled) continue;
                string line = null;
                if (c is Text text) line = "[Text] " + text.text;
                else if (c is InputField field) line = "[InputField] " + field.text;
                else if (c is Button button)
                {
                    Text label = button.GetComponentInChildren<Text>();
                    line = "[Button] " + (label != null ? label.text : "");
                }
                if (line == null) continue;
                if (c is Selectable s && !s.interactable) line += " (not interactable)";
                lines.Add(path + " " + line);
            }
            // A later sibling of the same name is NAME#N (the Nth of that name), as GameConsole.FindPath reads it.
            for (int i = 0; i < t.children.Count; i++)
            {
                string name = t.children[i].name;
                int n = t.children.GetRange(0, i + 1).FindAll(c => c.name == name).Count;
                Walk(t.children[i], path + "/" + name + (n > 1 ? "#" + n : ""), lines);
            }
        }

        static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }
    }
}
