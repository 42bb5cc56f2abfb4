/*
 * Declares a risk view that keeps every behaviour of ThimblesBaseRiskView unchanged.
 */
using SlotCore;
using UnityEngine;

public class DrinkRiskView : ThimblesBaseRiskView {
}
