// Stand-in for TextMesh Pro (TMPro): a text that holds its string, colour and font; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
        public TMP_FontAsset(string name)
        {
            this.name = name;
        }
    }

    public class TextMeshProUGUI : Graphic
    {
        public string text = string.Empty;
        public TMP_FontAsset font;

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }
    }
}
