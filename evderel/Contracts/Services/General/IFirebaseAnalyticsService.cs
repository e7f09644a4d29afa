/*
 * Logs analytics events by ID, either with no parameters, with one named string parameter or with
 * a dictionary of them, and sets a user ID.
 */
using System.Collections.Generic;

namespace evderel.Contracts.Services.General
{
    public interface IFirebaseAnalyticsService
    {
        void LogEvent(string eventId);
        void LogEvent(string eventId, string paramName, string value);
        void LogEvent(string eventId, IDictionary<string, string> parameters);
        void SetUserId(string userId);
    }
}
