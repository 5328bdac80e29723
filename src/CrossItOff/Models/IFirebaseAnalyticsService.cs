/*
 * Contract for logging a named analytics event.
 */
namespace CrossItOff.Models {
    public interface IFirebaseAnalyticsService {
        void LogEvent(string eventId);
    }
}
