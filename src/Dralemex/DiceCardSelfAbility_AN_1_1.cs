/*
 * Using the card hands PrintEffect to the owner's card result log as a use-card event. PrintEffect
 * creates one positive emotion coin and shows it on the battle emotion-coin UI.
 */
namespace Dralemex
{
    public class DiceCardSelfAbility_AN_1_1 : DiceCardSelfAbilityBase
    {
        public override void OnUseCard()
        {
            BattleCardTotalResult battleCardTotalResult = base.owner.battleCardResultLog;
            // Without a result log nothing is registered, so no coin is made.
            if (battleCardTotalResult == null)
            {
                return;
            }
            battleCardTotalResult.SetUseCardEvent(new BattleCardBehaviourResult.BehaviourEvent(this.PrintEffect));
            battleCardTotalResult.SetUseCardEvent(new BattleCardBehaviourResult.BehaviourEvent(this.PrintEffect));
        }



        private void PrintEffect()
        {
            // The value CreateEmotionCoin returns is the one passed on to the UI.
            int value = base.owner.emotionDetail.CreateEmotionCoin(EmotionCoinType.Positive, 1);
            SingletonBehavior<BattleManagerUI>.Instance.ui_battleEmotionCoinUI.OnAcquireCoin(base.owner, EmotionCoinType.Positive, value);

        }
    }
}
