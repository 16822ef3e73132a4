/*
 * On winning a clash, this marks the passive in the owner's card result log when one exists, then
 * restores 3 HP and 3 break to the owner.
 */
using LOR_DiceSystem;
using UnityEngine;
namespace CJZ
{
    public class PassiveAbility_900066006 : PassiveAbilityBase
    {
        public override void OnWinParrying(BattleDiceBehavior behavior)
        {
			BattleCardTotalResult battlecardtotalresult = owner.battleCardResultLog;
			if (battlecardtotalresult != null)
			{
				battlecardtotalresult.SetPassiveAbility(this);
			}
			owner.RecoverHP(3);
			owner.breakDetail.RecoverBreak(3);
		}
	}
}
