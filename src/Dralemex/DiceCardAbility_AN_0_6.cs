/*
 * Losing a clash adds 2 to the max value of the card's next die.
 */
namespace Dralemex
{
  public class DiceCardAbility_AN_0_6 : DiceCardAbilityBase
    {
        public override void OnLoseParrying()
        {
            this.card.AddDiceMaxValue(DiceMatch.NextDice, 2);
        }
    }
}
