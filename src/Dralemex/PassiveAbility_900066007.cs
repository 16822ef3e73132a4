/*
 * Gives its owner three extra speed dice, or four from emotion level 3. From that level it also
 * adds +3 max and -1 min to every die and records the passive in the card result log. The statuses
 * here check for this passive to change their caps, their round-end stack and their keyword.
 */
using LOR_DiceSystem;

namespace Dralemex
{
    public class PassiveAbility_900066007 : PassiveAbilityBase
    {
        public override int SpeedDiceNumAdder()
        {
            var result = 3;
            if (this.owner.emotionDetail.EmotionLevel >= 3)
            {
                result++;
            }
            return result;
        }
        public override void BeforeRollDice(BattleDiceBehavior behavior)
        {
            if (this.owner.emotionDetail.EmotionLevel >= 3)
            {
                BattleCardTotalResult battleCardResultLog = this.owner.battleCardResultLog;
                if (battleCardResultLog != null)
                {
                    battleCardResultLog.SetPassiveAbility(this);
                }
                behavior.ApplyDiceStatBonus(new LOR_DiceSystem.DiceStatBonus
                {
                    max = 3,
                    min = -1
                });
            }
        }


    }
}
