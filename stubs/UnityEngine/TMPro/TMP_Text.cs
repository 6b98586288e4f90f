// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI): text kept, nothing drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
