/*
 * Each successful hit adds 1 Spacedisintegrate to the target through GainBuf, so the cap of 20
 * still applies.
 */
namespace Dralemex
{
    public class DiceCardAbility_AN_0_2 : DiceCardAbilityBase
    {


        public override void OnSucceedAttack(BattleUnitModel target)
        {
            BattleUnitBuf_Spacedisintegrate.GainBuf(target, 1);
        }

        public override string[] Keywords => new string[]
        {
            "Spacedisintegrate_Keyword"
        };
    }
}
