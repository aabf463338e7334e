// Member names are the boss scene names: SceneController.LoadBossScene loads boss.ToString().
public enum Boss
{
    Dexter,
    DoctorPlague,
    Serpentino,
    Wilson,
    Ferdinand,
    Noc
}
