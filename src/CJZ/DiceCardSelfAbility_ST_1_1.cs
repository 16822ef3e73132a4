/*
 * When the card is used, this runs the base handling, then calls BattleUnitBuf_Ecology.GainBuf
 * with 2 for the card's owner, and it lists Ecology_buff as its only keyword.
 */
using LOR_DiceSystem;
using UnityEngine;
using BELREBEX;
namespace CJZ
{
    public class DiceCardSelfAbility_ST_1_1 : DiceCardSelfAbilityBase
    {
        public override void OnUseCard()
        {
            base.OnUseCard();
            BattleUnitBuf_Ecology.GainBuf(this.owner, 2);
        }
        public override string[] Keywords
        {
            get
            {
                return new string[] { "Ecology_buff" };
            }
        }
    }
}
