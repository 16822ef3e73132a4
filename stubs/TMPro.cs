// Stand-in for the host game's text library (namespace TMPro): a plain stand-in that only keeps
// the text it is given; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
