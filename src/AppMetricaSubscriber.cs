/*
 * Forwards game events to AppMetrica. Each Subscribe<T> call records an event name together with
 * its expected payload type and hooks a GameEvents listener. When the event fires, the listener
 * checks the payload against that type, turns it into a dictionary and reports it under the text
 * after the colon in the event name. Subscribe returns this so registrations can be chained.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppMetricaSubscriber : IAnalyticsSubscriber
{
    Dictionary<string, EventBundle> _eventBundles = new Dictionary<string, EventBundle>();

    public IAnalyticsSubscriber Subscribe<T>(string eventType)
    {
        // Dictionary.Add throws if the same event name is subscribed twice. The name must contain
        // a colon: "game:spin" would be reported as "spin", and a name with no colon throws on the
        // index.
        _eventBundles.Add(eventType, new EventBundle()
        {
            contractType = typeof(T),
            sendingEventType = eventType.Split(':')[1],
        });
        
        GameEvents.addListener(eventType, (object data) => OnEventRecieved(eventType, data));
        return this;
    }



    void OnEventRecieved(string eventType, object data)
    {
        // Unknown events and null payloads are dropped silently, while a payload of the wrong type
        // throws.
        if (!_eventBundles.ContainsKey(eventType) || data == null)
            return;
        
        var bundle = _eventBundles[eventType];
        
        if (!bundle.contractType.IsAssignableFrom(data.GetType()))
            throw new Exception("Bad analitics data format. TrackEvent type: " + eventType);
        
        // T must derive from BaseAnalyticsContract, otherwise this cast yields null and the
        // ToDictionary call throws.
        var contract = data as BaseAnalyticsContract;
        var dictionaryData = contract.ToDictionary();
        
        Debug.Log("AppMetricaSubscriber::OnEventRecieved: " + bundle.sendingEventType + "  data: " + contract);
        AppMetrica.Instance.ReportEvent(bundle.sendingEventType, dictionaryData);
    }

    #region Private types

    private class EventBundle
    {
        public Type contractType;
        public string sendingEventType;
    }

    #endregion
}
