/// <summary>
/// Two strengths of camera shake, the smaller one declared first.
/// </summary>
public enum CameraShakeType
{
    MiniShake,
    NormalShake
}
