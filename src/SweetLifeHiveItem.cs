/*
 * A hive in a thimble game that opens by fading out its closed sprite and showing a character
 * inside. ShowWin and ShowLoose both fade over _openDuration and activate the character with the
 * matching face; a loss also activates and plays the enemy animator. ResetItem restores the closed
 * sprite with a zero-length fade and hides the enemy, the text and the character.
 */
using UnityEngine;

public class SweetLifeHiveItem : ThimbleItem
{
    [SerializeField] private Fade _closeSprite;
    [SerializeField] private SpriteRenderer _openSprite;

    [SerializeField] private SpriteRenderer _face;
    [SerializeField] private SweetLifePersonage _personage;

    [SerializeField] private Animator _enemyItem;

    [SerializeField] private float _openDuration = 0.7f;

    public float PersonageShowDuration => _personageShowDuration;

    public void ShowLoose()
    {
        _enemyItem.gameObject.SetActive(true);
        _enemyItem.Play(0);
        _personage.gameObject.SetActive(true);
        _personage.ShowLoose();
        _closeSprite.PlayFadeOut(_openDuration, null);
    }

    public void ShowWin()
    {
        _closeSprite.PlayFadeOut(_openDuration, null);
        _personage.gameObject.SetActive(true);
        _personage.ShowWin();
    }

    public override void ResetItem()
    {
        _closeSprite.PlayFadeIn(0f, null);
        if (NullUtil.IsNotNull(_enemyItem))
            _enemyItem.gameObject.SetActive(false);
        if (NullUtil.IsNotNull(_textMesh))
            _textMesh.gameObject.SetActive(false);
        if (NullUtil.IsNotNull(_personage))
            _personage.gameObject.SetActive(false);
    }

    public override void SetPersonageState(bool value)
    {
        _personage.SetState(value);
    }
}
