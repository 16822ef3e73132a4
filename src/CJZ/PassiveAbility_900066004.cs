/*
 * Passive that adds one speed die, or two from emotion level 3, and raises each die's maximum roll
 * by the number of living units in the owner's faction.
 */
using LOR_DiceSystem;
using UnityEngine;
namespace CJZ
{
    public class PassiveAbility_900066004 : PassiveAbilityBase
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
			// For example, three living units give max +3; a count of 0 applies no bonus.
			int count = BattleObjectManager.instance.GetAliveList(owner.faction).Count;
			if (count > 0)
			{

				behavior.ApplyDiceStatBonus(new DiceStatBonus
				{
					max = count
				});
			}
		}
	}
}
