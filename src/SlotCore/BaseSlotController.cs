namespace SlotCore
{
	/// <summary>
	/// Common part of the slot, bonus slot and safe game controllers: the slot, its model and the
	/// balance the game plays from.
	/// </summary>
	public abstract class BaseSlotController
	{
		protected Slot _mainSlot;
		protected SlotModel _modelGame;
		protected IGame _currentBalance;

		public virtual void Initizalization(SlotDataController data, object slotView, string sceneName = null)
		{
			_mainSlot = data.slot;
			_modelGame = data.modelGame;
			_currentBalance = data.balance;
		}

		public virtual void StartGame()
		{
		}

		public virtual void CloseGame(bool redirectToLobby = true)
		{
		}
	}
}
