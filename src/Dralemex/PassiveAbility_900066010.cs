/*
 * Caps every incoming hit at 5% of the owner's max HP. At each round start it sets all three
 * resistances to Endure, then makes one random type Weak for both HP and stagger.
 */
using LOR_DiceSystem;

namespace Dralemex
{
    public class PassiveAbility_900066010 : PassiveAbilityBase
    {
        public override double ChangeDamage(BattleUnitModel attacker, double dmg)
        {
            double result;
            // Above the cap the base ChangeDamage is skipped: with 200 max HP, a 25-damage hit
            // becomes 10, while an 8-damage hit goes to the base method.
            if (dmg > this.owner.MaxHp * 0.05f)
            {
                result = this.owner.MaxHp * 0.05f;
            }
            else
            {
                result = base.ChangeDamage(attacker, dmg);
            }
            return result;
        }

        public override void OnRoundStart()
        {
            UpdateResist();
        }

        private void UpdateResist()
        {
            BehaviourDetail one = RandomUtil.SelectOne(new BehaviourDetail[]
            {
BehaviourDetail.Slash,
BehaviourDetail.Penetrate,
BehaviourDetail.Hit
            });
            // Everything is reset to Endure first, so the previous round's Weak type does not
            // stay.
            this.owner.Book.SetResistHP(BehaviourDetail.Slash, AtkResist.Endure);
            this.owner.Book.SetResistHP(BehaviourDetail.Penetrate, AtkResist.Endure);
            this.owner.Book.SetResistHP(BehaviourDetail.Hit, AtkResist.Endure);
            this.owner.Book.SetResistBP(BehaviourDetail.Slash, AtkResist.Endure);
            this.owner.Book.SetResistBP(BehaviourDetail.Penetrate, AtkResist.Endure);
            this.owner.Book.SetResistBP(BehaviourDetail.Hit, AtkResist.Endure);
            this.owner.Book.SetResistHP(one, AtkResist.Weak);
            this.owner.Book.SetResistBP(one, AtkResist.Weak);
        }
    }
}
