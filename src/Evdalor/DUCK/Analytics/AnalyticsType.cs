/*
 * Kinds of analytics hit that a tracked event can be classified as.
 */
namespace Evdalor.DUCK.Analytics {
    public enum AnalyticsType {
        Event,
        Pageview,
        ScreenView,
        Transaction,
        Item,
        Social,
        Exception,
        Timing
    }
}
