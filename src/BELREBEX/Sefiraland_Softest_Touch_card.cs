/*
 * Two dice-card abilities that, on a successful attack, call BattleUnitBuf_Trialimprint.GainBuf
 * with 1 on the card's target.
 */
using UnityEngine;
using LOR_DiceSystem;

namespace BELREBEX
{
    public class DiceCardAbility_BELREBEX_0_1 : DiceCardAbilityBase
    {
        public override void OnSucceedAttack()
        {
            BattleUnitBuf_Trialimprint.GainBuf(card.target, 1);
        }

        public override string[] Keywords
        {
            get
            {
                // Returns a fresh array on each read.
                string[] Keywords = { "Trialimprint_buff" };
                return Keywords;
            }
        }
    }
    public class DiceCardAbility_Trialimprint_hit : DiceCardAbilityBase
    {
        public override void OnSucceedAttack()
        {
            // Only Hit dice apply it; other attack details add nothing, and no Keywords are
            // declared here.
            if (this.behavior.Detail == BehaviourDetail.Hit)
            {
                BattleUnitBuf_Trialimprint.GainBuf(card.target, 1);
            }
        }
    }
}
