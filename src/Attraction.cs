/// <summary>
/// Names one of two opposite forces, attracting or repelling.
/// </summary>
public enum Attraction
{
    Attract,
    Repel
}
