public enum SensorDetectPriority
{
    FirstTouched,
    FirstSeen,
    FirstHeard
}
