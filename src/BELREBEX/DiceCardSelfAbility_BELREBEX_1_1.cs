/*
 * A card that can be chosen only at emotion level 3 or higher, whose dice gain max value from the
 * target's Trialimprint.
 */
namespace BELREBEX
{
    public class DiceCardSelfAbility_BELREBEX_1_1 : DiceCardSelfAbilityBase
    {
        public override void BeforeRollDice(BattleDiceBehavior behavior)
        {
            BattleUnitModel battleUnitModel = this.card?.target;
            if (battleUnitModel != null)
            {
                BattleUnitBuf battleUnitBuf = battleUnitModel.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Trialimprint);
                if (battleUnitBuf != null && behavior != null)
                {
                    // Half the stack is added to max, rounded down by integer division: a stack of
                    // 7 gives +3, and a stack of 1 gives nothing.
                    behavior.ApplyDiceStatBonus(new LOR_DiceSystem.DiceStatBonus
                    {
                        max = battleUnitBuf.stack / 2
                    });
                }
            }
        }
        public override bool OnChooseCard(BattleUnitModel owner)
        {
            return owner.emotionDetail.EmotionLevel >= 3;
        }

        public override string[] Keywords => new string[]
        {
            "Trialimprint_buff"
        };
    }
}
