// A plain stand-in for the Unity engine's UI, not Unity itself: the widgets keep what src/ sets on
// them, and a button calls its listeners when the host clicks it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public Color color;
    }

    public class Slider : Behaviour
    {
        public float maxValue = 1;
        float current;

        /// <summary>
        /// Kept within 0 and maxValue.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp(value, 0, maxValue); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);
            public void RemoveAllListeners() => listeners.Clear();

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// src/ imports this namespace but calls nothing in it.
    /// </summary>
    public static class SceneManager
    {
    }
}
