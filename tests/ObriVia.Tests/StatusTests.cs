/*
 * Tests for the mod's status buffs. Each test grants stacks through the buff's static GainBuf,
 * then drives the unit through OnRoundStart, OnUseCard, OnRoundEnd or the buff's own hooks. It
 * then checks hp, stacks, hand, play points or dice bonuses. Together the tests pin down stack
 * caps, the passives that raise or block those caps, and which statuses end at round end. The
 * Dimensionpositioning cases set stack directly to step through each level, and Roll passes a
 * slash die to BeforeRollDice to read what a buff adds.
 */
using System.Linq;
using BaseMod;
using BELREBEX;
using Dralemex;
using LOR_DiceSystem;
using Xunit;

namespace ObriVia.Tests
{
    public class StatusTests : ModTest
    {
        [Fact]
        public void Ecology()
        {
            BattleUnitModel unit = Unit();
            unit.hp = 50;
            BattleUnitBuf_Ecology.GainBuf(unit, 3);
            // The hook is called directly rather than through an attack, so hp only shows the
            // buff's own effect: with 3 stacks it goes from 50 to 53.
            Buf<BattleUnitBuf_Ecology>(unit).OnTakeDamageByAttack(null, 10);
            Assert.Equal(53, unit.hp);
            unit.OnRoundEnd();
            Assert.Null(Buf<BattleUnitBuf_Ecology>(unit));
        }

        [Fact]
        public void Trialimprint()
        {
            BattleUnitModel unit = Unit();
            BattleUnitBuf_Trialimprint.GainBuf(unit, 5);
            BattleUnitBuf_Trialimprint buf = Buf<BattleUnitBuf_Trialimprint>(unit);
            // With five stacks, damage and break damage both rise by 5, and a round end takes one
            // stack off.
            Assert.Equal(5, buf.GetDamageIncreaseRate());
            Assert.Equal(5, buf.GetBreakDamageIncreaseRate());
            unit.OnRoundEnd();
            Assert.Equal(4, buf.stack);
        }

        [Fact]
        public void Spacedisintegrate()
        {
            BattleUnitModel unit = Unit(maxHp: 200);
            unit.hp = 150;
            BattleUnitBuf_Spacedisintegrate.GainBuf(unit, 5);
            // With 5 stacks at 150 of 200 hp, the damage rate is 15.
            Assert.Equal(15, Buf<BattleUnitBuf_Spacedisintegrate>(unit).GetDamageIncreaseRate());
            // Adding 15 brings the stack to its cap of 20. At that count, round end takes 30 hp
            // and removes the buff, whereas 15 stacks do neither.
            BattleUnitBuf_Spacedisintegrate.GainBuf(unit, 15);
            unit.OnRoundEnd();
            Assert.Equal(120, unit.hp);
            Assert.Null(Buf<BattleUnitBuf_Spacedisintegrate>(unit));
        }

        [Fact]
        public void Dimensionpositioning()
        {
            BattleUnitModel unit = Unit(maxHp: 200);
            BattleUnitBuf_Dimensionpositioning.GainBuf(unit, 3);
            for (int i = 0; i < 2; i++)
            {
                // With 3 stacks, two slash cards before round end are expected to cost 30 of 200
                // hp. The new stack is only checked to fall within 1 to 7.
                unit.OnUseCard(Card(unit, null, null, BehaviourDetail.Slash));
            }
            unit.OnRoundEnd();
            Assert.Equal(170, unit.hp);
            Assert.InRange(BattleUnitBuf_Dimensionpositioning.GetBuf(unit), 1, 7);
        }

        [Fact]
        public void Energygather()
        {
            BattleUnitModel unit = Unit(passives: new PassiveAbility_900066007());
            // With passive 900066007, a gain of 9 stops at 4. The next round start turns the
            // status into card 988066012 in hand and removes it, after which stacks count from 1
            // again.
            BattleUnitBuf_energygather.GainBuf(unit, 9);
            Assert.Equal(4, Buf<BattleUnitBuf_energygather>(unit).stack);
            unit.OnRoundStart();
            Assert.Equal(Tools.MakeLorId(988066012), unit.allyCardDetail.GetHand().Single().GetID());
            Assert.Null(Buf<BattleUnitBuf_energygather>(unit));
            BattleUnitBuf_energygather.GainBuf(unit, 1);
            Assert.Equal(1, Buf<BattleUnitBuf_energygather>(unit).stack);
        }

