/// <summary>
/// Two light sizes, with Big declared first at value 0.
/// </summary>
public enum LightSize
{
    Big,
    Small
}
