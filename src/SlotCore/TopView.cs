/*
 * Holds the top bar's buttons, jackpot view, level text and bank text, and exposes them through
 * read-only properties so other code can attach handlers and update values without replacing the
 * Inspector references.
 */
using TMPro;
using SlotCore;
using UnityEngine;
using UnityEngine.UI;

namespace SlotCore
{
    public class TopView : MonoBehaviour
    {
        [SerializeField] SlotButton btnShop;
        [SerializeField] SlotButton btnLobby;
        [SerializeField] SlotButton btnSetting;
        [SerializeField] SlotButton btnInfo;
        [SerializeField] SlotButton btnBonus;

        [SerializeField] JackpotView jackpot;
        [SerializeField] ProgressBar viewProgress;

        [SerializeField] UnityEngine.UI.Text txtCurrentLevel;

        [SerializeField] TextMeshPro txtBank;

        public SlotButton buttonShop { get { return btnShop; } }

        public SlotButton buttonLobby { get { return btnLobby; } }

        public SlotButton buttonSetting { get { return btnSetting; } }

        public SlotButton buttonInfo { get { return btnInfo; } }

        public SlotButton buttonBonus { get { return btnBonus; } }

        public JackpotView jackpotView { get { return jackpot; } }

        public TextMeshPro textBank { get { return txtBank; } }

        /// <summary>
        /// The label becomes "Level " plus the number, so 7 gives "Level 7", and progress goes
        /// unchanged to the progress bar.
        /// </summary>
        public void ShowProgress(int level, float progress)
        {
            txtCurrentLevel.text = "Level " + level;
            viewProgress.SetProcent(progress);
        }
    }
}
