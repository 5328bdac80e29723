/*
 * Names the Zoom and Write features, plus an Unknown value.
 */
namespace CrossItOff {
    public enum Feature {
        Zoom,
        Write,
        Unknown
    }
}
