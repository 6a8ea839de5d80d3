// Stand-in for TextMeshPro: UI text graphics that hold their string.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
