// Stand-in for Unity's Event for OnGUI (engine not available here): the key that went down this frame.
namespace UnityEngine
{
    public sealed class Event
    {
        KeyCode m_KeyCode;
        bool m_Shift;

        // Mouse buttons make no key event; shift alone only sets the modifier.
        public static Event current
        {
            get
            {
                Event e = new Event();
                e.m_Shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                foreach (KeyCode k in Input.KeysDown())
                {
                    if (k == KeyCode.LeftShift || k == KeyCode.RightShift || k >= KeyCode.Mouse0)
                        continue;
                    if (e.m_KeyCode == KeyCode.None || k < e.m_KeyCode)
                        e.m_KeyCode = k;
                }
                return e;
            }
        }

        public KeyCode keyCode
        {
            get { return m_KeyCode; }
        }

        public bool shift
        {
            get { return m_Shift; }
        }
    }
}
