// Stand-in for Unity's UI (UnityEngine.UI): the widgets' state, nothing drawn.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
    }

    public class Button : Behaviour
    {
        public bool interactable = true;

        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Slider : Behaviour
    {
        public float minValue = 0;
        public float maxValue = 1;
        float valueField;

        public float value
        {
            get { return valueField; }
            // Unity also fires onValueChanged here; this stub only clamps and stores.
            set { valueField = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
