// Stand-in for UnityEngine.UI.Scrollbar (Unity UI): a position from 0 to 1, snapped to numberOfSteps
// positions when there are more than one.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] int m_NumberOfSteps = 0;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Snap(value); }
        }

        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set
            {
                m_NumberOfSteps = value;
                m_Value = Snap(m_Value);
            }
        }

        float Snap(float input)
        {
            float v = Mathf.Clamp01(input);
            return m_NumberOfSteps > 1 ? Mathf.RoundToInt(v * (m_NumberOfSteps - 1)) / (float)(m_NumberOfSteps - 1) : v;
        }
    }
}
