// Stand-in for TMPro (TextMesh Pro): UI and world-space texts holding the string they show; a change is
// reported to the start, which prints what the player would read.
using UnityEngine.Headless;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [UnityEngine.SerializeField] string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value;
                Engine.NotifyTextChanged(this, value);
            }
        }
    }

    /// <summary>A text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>A text placed in the world (floating damage numbers).</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
