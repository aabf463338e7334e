/// <summary>
/// Component whose constructor and lifecycle methods are all empty, so it adds no behaviour.
/// </summary>
public class SlipperyArea : UnityEngine.MonoBehaviour
{
    public SlipperyArea()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
