// Stand-in for the TextMesh Pro plug-in (TMPro): text and input fields, nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
    }
}
