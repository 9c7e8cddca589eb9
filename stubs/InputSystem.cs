// Stand-in for the Input System's pointer, the touch device: the start sets a press for one frame.
namespace UnityEngine.InputSystem
{
    public class Pointer
    {
        public static Pointer current = new Pointer();
        public ButtonControl press = new ButtonControl();
    }

    public class ButtonControl
    {
        public bool wasPressedThisFrame;
    }
}
