/*
 * At each round start the owner draws until the hand holds six cards and then gains 1 Decay. From
 * emotion level 5, each die gets -1 max and +2 min, recorded in the result log.
 */
namespace Dralemex
{
    public class PassiveAbility_900066009 : PassiveAbilityBase
    {
        public override void OnRoundStart()
        {
            base.OnRoundStart();
            var handCount = this.owner.allyCardDetail.GetHand().Count;
            // Three cards in hand means three are drawn; six or more means none. The Decay below
            // is added either way.
            var drawCount = 6 - handCount;
            if (drawCount > 0)
            {
                this.owner.allyCardDetail.DrawCards(drawCount);
            }
            this.owner.bufListDetail.AddKeywordBufByCard(KeywordBuf.Decay, 1, this.owner);
        }

        public override void BeforeRollDice(BattleDiceBehavior behavior)
        {
            if (this.owner.emotionDetail.EmotionLevel >= 5)
            {
                BattleCardTotalResult battleCardResultLog = this.owner.battleCardResultLog;
                if (battleCardResultLog != null)
                {
                    battleCardResultLog.SetPassiveAbility(this);
                }
                behavior.ApplyDiceStatBonus(new LOR_DiceSystem.DiceStatBonus
                {
                    max = -1,
                    min = 2
                });
            }
        }
    }
}
