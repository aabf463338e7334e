public enum PlayerSkins
{
    Santa,
    Racoon,
    PotHater,
    Bunny
}
