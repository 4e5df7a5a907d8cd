public enum BEAT_METER
{
    BEAT4,
}
