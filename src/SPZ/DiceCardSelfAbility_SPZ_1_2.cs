/*
 * The card's cost changes by -1 while the user's emotion level is 4 or higher, and by 0 otherwise.
 */
using LOR_DiceSystem;
using UnityEngine;

namespace SPZ
{
    public class DiceCardSelfAbility_SPZ_1_2 : DiceCardSelfAbilityBase
    {
        public override int GetCostAdder(BattleUnitModel unit, BattleDiceCardModel self)
		{
			int result = 0;
			if (unit.emotionDetail.EmotionLevel >= 4)
			{
				result = -1;
			}
			return result;
		}
    }
}
