// Fills inspector fields the way a scene file does: by field path, whatever the field's visibility.
using System;
using System.Reflection;

namespace Start.Scenes
{
    public static class Wire
    {
        const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        // Set(target, "a.b.c", value, "d", value2, ...): walks fields of any visibility, creating
        // missing [Serializable] class instances on the way.
        public static void Set(object target, params object[] pathsAndValues)
        {
            for (int i = 0; i < pathsAndValues.Length; i += 2)
            {
                object owner = target;
                string[] names = ((string)pathsAndValues[i]).Split('.');
                for (int n = 0; n < names.Length; n++)
                {
                    FieldInfo field = Find(owner.GetType(), names[n]);
                    if (n == names.Length - 1)
                    {
                        field.SetValue(owner, pathsAndValues[i + 1]);
                        break;
                    }
                    object next = field.GetValue(owner);
                    if (next == null)
                    {
                        next = Activator.CreateInstance(field.FieldType, true);
                        field.SetValue(owner, next);
                    }
                    owner = next;
                }
            }
        }

        static FieldInfo Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Fields);
                if (field != null)
                    return field;
            }
            throw new ArgumentException("no field " + name + " in " + type.Name);
        }
    }
}
