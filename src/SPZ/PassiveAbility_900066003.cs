/*
 * On winning a clash, this marks the passive in the owner's card result log if one is present,
 * then restores 2 HP and 2 break to the owner.
 */
using LOR_DiceSystem;
using UnityEngine;

namespace SPZ
{
    public class PassiveAbility_900066003 : PassiveAbilityBase
    {
        public override void OnWinParrying(BattleDiceBehavior behavior)
		{
			BattleCardTotalResult battlecardtotalresult = owner.battleCardResultLog;
			if (battlecardtotalresult != null)
			{
				battlecardtotalresult.SetPassiveAbility(this);
			}
			owner.RecoverHP(2);
			owner.breakDetail.RecoverBreak(2);
		}
    }
}
