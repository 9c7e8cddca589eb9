// Stand-in for Unity UI: a Slider whose value, 0..1, is printed when it changes, and a Button.
using System;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        private float shown;

        public float value
        {
            get => shown;
            set
            {
                value = Mathf.Clamp01(value);
                if (value != shown) Console.WriteLine($"[{gameObject.name}] {value:0.00}");
                shown = value;
            }
        }
    }

    public class Button : Behaviour { }
}
