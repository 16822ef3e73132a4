/*
 * Links energygather and Dimensionpositioning. The owner gains energygather at wave start and at
 * every round start. Using card 988066012 adds 8 Dimensionpositioning to every living unit. Either
 * a full energygather stack or any Dimensionpositioning on the owner gives all living opponents a
 * status that nullifies being untargetable until round end.
 */
using System.Collections.Generic;
using BaseMod;

namespace Dralemex
{
    public class PassiveAbility_900066011 : PassiveAbilityBase
    {
        public override void OnWaveStart()
        {
            BattleUnitBuf_energygather.GainBuf(this.owner, 2);
        }

        public override void OnUseCard(BattlePlayingCardDataInUnitModel curCard)
        {
            base.OnUseCard(curCard);
            if (curCard.card.GetID() == Tools.MakeLorId(988066012))
            {
                foreach (BattleUnitModel unit in BattleObjectManager.instance.GetAliveList(false))
                {

                    // A gain of 8 lands at each unit's own cap: 7 normally, 8 with
                    // PassiveAbility_900066007, and 0 and destroyed with PassiveAbility_900066014.
                    BattleUnitBuf_Dimensionpositioning.GainBuf(unit, 8);
                }
            }

        }

        public override void OnRoundStart()
        {
            // Both statuses are found before the gain below; the gain changes the same instance,
            // so the energygather check sees the stack after it.
            BattleUnitBuf buff = base.owner.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_energygather);
            BattleUnitBuf buff2 = base.owner.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Dimensionpositioning);
            BattleUnitBuf_energygather.GainBuf(this.owner, 1);
            if (buff != null && buff.stack >= 4)
            {
                List<BattleUnitModel> list2 = BattleObjectManager.instance.GetAliveList_opponent(owner.faction);
                foreach (BattleUnitModel battleUnitModel in list2)
                {
                    battleUnitModel.bufListDetail.AddBuf(new BattleUnitBuf_Targetable());
                }
            }
            if (buff2 != null && buff2.stack >= 1)
            {
                // Holding Dimensionpositioning costs 4 energygather. With less than 4, the stack
                // drops to zero or below and the status is destroyed.
                BattleUnitBuf_energygather.GainBuf(this.owner, -4);
                List<BattleUnitModel> list2 = BattleObjectManager.instance.GetAliveList_opponent(owner.faction);
                foreach (BattleUnitModel battleUnitModel in list2)
                {
                    battleUnitModel.bufListDetail.AddBuf(new BattleUnitBuf_Targetable());
                }
            }
        }

        /// <summary>
        /// A status that returns true from NullifyNotTargetable and destroys itself at round end;
        /// each trigger adds a new one to every opponent.
        /// </summary>
        public class BattleUnitBuf_Targetable : BattleUnitBuf
        {
            public override bool NullifyNotTargetable()
            {
                return true;
            }

            public override void OnRoundEnd()
            {
                Destroy();
            }
        }
    }
}
