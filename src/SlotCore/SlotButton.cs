using System;
using UnityEngine;

namespace SlotCore
{
    /// <summary>
    /// Sprite button pressed through its collider: OnClick is raised when the press is released
    /// while the button is active. Deactivating it turns the collider off, which stops the clicks.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer), typeof(BoxCollider2D))]
    public class SlotButton : MonoBehaviour
    {
        public event Action OnClick;

        public bool activate
        {
            set { GetComponent<BoxCollider2D>().enabled = value; }
        }

        public void ChangeMainIcon(Sprite icon)
        {
            GetComponent<SpriteRenderer>().sprite = icon;
        }

        void OnMouseUp()
        {
            if (GetComponent<BoxCollider2D>().enabled && OnClick != null)
            {
                OnClick();
            }
        }
    }
}
