/*
 * Toggles an optional second-round promo sprite: hidden when the regular game starts, shown when
 * the super game starts, and skipped if unassigned.
 */
using SlotCore;
using UnityEngine;

public class KeksRiskView : ThimblesBaseRiskView {

	[SerializeField] SpriteRenderer _secondRoundPromo;

	public override void StartGame() {
		base.StartGame();
		if (NullUtil.IsNotNull(_secondRoundPromo)) {
			_secondRoundPromo.gameObject.SetActive(false);
		}
	}

	public override void StartSuperGame() {
		base.StartSuperGame();
		if (NullUtil.IsNotNull(_secondRoundPromo)) {
			_secondRoundPromo.gameObject.SetActive(true);
		}
	}

}
