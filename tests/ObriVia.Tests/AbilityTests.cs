/*
 * Drives single hooks of the BELREBEX, CJZ and SPZ abilities and passives on units and cards built
 * with the ModTest helpers Unit, Card and Buf, then asserts the buff stacks, die bonuses, hand,
 * light points or hp that result. Units made without Faction.Enemy share one side, and the
 * ally-counting and healing passives are checked against exactly the units each test creates
 * before the hook runs. Emotion-level thresholds are gathered in EmotionThresholds, and the cases
 * where a bonus must not apply are in the last two tests.
 */
using BaseMod;
using BELREBEX;
using CJZ;
using LOR_DiceSystem;
using SPZ;
using Xunit;

namespace ObriVia.Tests
{
    /// <summary>The BELREBEX, CJZ and SPZ dice and card abilities and passives.</summary>
    public class AbilityTests : ModTest
    {
        [Fact]
        public void TrialimprintOnHit()
        {
            BattleUnitModel target = Unit(Faction.Enemy);
            BattlePlayingCardDataInUnitModel card = Card(Unit(), target, null, BehaviourDetail.Hit);
            // Each of the three abilities fires once on a Hit die; only their total of 4
            // Trialimprint stacks is checked, not each ability's share.
            card.dice[0].AddAbility(new DiceCardAbility_Trialimprint2()).OnSucceedAttack();
            card.dice[0].AddAbility(new DiceCardAbility_BELREBEX_0_1()).OnSucceedAttack();
            card.dice[0].AddAbility(new DiceCardAbility_Trialimprint_hit()).OnSucceedAttack();
            Assert.Equal(4, Buf<BattleUnitBuf_Trialimprint>(target).stack);
        }

        [Fact]
        public void BELREBEX_1_1()
        {
            BattleUnitModel target = Unit(Faction.Enemy);
            // Seven Trialimprint stacks on the target give the Slash die +3 max; no other stack
            // count is tried here.
            BattleUnitBuf_Trialimprint.GainBuf(target, 7);
            BattlePlayingCardDataInUnitModel card = Card(Unit(), target, new DiceCardSelfAbility_BELREBEX_1_1(), BehaviourDetail.Slash);
            card.cardAbility.BeforeRollDice(card.dice[0]);
            Assert.Equal(3, card.dice[0].StatBonus.max);
        }

        [Fact]
        public void ST_1_1()
        {
            BattleUnitModel user = Unit();
            user.OnUseCard(Card(user, null, new DiceCardSelfAbility_ST_1_1()));
            Assert.Equal(2, Buf<BattleUnitBuf_Ecology>(user).stack);
        }

        [Fact]
        public void SPZ_1_1()
        {
            BattleUnitModel user = Unit();
            // The deck holds one card, so a hand of one proves a draw but cannot tell one draw
            // from more; light points are checked as a fixed 2.
            user.allyCardDetail.GetDeck().Add(new BattleDiceCardModel(Tools.MakeLorId(1)));
            user.OnUseCard(Card(user, null, new DiceCardSelfAbility_SPZ_1_1()));
            Assert.Single(user.allyCardDetail.GetHand());
            Assert.Equal(2, user.cardSlotDetail.PlayPoint);
        }

        [Fact]
        public void SPZ_1_2()
        {
            BattleUnitModel user = Unit();
            // At level 4 the cost drops by one; EmotionThresholds expects no change at level 3, so
            // the step lies between 3 and 4.
            user.emotionDetail.SetEmotionLevel(4);
            Assert.Equal(-1, new DiceCardSelfAbility_SPZ_1_2().GetCostAdder(user, null));
        }

        [Fact]
        public void Passive900066001()
        {
            BattleUnitModel unit = Unit(passives: new PassiveAbility_900066001());
            unit.emotionDetail.SetEmotionLevel(3);
            // The passive must find a result log to record into; the last assertion reads the
            // passive back out of it.
            unit.battleCardResultLog = new BattleCardTotalResult();
            BattleDiceBehavior die = new BattleDiceBehavior { Detail = BehaviourDetail.Penetrate };
            unit.passiveDetail.PassiveList[0].BeforeRollDice(die);
            // At level 3 a Penetrate die gains +1 power and the unit two extra speed dice;
            // EmotionThresholds expects 0 power and one speed die at level 2.
            Assert.Equal(2, unit.passiveDetail.PassiveList[0].SpeedDiceNumAdder());
            Assert.Equal(1, die.StatBonus.power);
            Assert.Same(unit.passiveDetail.PassiveList[0], Assert.Single(unit.battleCardResultLog.passives));
        }

        [Fact]
        public void Passive900066002()
        {
            BattleUnitModel user = Unit(passives: new PassiveAbility_900066002());
            BattlePlayingCardDataInUnitModel card = Card(user, Unit(Faction.Enemy), null, BehaviourDetail.Hit, BehaviourDetail.Guard);
            user.OnUseCard(card);
            // Only the Hit die receives an ability, exactly one Trialimprint_hit; the Guard die
            // gets none.
            Assert.IsType<DiceCardAbility_Trialimprint_hit>(Assert.Single(card.dice[0].abilityList));
            Assert.Empty(card.dice[1].abilityList);
        }

