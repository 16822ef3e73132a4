/*
 * Reports immunity to Buf damage on top of the base rules. At a round end at emotion level 5 or
 * higher, it drops the level by one and resets emotion, so level 5 becomes 4.
 */
namespace Dralemex
{
    public class PassiveAbility_900066008 : PassiveAbilityBase
    {
        public override bool IsImmuneDmg(DamageType type, KeywordBuf keyword = KeywordBuf.None)
        {
            return type == DamageType.Buf || base.IsImmuneDmg(type, keyword);
        }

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
