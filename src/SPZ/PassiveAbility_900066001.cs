/*
 * Passive that grants one extra speed die, or two from emotion level 3. From level 3, each attack
 * die also gets +1 power before rolling, and the passive is marked in the owner's result log when
 * that log exists.
 */
using LOR_DiceSystem;
using UnityEngine;

namespace SPZ
{
    public class PassiveAbility_900066001 : PassiveAbilityBase
    {
        public override int SpeedDiceNumAdder()
        {
			int num = 1;
			if (owner.emotionDetail.EmotionLevel >= 3)
			{
				num++;
			}
			return num;
		}
		public override void BeforeRollDice(BattleDiceBehavior behavior)
		{
			if (owner.emotionDetail.EmotionLevel >= 3)
			{
				if (base.IsAttackDice(behavior.Detail))
				{
					BattleCardTotalResult battlecardtotalresult = owner.battleCardResultLog;
					if (battlecardtotalresult != null)
					{
						battlecardtotalresult.SetPassiveAbility(this);
					}
					behavior.ApplyDiceStatBonus(new DiceStatBonus
					{
						power = 1
					});
				}
			}
		}

	}
}
