/*
 * Analytics backend contract: record a named, typed event with its properties, and update a
 * distinct id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evdalor.DUCK.Analytics {
    public interface IAnalyticsProvider {
        void TrackEvent(string eventName, AnalyticsType analyticsType, Dictionary<string, object> eventProperties);
        void UpdateDistinctId(string id);
    }
}
