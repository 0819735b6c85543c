// Stand-in for the Unity engine's UI widgets, which can't be had here: each holds what the scripts
// read and set, and what the user enters. It is not the engine.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Toggle : Component
    {
        public bool isOn;
    }

    public class InputField : Component
    {
        public string text = "";
    }
}
