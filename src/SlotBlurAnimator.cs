/*
 * Hands the shared blur sprites and a frame delay derived from the fps to every reel animator,
 * then forwards play and stop by reel index; actions count as enabled only while no reel is
 * fading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlotBlurAnimator : MonoBehaviour
{
    [SerializeField]
    private List<SlotReelBlurAnimator> _reelAnimators;
    [SerializeField]
    private float _fps = 24f;

    [SerializeField]
    public List<Sprite> BlurSprites;

    public bool IsActionEnable => !_reelAnimators.Any(reel => reel.Tweening);

    void Awake()
    {
        _reelAnimators.ForEach(reelAnimator =>
        {
            reelAnimator.Sprites = BlurSprites;
            // At the default 24 fps each frame lasts about 0.0417 seconds.
            reelAnimator.FrameDelay = 1f / _fps;
        });
    }

    public void PlayReel(int index)
    {
        _reelAnimators[index].Play();
    }

    public void StopReel(int index)
    {
        _reelAnimators[index].Stop();
    }
}
