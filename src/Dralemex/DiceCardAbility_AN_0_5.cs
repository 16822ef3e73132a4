/*
 * Right before damage is given, makes the hit's target immune to all three damage types for both
 * HP and stagger. On the successful attack, it puts that book back to its original resistances.
 */
namespace Dralemex
{
    public class DiceCardAbility_AN_0_5 : DiceCardAbilityBase
    {
        /// <summary>
        /// Remembers which unit had its resistances changed, so OnSucceedAttack restores only that
        /// unit and then clears the reference.
        /// </summary>
        private BattleUnitModel unitModel;

        public override void BeforeGiveDamage(BattleUnitModel target)
        {
            if (target != null)
            {
                unitModel = target;
                unitModel.Book.SetResistHP(LOR_DiceSystem.BehaviourDetail.Slash, AtkResist.Immune);
                unitModel.Book.SetResistHP(LOR_DiceSystem.BehaviourDetail.Penetrate, AtkResist.Immune);
                unitModel.Book.SetResistHP(LOR_DiceSystem.BehaviourDetail.Hit, AtkResist.Immune);
                unitModel.Book.SetResistBP(LOR_DiceSystem.BehaviourDetail.Slash, AtkResist.Immune);
                unitModel.Book.SetResistBP(LOR_DiceSystem.BehaviourDetail.Penetrate, AtkResist.Immune);
                unitModel.Book.SetResistBP(LOR_DiceSystem.BehaviourDetail.Hit, AtkResist.Immune);
            }
        }


        public override void OnSucceedAttack(BattleUnitModel target)
        {
            if (unitModel != null && unitModel == target)
            {
                unitModel.Book.SetOriginalResists();
                unitModel = null;
            }
        }
    }
}
