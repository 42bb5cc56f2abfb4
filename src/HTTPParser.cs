/*
 * Turns an OK response's Base64 JSON into the global config and announces it through
 * LOAD_MAIN_CONFIG, with null as the payload when the status isn't OK or the JSON is null.
 */
using System;

public class HTTPParser
{
    public static void MainConfigParse(HTTPResponse response)
    {
        Config config = null;

        if (response.status == HttpSTATUS.OK)
        {
            string dec = Converter.FromBase64String(response.massage);
            JSONObject json = JSONObject.Create(dec);
            if (!json.IsNull)
            {
                config = JsonLoader.ParseConfig(json);
                // A stored config with the same isDemo value is kept, and no event is sent.
                if (Globals.config != null && Globals.config.isDemo == config.isDemo)
                {
                    return;
                }
                Globals.SetConfig(config);
            }
        }
        GameEvents.Dispatch(GameEvents.LOAD_MAIN_CONFIG, config, true);
    }
}
