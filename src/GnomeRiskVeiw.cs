/*
 * Adds hiding the arrow on each second-round item, cast to GnomeChestItem.
 */
using SlotCore;

public class GnomeRiskVeiw : ThimblesBaseRiskView {

	public void HideArrows() {
		_secondRoundItemsList.ForEach(item => {
			((GnomeChestItem)item).HideArrow();
		});
	}
}
