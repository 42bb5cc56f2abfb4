/// <summary>
/// Callback signature that receives a YandexAppMetricaConfig whenever a configuration update is
/// delivered.
/// </summary>
public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
