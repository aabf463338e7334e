public enum NotificationType
{
    Info,
    Alert,
    Achivement
}
