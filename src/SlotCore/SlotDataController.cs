/*
 * Plain data holder that bundles a slot's objects, model, balance and screen mode. Scene, risk
 * game, bonus game and blur animator are optional.
 */
namespace SlotCore
{
	/// <summary>
	/// What a slot scene hands to its controller.
	/// </summary>
	public class SlotDataController
	{
		public Slot slot;
		public SlotModel modelGame;
		public IGame balance;
		public ScreenMode mode;
		public Scenes scene;
		public RiskGame risk;
		public RiskGame bonusGame;
		public SlotBlurAnimator blurAnimator;

		/// <summary>
		/// Omitted arguments become Scenes.None, RiskGame.NONE and a null blur animator; the fields
		/// stay public and can be changed after construction.
		/// </summary>
		public SlotDataController(Slot slot, SlotModel modelGame, IGame balance, ScreenMode mode, Scenes scene = Scenes.None,
			RiskGame risk = RiskGame.NONE, RiskGame bonusGame = RiskGame.NONE, SlotBlurAnimator blurAnimator = null)
		{
			this.slot = slot;
			this.modelGame = modelGame;
			this.balance = balance;
			this.mode = mode;
			this.scene = scene;
			this.risk = risk;
			this.bonusGame = bonusGame;
			this.blurAnimator = blurAnimator;
		}
	}
}
