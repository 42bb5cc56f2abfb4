/*
 * Exposes the jackpot text field assigned in the Inspector.
 */
using TMPro;
using UnityEngine;

public class JackpotView : MonoBehaviour
{
    [SerializeField] private TextMeshPro txtAllJackpot;

    public TextMeshPro textAllJackpot => txtAllJackpot;
}
