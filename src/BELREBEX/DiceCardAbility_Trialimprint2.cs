/*
 * On a successful attack the card's target gains 2 Trialimprint through GainBuf, so the cap and
 * immunity rules still apply.
 */
namespace BELREBEX
{
    public class DiceCardAbility_Trialimprint2 : DiceCardAbilityBase
    {


        public override void OnSucceedAttack()
        {
            BattleUnitBuf_Trialimprint.GainBuf(this.card.target, 2);
        }

        public override string[] Keywords => new string[]
        {
            "Trialimprint_buff"
        };
    }
}
