// Stand-in for TextMeshPro's UI text: the text renderer prints a text to the console when it changes.
using System;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        private string shown;

        public string text
        {
            get => shown;
            set
            {
                if (value != shown) Console.WriteLine($"[{gameObject.name}] {value}");
                shown = value;
            }
        }
    }
}
