/*
 * Declares no members, so all its behaviour comes from ThimblesBaseRiskView.
 */
using SlotCore;

public class MonkeyRiskView : ThimblesBaseRiskView {
}
