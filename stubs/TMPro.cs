// Stand-in for TextMeshPro, written for this project's scripts; it is not TextMeshPro. It draws nothing.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
