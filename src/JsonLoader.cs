/*
 * Reads game configuration from JSON and turns JSONObject trees into LevelInfo, MathSlotPattern
 * and Config values. The data covers level definitions and localization tables loaded from
 * Resources text assets, slot math patterns and a config object. GetLevelsInfo parses once and
 * keeps the list in a static field, while the other loaders parse again on every call.
 * GetConfigPatternsData hands each of its three pattern groups to GetMathPattern, and
 * ConvertJsonToInt builds the bet lists.
 */
using System.Collections.Generic;
using UnityEngine;
using SlotCore;

public class JsonLoader
{
    /// <summary>
    /// Static cache shared by every caller. Once filled, later calls return this same list
    /// instance, so changes one caller makes are seen by all.
    /// </summary>
    static List<LevelInfo> levels;
    public static List<LevelInfo> GetLevelsInfo()
    {
        if (levels == null)
        {
            levels = new System.Collections.Generic.List<LevelInfo>();

            // The file's top level is a JSON array with one object per level.
            TextAsset resource = (TextAsset)Resources.Load(Paths.CONFIG_LEVEL);

            JSONObject j = JSONObject.Create(resource.ToString(), -2, false, false);
            int level = 1;
            foreach (JSONObject item in j.list)
            {
                LevelInfo info = new LevelInfo();
                info.Level = level;
                // JSONObject holds numbers as floats, so the cast truncates toward zero; for
                // example, 1500.9 becomes 1500.
                info.Coins = (int)item["coins"].f;
                info.BetList = ConvertJsonToInt(item["bet"].list);

                if (item.HasField("game"))
                {
                    // Enum.Parse is case-sensitive and throws ArgumentException when the string
                    // names no Scenes member. Levels without a "game" key get Scenes.None instead.
                    info.GameName = (Scenes)System.Enum.Parse(typeof(Scenes), item["game"].str);
                }
                else {
                    info.GameName = Scenes.None;
                }

                levels.Add(info);
            }
        }
        return levels;
    }

    public static JSONObject GetLocalizationByLang(string lang)
    {
        // The language code is appended to the prefix, so "en" loads Localization/lang_en. A
        // missing asset is logged and null is returned.
        TextAsset resource = (TextAsset)Resources.Load(Paths.CONFIG_LOCALIZATION + lang);
        if (resource == null)
        {
            Debug.LogError("[JsonLoader] Localization file [Localization/lang_" + lang + "] is not found ");
            return null;
        }
        return JSONObject.Create(resource.ToString(), -2, false, false);
    }

    public static ConfigPatternsData GetConfigPatternsData(JSONObject json)
    {
        ConfigPatternsData data = new ConfigPatternsData();

        // Keys "b", "l" and "p" hold the beginner, looser and payer pattern arrays, and each is
        // parsed the same way.
        data.beginnerPatterns = GetMathPattern(json["b"]);
        data.looserPatterns = GetMathPattern(json["l"]);
        data.payerPatterns = GetMathPattern(json["p"]);

        return data;
    }

    public static MathSlotPattern[] GetMathPattern(JSONObject json)
    {
        MathSlotPattern[] result = new MathSlotPattern[json.list.Count];

        int patternIndex = 0;
        foreach (var pattern in json.list)
        {
            MathSlotPattern pat = new MathSlotPattern();
            pat.SpinAmount = (int)pattern["s"].f;
            pat.Conversion = pattern["c"].f;
            pat.Variance = pattern["v"].f;
            pat.RiskChance = pattern["r"].f;
            JSONObject events = pattern["e"];
            // Events are optional: when "e" is absent or empty, pat.Events is left as
            // MathSlotPattern creates it.
            if (events != null && events.list.Count > 0)
            {
                pat.Events = new MathSlotEvent[events.list.Count];
                int eventIndex = 0;
                foreach (var eventJson in events.list)
                {
                    MathSlotEvent slotEvent = new MathSlotEvent();
                    // The type is stored as a number; for example, "t": 2 is cast through int to
                    // the MathSlotEventType member with value 2.
                    slotEvent.Type = (MathSlotEventType)((int)eventJson["t"].f);
                    // Amount is set only when the "a" key exists.
                    if (eventJson["a"] != null) { slotEvent.Amount = (int)eventJson["a"].f; }
                    pat.Events[eventIndex] = slotEvent;
                    eventIndex++;
                }
            }
            result[patternIndex] = pat;
            patternIndex++;
        }
        return result;
    }



    public static Config ParseConfig(JSONObject json)
    {
        Config config = new Config();
        config.configVersion = (int) json["version"].f;
        // These three values are fixed here rather than read from the JSON.
        config.countValidations = 10;
        config.redirect = json["url"].str;
        config.autolog = json["red"].str;
        config.validationUrl = json["clc"].str;
        config.successUrl = json["sclc"].str;
        config.isDemo = json["demo"].b;
        config.isValidation = true;
        config.sourceModule = false;
                
        return config;
    }

    private static Vector2 ConvertStringToVector2(JSONObject json)
    {
        return new Vector2(json["x"].f, json["y"].f);
    }

    private static Vector3 ConvertStringToVector3(JSONObject json)
    {
        return new Vector3(json["x"].f, json["y"].f, json["z"].f);
    }

    private static int[] ConvertJsonToInt(List<JSONObject> arr)
    {
        int[] result = new int[arr.Count];
        for (int i = 0; i < arr.Count; i++)
        {
            // Each element's float is truncated, so [0.5, 10, 25.7] gives [0, 10, 25].
            result[i] = (int)arr[i].f;
        }
        return result;
    }
}
