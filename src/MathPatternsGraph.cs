/*
 * Draws the cumulative coin balance across a run of math slot patterns onto a LineRenderer and
 * labels the start, highest and lowest balance and the total spin count. SetData computes each
 * pattern's net gain, scales the running total so the largest magnitude reaches MaxGrafY, and
 * spaces points along x in proportion to spins. SetPositionIndicator places a vertical marker over
 * the same x span.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MathPatternsGraph : MonoBehaviour
{
    public LineRenderer graphLine;
    public Text maxBalanceTxt;
    public Text minBalanceTxt;
    public Text startBalanceTxt;
    public Text spinsAmountTxt;
    public LineRenderer positionIndicator;
    public float MinGrafX;
    public float MaxGrafX = 16.5f;
    public float MaxGrafY = 1.8f;
    public float MinGrafY = -1.8f;
    
    public void SetData(List<MathSlotPattern> patterns, int betPerLine, int startBalance, int lines)
    {
        // The patterns list must be non-empty: both the first index and Max/Min throw otherwise.
        var totalSpinAmount = 0;
        float maxConv = patterns[0].Conversion, minConv = maxConv;
        var convThresholds = new List<float>();
        float currentConv = 0;

        for (var i = 0; i < patterns.Count; i++)
        {
            var pattern = patterns[i];
            totalSpinAmount += pattern.SpinAmount;
            // Net for one pattern is stake × (Conversion/100 − 1), where stake = betPerLine ×
            // lines × SpinAmount. With bet 1, 9 lines, 100 spins and Conversion 95, that is 855 −
            // 900 = −45, added to the running total.
            currentConv += betPerLine * lines * pattern.SpinAmount * pattern.Conversion / 100f - betPerLine * lines * pattern.SpinAmount;
            convThresholds.Add(currentConv);
        }

        maxConv = convThresholds.Max();
        minConv = convThresholds.Min();
        
        // One scale is used for both signs, so the curve stays centred on zero and the farther
        // extreme touches +MaxGrafY or −MaxGrafY.
        var maxValue = Mathf.Max(Mathf.Abs(maxConv), Mathf.Abs(minConv));
        var yPoints = new List<float>();
        var xPoints = new List<float>();
        // The leading origin point makes the point count one more than the pattern count, which is
        // why xPoints[i] is the previous x inside the loop.
        yPoints.Add(0);
        xPoints.Add(0);
        
        for (var i = 0; i < patterns.Count; i++)
        {
            var pattern = patterns[i];
            yPoints.Add(MaxGrafY * convThresholds[i] / maxValue);
            // Each step widens by the pattern's share of all spins, so the last x equals MaxGrafX.
            xPoints.Add(xPoints[i] + MaxGrafX * pattern.SpinAmount / (totalSpinAmount * 1f));
        }
        
        graphLine.positionCount = xPoints.Count;

        for (var i = 0; i < xPoints.Count; i++)
        {
            graphLine.SetPosition(i, new Vector3(xPoints[i], yPoints[i]));
        }
        
        spinsAmountTxt.text = totalSpinAmount.ToString();

        // The labels mirror the symmetric y scale around the start. With start 1000, max 300 and
        // min −50, the labels are 1300 and 700; with max 20 and min −200, they are 1200 and 800.
        var maxBP = Mathf.Abs(maxConv) > Mathf.Abs(minConv);
        var maxGraphBalance = (int) (!maxBP ? startBalance - minConv : startBalance + maxConv);
        var minGraphBalance = (int) (!maxBP ?  startBalance + minConv : startBalance - maxConv);

        // Keeps the larger value in the max label when the chosen extreme's sign would flip them.
        if (minGraphBalance > maxGraphBalance)
        {
            var temp = maxGraphBalance;
            maxGraphBalance = minGraphBalance;
            minGraphBalance = temp;
        }
        
        maxBalanceTxt.text = maxGraphBalance.ToString();
        minBalanceTxt.text = minGraphBalance.ToString();
        startBalanceTxt.text = startBalance.ToString(); 
    }

    /// <summary>
    /// position is a fraction of the x span: 0.5 puts the marker at half of MaxGrafX, running from
    /// MaxGrafY down to MinGrafY.
    /// </summary>
    public void SetPositionIndicator(float position)
    {
        var indicatorPosX = MaxGrafX * position;
        positionIndicator.SetPosition(0, new Vector3(indicatorPosX, MaxGrafY));
        positionIndicator.SetPosition(1, new Vector3(indicatorPosX, MinGrafY));
    }
}
