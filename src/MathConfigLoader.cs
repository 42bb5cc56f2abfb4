using UnityEngine;

/// <summary>
/// Fetches the math config at start. A failed request falls back to the last loaded config, then
/// to the bundled one, so the slots always have patterns.
/// </summary>
public class MathConfigLoader : MonoBehaviour
{
    public bool isAwaitingForResponce = true;

    void Start()
    {
        HTTPRequest.CreateRequest().Get(Paths.MATH_CONFIG_URL, OnResponce);
    }

    void OnResponce(HTTPResponse response)
    {
        string config = null;
        if (response.status == HttpSTATUS.OK && TryApply(response.massage))
        {
            StorageManager.SaveLastLoadedMathConfig(response.massage);
            config = response.massage;
        }
        else
        {
            Debug.LogWarning("[MathConfigLoader] Math config is not loaded: " + response.massage);
        }

        if (config == null && !TryApply(StorageManager.GetLastLoadedMathConfig()))
        {
            TryApply(Resources.Load(Paths.CONFIG_MATH).ToString());
        }
        isAwaitingForResponce = false;
    }

    bool TryApply(string config)
    {
        if (string.IsNullOrEmpty(config))
        {
            return false;
        }
        try
        {
            MathLogicController.ConfigPatternsData = JsonLoader.GetConfigPatternsData(JSONObject.Create(config));
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[MathConfigLoader] Math config is broken: " + e.Message);
            return false;
        }
    }
}
