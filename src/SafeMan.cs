/*
 * Sets the character's sprite by mood from stateMan, index 1 for happy and 0 for sad, and toggles
 * the protection overlay.
 */
using UnityEngine;

public class SafeMan : ThimblesGamePersonage
{
    [SerializeField]
    protected Sprite[] stateMan;

    [SerializeField]
    protected SpriteRenderer mainPerson;

    [SerializeField]
    protected SpriteRenderer protection;

    public void SetProtection(bool state)
    {
        protection.enabled = state;
    }

    public override void ShowHappy()
    {
        mainPerson.sprite = stateMan[1];
    }

    public override void ShowSadly()
    {
        mainPerson.sprite = stateMan[0];
    }
}
