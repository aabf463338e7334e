/// <summary>
/// Ten biome kinds, declared in alphabetical order from Basement to Winter.
/// </summary>
public enum BiomeType
{
    Basement,
    Castle,
    Cave,
    Desert,
    Grass,
    House,
    Jungle,
    Pyramid,
    Vulcano,
    Winter
}