        [Fact]
        public void StacksStopAtTheirCapsAndPassivesChangeThem()
        {
            BattleUnitModel plain = Unit();
            BattleUnitModel p007 = Unit(passives: new PassiveAbility_900066007());
            BattleUnitModel p014 = Unit(passives: new PassiveAbility_900066014());
            BattleUnitModel p036 = Unit(passives: new PassiveAbility_96660036());
            // Oversized gains show the plain caps of 30, 30, 20 and 7. Without passive 900066007,
            // energygather is not applied at all.
            BattleUnitBuf_Ecology.GainBuf(plain, 40);
            BattleUnitBuf_Trialimprint.GainBuf(plain, 40);
            BattleUnitBuf_Spacedisintegrate.GainBuf(plain, 40);
            BattleUnitBuf_Dimensionpositioning.GainBuf(plain, 9);
            BattleUnitBuf_energygather.GainBuf(plain, 1);
            Assert.Equal(30, Buf<BattleUnitBuf_Ecology>(plain).stack);
            Assert.Equal(30, Buf<BattleUnitBuf_Trialimprint>(plain).stack);
            Assert.Equal(20, Buf<BattleUnitBuf_Spacedisintegrate>(plain).stack);
            Assert.Equal(7, Buf<BattleUnitBuf_Dimensionpositioning>(plain).stack);
            Assert.Null(Buf<BattleUnitBuf_energygather>(plain));

            // Passive 900066007 lifts the Dimensionpositioning cap to 8 but blocks
            // Spacedisintegrate. 900066014 blocks Dimensionpositioning, and 96660036 blocks
            // Trialimprint.
            BattleUnitBuf_Dimensionpositioning.GainBuf(p007, 9);
            BattleUnitBuf_Spacedisintegrate.GainBuf(p007, 1);
            BattleUnitBuf_Dimensionpositioning.GainBuf(p014, 9);
            BattleUnitBuf_Trialimprint.GainBuf(p036, 1);
            Assert.Equal(8, Buf<BattleUnitBuf_Dimensionpositioning>(p007).stack);
            Assert.Null(Buf<BattleUnitBuf_Spacedisintegrate>(p007));
            Assert.Null(Buf<BattleUnitBuf_Dimensionpositioning>(p014));
            Assert.Null(Buf<BattleUnitBuf_Trialimprint>(p036));
        }

        [Fact]
        public void RoundEndsKeepOrEndStatusesByStack()
        {
            BattleUnitModel unit = Unit();
            // A single Trialimprint stack is gone after round end. Fifteen Spacedisintegrate
            // stacks stay and cost no hp.
            BattleUnitBuf_Trialimprint.GainBuf(unit, 1);
            BattleUnitBuf_Spacedisintegrate.GainBuf(unit, 15);
            unit.OnRoundEnd();
            Assert.Null(Buf<BattleUnitBuf_Trialimprint>(unit));
            Assert.Equal(15, Buf<BattleUnitBuf_Spacedisintegrate>(unit).stack);
            Assert.Equal(100, unit.hp);

            BattleUnitModel holder = Unit(passives: new PassiveAbility_900066007());
            BattleUnitBuf_Dimensionpositioning.GainBuf(holder, 3);
            // With passive 900066007, three slash cards leave hp at 100 and the stack at the
            // raised cap of 8.
            for (int i = 0; i < 3; i++)
            {
                holder.OnUseCard(Card(holder, null, null, BehaviourDetail.Slash));
            }
            holder.OnRoundEnd();
            Assert.Equal(100, holder.hp);
            Assert.Equal(8, BattleUnitBuf_Dimensionpositioning.GetBuf(holder));
            // The keyword id has no suffix at 8 stacks but ends in 1 at 1 stack.
            Assert.Equal("Dimensionpositioning", Buf<BattleUnitBuf_Dimensionpositioning>(holder).GetKeywordId());
            BattleUnitBuf_Dimensionpositioning.GainBuf(unit, 1);
            Assert.Equal("Dimensionpositioning1", Buf<BattleUnitBuf_Dimensionpositioning>(unit).GetKeywordId());
        }

