/*
 * Serializable pairing of a SoundEnums value with its AudioClip, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class SoundItem
{
    public SoundEnums type;
    public AudioClip clip;
}
