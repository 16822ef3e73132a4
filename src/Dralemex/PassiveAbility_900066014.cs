/*
 * On death, removes Dimensionpositioning from every living unit. At round end it makes the owner
 * die once no other ally is alive, and it reports a break damage reduction of 5.
 */
namespace Dralemex
{
    public class PassiveAbility_900066014 : PassiveAbilityBase
    {
        public override void OnDie()
        {

            foreach (BattleUnitModel unit in BattleObjectManager.instance.GetAliveList(false))
            {

                // A gain of -9 exceeds any stack Add keeps, so each instance drops below zero and
                // is destroyed; units without one get a new instance that is destroyed at once.
                BattleUnitBuf_Dimensionpositioning.GainBuf(unit, -9);
            }
        }

        public override void OnRoundEnd()
        {
            bool exists = BattleObjectManager.instance.GetAliveList(base.owner.faction).Exists((BattleUnitModel x) => x != base.owner);
            if (!exists)
            {
                base.owner.Die();
            }
        }



        public override int GetBreakDamageReduction(BattleDiceBehavior behavior)
        {
            return 5;
        }
    }
}
