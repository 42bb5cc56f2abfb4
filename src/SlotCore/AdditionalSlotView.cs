/*
 * Drives the slot's bet and win labels: SetBet writes one string into every bet-per-line text, and
 * the win display switches between the animated state set by ShowWin or ShowFreeSpin and the reset
 * state of DisableWin.
 */
using UnityEngine;

namespace SlotCore
{
    public class AdditionalSlotView : MonoBehaviour
    {
        [SerializeField] TextMesh[] betPerLineList;

        [SerializeField] Animator buttonAnimator;

        [SerializeField] MeshRenderer goWin;
        [SerializeField] TextMesh txtWin;

        public void SetBet(string bet)
        {
            foreach (var item in betPerLineList)
            {
                item.text = bet;
            }
        }

        public void SetWin(string win)
        {
            txtWin.text = win;
        }

        public void ShowWin(int countsCoins)
        {
            // Produces text such as "WIN : 250".
            iShowWin(countsCoins, "WIN : ", true);
        }

        public void ShowFreeSpin(int countSpin)
        {
            iShowWin(countSpin, "Free Spin : ", true);
        }

        void iShowWin(int countsCoins, string text, bool animState)
        {
            // Both public callers pass true, so the animator on goWin's object plays while its
            // mesh renderer is hidden; the false branch only reveals the win text.
            if (animState)
            {
                var animator = goWin.GetComponent<Animator>();
                goWin.enabled = false;
                animator.enabled = true;
            }
            else
            {
                txtWin.GetComponent<MeshRenderer>().enabled = true;
            }
            SetWin(text + countsCoins);
        }

        public void DisableWin()
        {
            // Reverses the animated state: the mesh renderer returns, the animator stops and the
            // win text is hidden.
            var animator = goWin.GetComponent<Animator>();
            goWin.enabled = true;
            animator.enabled = false;
            txtWin.GetComponent<MeshRenderer>().enabled = false;
        }
    }
}
