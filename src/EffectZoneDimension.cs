/// <summary>
/// Square effect-zone sizes from 2 by 2 to 6 by 6, smallest first.
/// </summary>
public enum EffectZoneDimension
{
    dimension_2_2,
    dimension_3_3,
    dimension_4_4,
    dimension_5_5,
    dimension_6_6
}
