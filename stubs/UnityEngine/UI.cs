// Stand-in of the Unity engine's UI, written so the scripts in src/ run here: the toggles, input
// fields and images of the panels, with only the members that src/ and example/ call.
using System;

namespace UnityEngine.UI
{
    public class Toggle
    {
        bool value;
        /// Fires when isOn changes, whoever sets it.
        public Action onValueChanged;

        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                onValueChanged?.Invoke();
            }
        }
    }

    public class InputField
    {
        public string text;
        /// Fires when a user has typed into the field.
        public Action onEndEdit;
    }

    public class Image : Component
    {
    }
}