        [Fact]
        public void Passives900066003And900066006()
        {
            BattleUnitModel two = Unit(passives: new PassiveAbility_900066003());
            BattleUnitModel three = Unit(passives: new PassiveAbility_900066006());
            foreach (BattleUnitModel unit in new[] { two, three })
            {
                unit.hp = unit.breakDetail.breakGauge = 50;
                unit.passiveDetail.PassiveList[0].OnWinParrying(null);
            }
            // From 50, a won parry adds 2 hp and 2 stagger for 900066003, and 3 of each for
            // 900066006.
            Assert.Equal((52, 52), (two.hp, two.breakDetail.breakGauge));
            Assert.Equal((53, 53), (three.hp, three.breakDetail.breakGauge));
        }

        [Fact]
        public void Passive900066004()
        {
            BattleUnitModel unit = Unit(passives: new PassiveAbility_900066004());
            // The holder has one living ally, a dead one at index 2 and one enemy; +2 max and one
            // extra speed die are expected for this mix only.
            Unit(index: 1);
            Unit(index: 2).Die();
            Unit(Faction.Enemy);
            BattleDiceBehavior die = new BattleDiceBehavior();
            unit.passiveDetail.PassiveList[0].BeforeRollDice(die);
            Assert.Equal(2, die.StatBonus.max);
            Assert.Equal(1, unit.passiveDetail.PassiveList[0].SpeedDiceNumAdder());
        }

        [Fact]
        public void Passive900066005()
        {
            BattleUnitModel healer = Unit(passives: new PassiveAbility_900066005());
            BattleUnitModel[] allies = { Unit(index: 1), Unit(index: 2), Unit(index: 3) };
            BattleUnitModel enemy = Unit(Faction.Enemy);
            foreach (BattleUnitModel unit in new[] { healer, allies[0], allies[1], allies[2], enemy })
            {
                unit.hp = 50;
            }
            healer.RecoverHP(10);
            Assert.Equal(60, healer.hp);
            // Two of the three living allies reach 60; the count is asserted, not which two, while
            // the healer gets its own 10 and the enemy keeps 50.
            Assert.Equal(2, System.Array.FindAll(allies, x => x.hp == 60).Length);
            Assert.Equal(50, enemy.hp);
        }

        [Fact]
        public void EmotionThresholds()
        {
            BattleUnitModel unit = Unit(passives: new PassiveAbility_900066001());
            unit.emotionDetail.SetEmotionLevel(2);
            BattleDiceBehavior die = new BattleDiceBehavior { Detail = BehaviourDetail.Slash };
            unit.passiveDetail.PassiveList[0].BeforeRollDice(die);
            Assert.Equal(0, die.StatBonus.power);
            Assert.Equal(1, unit.passiveDetail.PassiveList[0].SpeedDiceNumAdder());
            // BELREBEX_1_1 can be chosen at level 3 but not at level 2.
            Assert.False(new DiceCardSelfAbility_BELREBEX_1_1().OnChooseCard(unit));
            unit.emotionDetail.SetEmotionLevel(3);
            Assert.True(new DiceCardSelfAbility_BELREBEX_1_1().OnChooseCard(unit));
            // A passive given its owner directly, without being added to the unit, still yields
            // two extra speed dice at level 3.
            Assert.Equal(2, new PassiveAbility_900066004 { owner = unit }.SpeedDiceNumAdder());
            Assert.Equal(0, new DiceCardSelfAbility_SPZ_1_2().GetCostAdder(unit, null));
        }

        [Fact]
        public void OnlyTheRightDiceAndTargetsGainBonuses()
        {
            BattleUnitModel target = Unit(Faction.Enemy);
            BattlePlayingCardDataInUnitModel card = Card(Unit(), target, new DiceCardSelfAbility_BELREBEX_1_1(), BehaviourDetail.Slash, BehaviourDetail.Evasion);
            // Trialimprint_hit on a Slash die leaves no Trialimprint, unlike the Hit die in
            // TrialimprintOnHit.
            card.dice[0].AddAbility(new DiceCardAbility_Trialimprint_hit()).OnSucceedAttack();
            Assert.Null(Buf<BattleUnitBuf_Trialimprint>(target));

            card.owner.emotionDetail.SetEmotionLevel(3);
            // At level 3, where a Penetrate die gets +1 power, an Evasion die gains none.
            new PassiveAbility_900066001 { owner = card.owner }.BeforeRollDice(card.dice[1]);
            Assert.Equal(0, card.dice[1].StatBonus.power);

            // With the target cleared, BELREBEX_1_1 must add no max and must not throw.
            card.target = null;
            card.cardAbility.BeforeRollDice(card.dice[0]);
            Assert.Equal(0, card.dice[0].StatBonus.max);
        }

        [Fact]
        public void HealsOnlyTheLivingAlliesThereAre()
        {
            BattleUnitModel healer = Unit(passives: new PassiveAbility_900066005());
            BattleUnitModel ally = Unit(index: 1);
            BattleUnitModel dead = Unit(index: 2);
            dead.Die();
            healer.hp = ally.hp = dead.hp = 50;
            healer.RecoverHP(10);
            // The dead ally stays at 50 even though the passive heals two allies when enough are
            // alive.
            Assert.Equal((60, 50), (ally.hp, dead.hp));
        }
    }
}
