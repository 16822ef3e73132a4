/*
 * A successful hit calls LoseWhenStartRound(1) on the target and gives the attacker back one play
 * point.
 */
namespace Dralemex
{
    public class DiceCardAbility_AN_0_1 : DiceCardAbilityBase
    {

        public override void OnSucceedAttack(BattleUnitModel target)
        {
            target.cardSlotDetail.LoseWhenStartRound(1);
            base.owner.cardSlotDetail.RecoverPlayPoint(1);
        }
    }
}
