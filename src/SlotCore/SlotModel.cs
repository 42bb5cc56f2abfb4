namespace SlotCore
{
	/// <summary>
	/// Line and bet limits of a slot.
	/// </summary>
	public class SlotModel
	{
		public int MaxLine { get; set; }
		public int MinLine { get; set; }
		public int StepLine { get; set; }
		public int[] BetsList { get; set; }
	}
}
