/*
 * View that holds only the OK button its controller listens to.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class AdsNotAvailableWindow : BaseWindow
{
    public Button buttonOK;
}