        [Fact]
        public void DimensionpositioningStacksSwitchTheirEffects()
        {
            BattleUnitModel unit = Unit();
            BattleUnitBuf_Dimensionpositioning.GainBuf(unit, 1);
            BattleUnitBuf_Dimensionpositioning buf = Buf<BattleUnitBuf_Dimensionpositioning>(unit);
            unit.allyCardDetail.GetDeck().Add(new BattleDiceCardModel(Tools.MakeLorId(1)));
            unit.cardSlotDetail.PlayPoint = 3;
            // At stack 1, two round starts draw the single deck card and take play points from 3
            // to 2.
            unit.OnRoundStart();
            unit.OnRoundStart();
            Assert.Single(unit.allyCardDetail.GetHand());
            Assert.Equal(2, unit.cardSlotDetail.PlayPoint);

            // Setting stack directly skips GainBuf and its caps. At 2, a round start raises play
            // points from 0 to 3, and a 5-damage hit discards the drawn card and takes hp from 100
            // to 98.
            buf.stack = 2;
            unit.cardSlotDetail.PlayPoint = 0;
            unit.OnRoundStart();
            Assert.Equal(3, unit.cardSlotDetail.PlayPoint);
            buf.OnTakeDamageByAttack(null, 5);
            Assert.Empty(unit.allyCardDetail.GetHand());
            Assert.Equal(98, unit.hp);

            // At 3 the unit gains one speed die. At 4 that bonus is gone, a hit restores 1 hp (98
            // to 99), and slash break damage reduction is -2.
            buf.stack = 3;
            Assert.Equal(1, buf.SpeedDiceNumAdder());
            buf.stack = 4;
            buf.OnTakeDamageByAttack(null, 5);
            Assert.Equal(99, unit.hp);
            Assert.Equal(-2, buf.GetBreakDamageReduction(BehaviourDetail.Slash));
            Assert.Equal(0, buf.SpeedDiceNumAdder());

            buf.stack = 5;
            // At 5, a round start inflicts 1 Decay and slash dice gain 2 max. At 6, damage taken
            // drops by 2 and dice lose 3 damage.
            unit.OnRoundStart();
            Assert.Equal(1, unit.bufListDetail.GetActivatedBufList().Single(x => x.bufType == KeywordBuf.Decay).stack);
            Assert.Equal(2, Roll(buf).max);
            buf.stack = 6;
            Assert.Equal(2, buf.GetDamageReduction(null));
            Assert.Equal(-3, Roll(buf).dmg);
            buf.stack = 7;
            // At 7, a round start sets Hit hp resistance and Slash break resistance to Endure, and
            // dice gain a damage rate of 20.
            unit.OnRoundStart();
            Assert.Equal(AtkResist.Endure, unit.Book.GetResistHP(BehaviourDetail.Hit));
            Assert.Equal(AtkResist.Endure, unit.Book.GetResistBP(BehaviourDetail.Slash));
            Assert.Equal(20, Roll(buf).dmgRate);

            BattleUnitModel holder = Unit(passives: new PassiveAbility_900066007());
            // Only with passive 900066007 can the stack reach 8, where dice gain 1 min and 2 max.
            BattleUnitBuf_Dimensionpositioning.GainBuf(holder, 8);
            DiceStatBonus bonus = Roll(Buf<BattleUnitBuf_Dimensionpositioning>(holder));
            Assert.Equal((1, 2), (bonus.min, bonus.max));
        }

        private static DiceStatBonus Roll(BattleUnitBuf buf)
        {
            // A fresh slash die collects only what this buff adds in BeforeRollDice.
            BattleDiceBehavior die = new BattleDiceBehavior { Detail = BehaviourDetail.Slash };
            buf.BeforeRollDice(die);
            return die.StatBonus;
        }
    }
}
