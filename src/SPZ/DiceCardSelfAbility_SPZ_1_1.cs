/*
 * When used, the card draws one card for its owner and restores 2 play points through
 * RecoverPlayPoint.
 */
using LOR_DiceSystem;
using UnityEngine;

namespace SPZ
{
    public class DiceCardSelfAbility_SPZ_1_1 : DiceCardSelfAbilityBase
    {
		public override void OnUseCard()
		{
			this.owner.allyCardDetail.DrawCards(1);
			this.owner.cardSlotDetail.RecoverPlayPoint(2);
		}
    }
}
