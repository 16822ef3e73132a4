/*
 * A card that exhausts itself and restores the third unit of the owner's faction to full health
 * and stagger, or adds an enemy unit when that unit is missing or dead. It then re-renders every
 * unit and reinitializes the battle UI.
 */
using BaseMod;
using HarmonyLib;

namespace Dralemex
{
    public class DiceCardSelfAbility_AN_1_2 : DiceCardSelfAbilityBase
    {


        public override void OnUseCard()
        {
            this.card.card.exhaust = true;
            BattleUnitModel battleUnitModel = null;
            try
            {
                // Index 2 is the third entry. With fewer units the list indexer throws, and the
                // empty catch leaves the unit null, which leads to the add-unit branch.
                battleUnitModel = BattleObjectManager.instance.GetList(owner.faction)[2];
            }
            catch
            {
            }
            if (battleUnitModel != null && !battleUnitModel.IsDead())
            {
                battleUnitModel.RecoverHP(battleUnitModel.MaxHp);
                if (battleUnitModel.turnState == BattleUnitTurnState.WAIT_CONTROL)
                {
                    battleUnitModel.turnState = BattleUnitTurnState.BREAK;
                }
                battleUnitModel.bufListDetail.RemoveBufAll(BufPositiveType.Negative);
                battleUnitModel.breakDetail.nextTurnBreak = false;
                battleUnitModel.breakDetail.RecoverBreakLife(1, false);
                // Stagger is restored using the restored unit's own default gauge.
                battleUnitModel.breakDetail.RecoverBreak(battleUnitModel.breakDetail.GetDefaultBreakGauge());
            }
            else
            {
                Singleton<StageController>.Instance.AddNewUnit(Faction.Enemy, Tools.MakeLorId(98606604), 2, -1);
            }
            int num = 0;
            foreach (BattleUnitModel battleUnitModel2 in BattleObjectManager.instance.GetList())
            {
                // Every unit, not just the restored one, gets its renderer slot reassigned in list
                // order.
                SingletonBehavior<UI.UICharacterRenderer>.Instance.SetCharacter(battleUnitModel2.UnitData.unitData, num++, true, false);
            }
            BattleObjectManager.instance.InitUI();
        }
    }
}
