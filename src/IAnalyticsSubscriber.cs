/// <summary>
/// Registers event types by generic type and string, returning the subscriber so calls can be
/// chained.
/// </summary>
public interface IAnalyticsSubscriber {
    IAnalyticsSubscriber Subscribe<T>(string eventType);
}
