// Stand-in for the engine's UI components (UnityEngine.UI), kept as plain state.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    // value stays within 0..maxValue, as the engine's slider keeps it.
    public class Slider : Behaviour
    {
        float v, max = 1;
        public float maxValue { get => max; set { max = value; v = Mathf.Clamp(v, 0, max); } }
        public float value { get => v; set => v = Mathf.Clamp(value, 0, max); }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Dropdown : Behaviour
    {
        public int value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
