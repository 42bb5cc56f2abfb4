/*
 * Base for thimble-game characters, with empty virtual expression hooks, SetState toggling the
 * whole GameObject, and a SecondChance flag that only subclasses can read.
 */
using UnityEngine;

public abstract class ThimblesGamePersonage : MonoBehaviour
{
    public virtual void ShowHappy()
    {
    }

    public virtual void ShowSadly()
    {
    }

    public void SetState(bool state)
    {
        gameObject.SetActive(state);
    }

    public bool SecondChance { protected get; set; }

    public virtual void ShowFace()
    {
    }

    public virtual void ShowWin()
    {
    }

    public virtual void ShowLoose()
    {
    }
}
