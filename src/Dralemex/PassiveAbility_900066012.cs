/*
 * At a round end at emotion level 5 or higher, the owner drops one level and emotion is reset, so
 * level 5 becomes 4.
 */
namespace Dralemex
{
    public class PassiveAbility_900066012 : PassiveAbilityBase
    {
        public override void OnRoundEnd()
        {
            if (this.owner.emotionDetail.EmotionLevel >= 5)
            {
                this.owner.emotionDetail.SetEmotionLevel(this.owner.emotionDetail.EmotionLevel - 1);
                this.owner.emotionDetail.Reset();
            }
        }
    }
}
