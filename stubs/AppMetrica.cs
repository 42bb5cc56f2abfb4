// Stand-in for the AppMetrica analytics plug-in: ReportEvent records each event (and logs it)
// instead of sending it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Activation settings of the analytics SDK; src only passes it to ConfigUpdateHandler.</summary>
public class YandexAppMetricaConfig { }

public class AppMetrica
{
    public class Event
    {
        public string Name;
        public Dictionary<string, object> Parameters;
    }

    static AppMetrica instance;

    public static AppMetrica Instance { get { return instance ?? (instance = new AppMetrica()); } }

    /// <summary>Every event reported, in order.</summary>
    public readonly List<Event> Events = new List<Event>();

    static AppMetrica() { Engine.OnReset += () => { lock (Instance.Events) Instance.Events.Clear(); }; }

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        lock (Events) Events.Add(new Event { Name = message, Parameters = parameters });
        var text = new List<string>();
        if (parameters != null) foreach (var p in parameters) text.Add(p.Key + "=" + p.Value);
        Debug.Log("[AppMetrica] " + message + " {" + string.Join(", ", text) + "}");
    }
}
