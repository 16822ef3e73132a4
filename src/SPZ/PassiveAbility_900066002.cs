/*
 * Whenever the owner uses a card, this attaches a new DiceCardAbility_Trialimprint_hit to every
 * attack die of that card; a null card is skipped.
 */
using LOR_DiceSystem;
using UnityEngine;
using BELREBEX;

namespace SPZ
{
    public class PassiveAbility_900066002 : PassiveAbilityBase
    {
        public override void OnUseCard(BattlePlayingCardDataInUnitModel curCard)
        {
            base.OnUseCard(curCard);
            if (curCard != null)
            {
                curCard.ApplyDiceAbility(DiceMatch.AllAttackDice, new DiceCardAbility_Trialimprint_hit());
            }
        }
    }
}
