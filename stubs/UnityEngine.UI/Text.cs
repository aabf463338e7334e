// Stand-in for UnityEngine.UI.Text (Unity UI, the legacy text): a graphic showing a string; a change is
// reported to the start, which prints what the player would read.
using UnityEngine.Headless;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value;
                Engine.NotifyTextChanged(this, value);
            }
        }
    }
}
