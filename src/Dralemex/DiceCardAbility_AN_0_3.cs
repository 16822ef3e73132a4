/*
 * Each successful hit adds 2 Spacedisintegrate, so eight such hits reach the round-end burst
 * threshold of 16.
 */
namespace Dralemex
{
    public class DiceCardAbility_AN_0_3 : DiceCardAbilityBase
    {


        public override void OnSucceedAttack(BattleUnitModel target)
        {
            BattleUnitBuf_Spacedisintegrate.GainBuf(target, 2);
        }

        public override string[] Keywords => new string[]
        {
            "Spacedisintegrate_Keyword"
        };
    }
}
