/*
 * Each successful hit adds 10 Spacedisintegrate, so two hits reach the cap of 20 and pass the
 * burst threshold of 16.
 */
namespace Dralemex
{
    public class DiceCardAbility_AN_0_4 : DiceCardAbilityBase
    {


        public override void OnSucceedAttack(BattleUnitModel target)
        {
            BattleUnitBuf_Spacedisintegrate.GainBuf(target, 10);
        }

        public override string[] Keywords => new string[]
        {
            "Spacedisintegrate_Keyword"
        };
    }
}
