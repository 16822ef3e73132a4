/*
 * At each round start the owner draws until the hand holds six cards and then gains 1 Decay. From
 * emotion level 5, every die gets +1 min and +1 max, with the passive recorded in the card result
 * log.
 */
namespace Dralemex
{
    public class PassiveAbility_900066013 : PassiveAbilityBase
    {
        public override void BeforeRollDice(BattleDiceBehavior behavior)
        {
            if (this.owner.emotionDetail.EmotionLevel >= 5)
            {
                // The result log may be null; the dice bonus is applied either way.
                BattleCardTotalResult battleCardResultLog = this.owner.battleCardResultLog;
                if (battleCardResultLog != null)
                {
                    battleCardResultLog.SetPassiveAbility(this);
                }
                behavior.ApplyDiceStatBonus(new LOR_DiceSystem.DiceStatBonus
                {
                    max = 1,
                    min = 1
                });
            }
        }

        public override void OnRoundStart()
        {
            base.OnRoundStart();
            // With 6 or more cards in hand, drawCount is zero or negative and nothing is drawn;
            // with 2 cards, 4 are drawn.
            var handCount = this.owner.allyCardDetail.GetHand().Count;
            var drawCount = 6 - handCount;
            if (drawCount > 0)
            {
                this.owner.allyCardDetail.DrawCards(drawCount);
            }
            this.owner.bufListDetail.AddKeywordBufByCard(KeywordBuf.Decay, 1, this.owner);
        }
    }
}
