/*
 * Holds the pattern arrays for the beginner, looser and payer configurations and returns the one
 * that matches a config type, or null for any other type.
 */
using UnityEngine;
using SlotCore;

public class ConfigPatternsData
{
    public MathSlotPattern[] beginnerPatterns;
    public MathSlotPattern[] looserPatterns;
    public MathSlotPattern[] payerPatterns;

    public MathSlotPattern[] GetConfigByType(ConfigType type)
    {
        switch (type)
        {
            case ConfigType.BEGINNER:
                return beginnerPatterns;
            case ConfigType.LOOSER:
                return looserPatterns;
            case ConfigType.PAYER:
                return payerPatterns;
        }

        // NONE and any other type get null.
        return null;
    }
}
