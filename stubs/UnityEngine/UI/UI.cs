// Stand-in for Unity's UI module (UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Slider)
// and for the persistent calls of UnityEngine.Events that a scene wires into a button's onClick.
// Nothing is drawn: the host prints the UI objects and taps buttons by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable
    {
        internal UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
        internal UnityEvent onValueChanged = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    /// <summary>Calls wired in a scene: a target object, a public method of it and its one argument.
    /// Cloning a button points targets inside the cloned object at the clone.</summary>
    [Serializable]
    internal class UnityEvent
    {
        public List<Object> targets = new List<Object>();
        public List<string> methods = new List<string>();
        public List<object> arguments = new List<object>();

        internal void AddPersistentListener(Object target, string method, object argument = null)
        {
            targets.Add(target);
            methods.Add(method);
            arguments.Add(argument);
        }

        internal void Invoke()
        {
            for (int i = 0; i < targets.Count; i++)
            {
                var target = targets[i];
                if (!target) continue;
                object arg = arguments[i];
                var candidates = target.GetType().GetMethods().Where(m => m.Name == methods[i]).ToList();
                var method = arg == null ? candidates.FirstOrDefault(m => m.GetParameters().Length == 0) : null;
                method = method ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 &&
                    (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg) || m.GetParameters()[0].ParameterType.IsEnum));
                if (method == null) throw new MissingMethodException(target.GetType().Name, methods[i]);
                var p = method.GetParameters();
                if (p.Length == 1 && p[0].ParameterType.IsEnum) arg = Enum.ToObject(p[0].ParameterType, arg);
                method.Invoke(target, p.Length == 0 ? null : new[] { arg });
            }
        }
    }
}
