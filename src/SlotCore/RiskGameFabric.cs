/*
 * Builds the risk-game controller that matches a RiskGame value, and packs bet settings into a
 * RiskData object. Each call to GetController creates a new controller instance. Values with no
 * case give null, so callers get no controller for them. GetRiskData only copies its arguments
 * into a new object, with Matches defaulting to 3.
 */
namespace SlotCore
{
	public class RiskGameFabric
	{
		public static IRiskGame GetController(RiskGame type)
		{
			// Stays null for any enum value not listed below, and that null is returned.
			IRiskGame result = null;
			switch (type)
			{
				case RiskGame.CARD:
					result = new RiskCardController();
					break;
         case RiskGame.CARD2:
            result = new RiskCard2Controller();
            break;
         case RiskGame.SAFE:
					result = new RiskSafeController();
					break;
				case RiskGame.MONKEY:
					result = new RiskMonkeyController();
					break;
				case RiskGame.KEKS:
					result = new RiskKeksController();
					break;
				case RiskGame.GNOME:
					result = new RiskGnomeController();
					break;
				case RiskGame.FRUIT:
					result = new RiskFruitCocktailController();
					break;
				// FRUIT and FRUIT2 both create the same controller type.
				case RiskGame.FRUIT2:
					result = new RiskFruitCocktailController();
					break;
				case RiskGame.HAUNTER:
					result = new RiskHaunterController();
					break;
            case RiskGame.GARAGE:
               result = new RiskGarageController();
               break;
            case RiskGame.DRINK:
               result = new RiskDrinkController();
               break;
            case RiskGame.ISLAND:
               result = new RiskIslandController();
               break;
         case RiskGame.SWEET:
               result = new RiskSweetLifeController();
               break;
         case RiskGame.CHUKCHA:
               result = new RiskChukchaController();
               break;
         case RiskGame.ClIMBER:
               result = new RiskClimberController();
               break;
         case RiskGame.PIRATE:
               result = new RiskPirateBarrelsController();
               break;
         case RiskGame.FAIRYLAND:
               result = new RiskFairyLandController();
               break;
         }
         return result;
		}

		/// <summary>
		/// Fills a new RiskData from the arguments, with no checks on their values.
		/// </summary>
		public static RiskData GetRiskData(RiskGame type, int totalBet, int lines, int betPerLine, int matches=3)
		{
			RiskData result = new RiskData();
			result.BetPerLine = betPerLine;
			result.CountLine = lines;
			result.TotalBet = totalBet;
         result.Matches = matches;
         return result;
		}
	}
}
