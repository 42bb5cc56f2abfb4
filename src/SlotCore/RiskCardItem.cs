/*
 * A clickable card whose OnMouseDown passes itself to onClick only while state is true; SetSprite
 * swaps its displayed sprite.
 */
using UnityEngine;
using System;

namespace SlotCore
{
    public class RiskCardItem : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer mainBack;

        public bool state = false;

        public Action<RiskCardItem> onClick;

        public void SetSprite(Sprite s)
        {
            mainBack.sprite = s;
        }

        private void OnMouseDown()
        {
            if (!state) return;
            if(onClick!=null)
                onClick(this);
        }
    }
}
