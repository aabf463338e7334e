// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity UI): places its active children in a grid of equal
// cells by their order, row by row from the top left, before the frame is drawn.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Constraint constraint;
        public int constraintCount = 2;

        void LateUpdate()
        {
            int count = 0;
            foreach (Transform child in transform) if (child.gameObject.activeSelf) count++;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? (count + constraintCount - 1) / constraintCount
                : (int)(GetComponent<RectTransform>().sizeDelta.x / cellSize.x);
            columns = Mathf.Max(1, columns);
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                child.localPosition = new Vector3(i % columns * cellSize.x, -(i / columns) * cellSize.y);
                i++;
            }
        }
    }
}
