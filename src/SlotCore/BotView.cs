using TMPro;
using UnityEngine;

namespace SlotCore
{
    /// <summary>
    /// Bottom bar of a slot: the spin, autospin, lines, bet, max bet and gamble buttons, and the lines,
    /// bet, total bet and win texts.
    /// </summary>
    public class BotView : MonoBehaviour
    {
        [SerializeField] SlotButton btnSpin;
        [SerializeField] SlotButton btnAutoSpin;
        [SerializeField] SlotButton btnLines;
        [SerializeField] SlotButton btnBet;
        [SerializeField] SlotButton btnMaxBet;
        [SerializeField] SlotButton btnRisk;

        [SerializeField] TextMeshPro txtLines;
        [SerializeField] TextMeshPro txtBet;
        [SerializeField] TextMeshPro txtTotalBet;
        [SerializeField] TextMeshPro txtWin;

        public SlotButton buttonSpin { get { return btnSpin; } }

        public SlotButton buttonAutoSpin { get { return btnAutoSpin; } }

        public SlotButton buttonLines { get { return btnLines; } }

        public SlotButton buttonBet { get { return btnBet; } }

        public SlotButton buttonMaxBet { get { return btnMaxBet; } }

        /// <summary>Gambles the last win with the slot's risk game.</summary>
        public SlotButton buttonRisk { get { return btnRisk; } }

        /// <summary>
        /// Shows the lines, the bet per line and their product, for example 9, 2 and 18.
        /// </summary>
        public void SetBet(int lines, int bet)
        {
            txtLines.text = lines.ToString();
            txtBet.text = bet.ToString();
            txtTotalBet.text = (lines * bet).ToString();
        }

        public void SetWin(string win)
        {
            txtWin.text = win;
        }
    }
}
