// Stand-in for the engine's UI and events (not the engine itself): values and events, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => new List<UnityAction>(listeners).ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => new List<UnityAction<T0>>(listeners).ForEach(l => l(arg0));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    /// <summary>Setting a new value fires onValueChanged.</summary>
    public class Slider : Behaviour
    {
        float _value;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
        public float value
        {
            get { return _value; }
            // Unlike Unity's Slider, which clamps value to its minValue to maxValue range (0 to 1
            // by default), this stub stores any float, so values like 1.4 or -0.2 reach
            // onValueChanged unchanged.
            set { if (_value == value) return; _value = value; onValueChanged.Invoke(value); }
        }
    }

    /// <summary>Text past characterLimit is cut; a changed text fires onValueChanged.</summary>
    public class InputField : Behaviour
    {
        string _text = "";
        public int characterLimit { get; set; }
        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public int constraintCount { get; set; }
        public Vector2 cellSize { get; set; }
        public Vector2 spacing { get; set; }
    }
}
