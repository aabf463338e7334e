public enum RoomRole
{
    NormalRoom,
    StartingRoom,
    BossRoom,
    SecretRoom,
    SuperSecretRoom,
    TreasureRoom,
    PuzzleRoom,
    ForgeRoom,
    ShrineRoom,
    ShopRoom,
    ChallengeRoom,
    LibraryRoom,
    ArmoryRoom
}
