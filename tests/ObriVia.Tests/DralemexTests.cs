/*
 * Calls the Dralemex dice abilities, card abilities and passives on units built with the ModTest
 * helpers, then checks the light points, buff stacks, resistances, emotion coins and levels, hand
 * size, damage and deaths that follow. Several tests read shared singletons: the emotion coin UI,
 * the character renderer and BattleObjectManager's unit list, which the AN_1_2 tests count and
 * search for a summoned unit. AN_1_1 empties the coin UI record first, and the second AN_1_2 test
 * clears the unit list before building its second case. Roll gathers the die bonus that a unit's
 * first passive adds.
 */
using System.Linq;
using BaseMod;
using Dralemex;
using LOR_DiceSystem;
using Xunit;

namespace ObriVia.Tests
{
    /// <summary>The Dralemex dice and card abilities and passives.</summary>
    public class DralemexTests : ModTest
    {
        /// <summary>
        /// The three attack types for which both HP and stagger resistance are checked.
        /// </summary>
        private static readonly BehaviourDetail[] Kinds = { BehaviourDetail.Slash, BehaviourDetail.Penetrate, BehaviourDetail.Hit };

        [Fact]
        public void AN_0_1()
        {
            BattleUnitModel attacker = Unit();
            BattleUnitModel target = Unit(Faction.Enemy);
            // Starting at 1 and 3 light, attacker and target end at 2 and 2, so one point moves
            // across. The target's round start runs before the check, so a loss held until then is
            // counted; the attacker's round start is never called.
            attacker.cardSlotDetail.PlayPoint = 1;
            target.cardSlotDetail.PlayPoint = 3;
            Card(attacker, target, null, BehaviourDetail.Slash).dice[0].AddAbility(new DiceCardAbility_AN_0_1()).OnSucceedAttack(target);
            target.OnRoundStart();
            Assert.Equal((2, 2), (attacker.cardSlotDetail.PlayPoint, target.cardSlotDetail.PlayPoint));
        }

        [Fact]
        public void AN_0_2_3_4()
        {
            DiceCardAbilityBase[] abilities = { new DiceCardAbility_AN_0_2(), new DiceCardAbility_AN_0_3(), new DiceCardAbility_AN_0_4() };
            // Each ability hits a fresh enemy, so 1, 2 and 10 are the stacks of AN_0_2, AN_0_3 and
            // AN_0_4 alone, in that order.
            int[] stacks = abilities.Select(ability =>
            {
                BattleUnitModel target = Unit(Faction.Enemy);
                ability.OnSucceedAttack(target);
                return Buf<BattleUnitBuf_Spacedisintegrate>(target).stack;
            }).ToArray();
            Assert.Equal(new[] { 1, 2, 10 }, stacks);
        }

        [Fact]
        public void AN_0_5()
        {
            BattleUnitModel target = Unit(Faction.Enemy);
            DiceCardAbility_AN_0_5 ability = new DiceCardAbility_AN_0_5();
            // Before damage is dealt, the target turns immune to all three types for both HP and
            // stagger.
            ability.BeforeGiveDamage(target);
            Assert.All(Kinds, x => Assert.Equal((AtkResist.Immune, AtkResist.Immune), (target.Book.GetResistHP(x), target.Book.GetResistBP(x))));
            // A hit on a different enemy at index 1 leaves the first target immune; only a hit on
            // that same target sets all six resistances back to Normal.
            ability.OnSucceedAttack(Unit(Faction.Enemy, 1));
            Assert.Equal(AtkResist.Immune, target.Book.GetResistHP(BehaviourDetail.Hit));
            ability.OnSucceedAttack(target);
            Assert.All(Kinds, x => Assert.Equal((AtkResist.Normal, AtkResist.Normal), (target.Book.GetResistHP(x), target.Book.GetResistBP(x))));
        }

        [Fact]
        public void AN_0_6()
        {
            BattlePlayingCardDataInUnitModel card = Card(Unit(), Unit(Faction.Enemy), null, BehaviourDetail.Slash, BehaviourDetail.Hit);
            // Losing the clash with die 0 adds +2 max to die 1 only; die 0 keeps 0.
            card.dice[0].AddAbility(new DiceCardAbility_AN_0_6()).OnLoseParrying();
            Assert.Equal((0, 2), (card.dice[0].StatBonus.max, card.dice[1].StatBonus.max));
        }

        [Fact]
        public void AN_1_1()
        {
            BattleUnitModel user = Unit();
            BattleEmotionCoinUI coinUI = SingletonBehavior<BattleManagerUI>.Instance.ui_battleEmotionCoinUI;
            // The coin UI is a shared singleton, so its record is emptied before counting.
            coinUI.acquired.Clear();
            // Used without a result log, the card gives no coin at all.
            user.OnUseCard(Card(user, null, new DiceCardSelfAbility_AN_1_1()));
            Assert.Empty(coinUI.acquired);
            user.battleCardResultLog = new BattleCardTotalResult();
            user.OnUseCard(Card(user, null, new DiceCardSelfAbility_AN_1_1()));
            // With a log, the coins come once its use-card events run: two Positive coins on the
            // unit and two UI entries of one coin each.
            user.battleCardResultLog.RunUseCardEvents();
            Assert.Equal(new[] { EmotionCoinType.Positive, EmotionCoinType.Positive }, user.emotionDetail.emotionCoins);
            Assert.Equal(new[] { (user, EmotionCoinType.Positive, 1), (user, EmotionCoinType.Positive, 1) }, coinUI.acquired);
        }

        [Fact]
        public void AN_1_2()
        {
            // The user's max hp of 80 differs from the 100 expected below, so the restored hp is
            // not the user's.
            BattleUnitModel user = Unit(maxHp: 80);
            Unit(index: 1);
            BattleUnitModel slot2 = Unit(index: 2);
            slot2.hp = 10;
            // Slot 2 starts nearly dead, fully staggered, due to stagger, waiting for control and
            // holding 2 Decay; the checks expect full hp and stagger, one break life, BREAK state,
            // no pending stagger and no buffs.
            slot2.breakDetail.breakGauge = 0;
            slot2.breakDetail.nextTurnBreak = true;
            slot2.turnState = BattleUnitTurnState.WAIT_CONTROL;
            slot2.bufListDetail.AddKeywordBufByCard(KeywordBuf.Decay, 2, user);
            BattlePlayingCardDataInUnitModel card = Card(user, null, new DiceCardSelfAbility_AN_1_2());
            user.OnUseCard(card);
            Assert.True(card.card.exhaust);
            Assert.Equal((100, 100, 1), (slot2.hp, slot2.breakDetail.breakGauge, slot2.breakDetail.breakLife));
            Assert.Equal(BattleUnitTurnState.BREAK, slot2.turnState);
            Assert.False(slot2.breakDetail.nextTurnBreak);
            Assert.Empty(slot2.bufListDetail.GetActivatedBufList());
            // Three units means no unit is summoned while slot 2 is occupied by a living unit.
            Assert.Equal(3, BattleObjectManager.instance.GetList().Count);
            Assert.Equal(slot2.UnitData.unitData, SingletonBehavior<UI.UICharacterRenderer>.Instance.characters[2]);
        }

        [Fact]
        public void AN_1_2SummonsWhenSlotTwoIsEmptyOrDead()
        {
            BattleUnitModel user = Unit();
            user.OnUseCard(Card(user, null, new DiceCardSelfAbility_AN_1_2()));
            // With slot 2 empty, one enemy-side unit with id 98606604 is summoned at index 2, and
            // renderer entry 1 shows its data.
            BattleUnitModel summoned = BattleObjectManager.instance.GetList(Faction.Enemy).Single();
            Assert.Equal((Tools.MakeLorId(98606604), 2), (summoned.UnitData.unitData.id, summoned.index));
            Assert.Equal(summoned.UnitData.unitData, SingletonBehavior<UI.UICharacterRenderer>.Instance.characters[1]);

            // Clear empties the shared unit list, so the second case is built from scratch.
            BattleObjectManager.instance.Clear();
            user = Unit();
            Unit(index: 1);
            BattleUnitModel dead = Unit(index: 2);
            dead.Die();
            // A dead unit in slot 2 counts as empty, and exactly one enemy is summoned.
            user.OnUseCard(Card(user, null, new DiceCardSelfAbility_AN_1_2()));
            Assert.Single(BattleObjectManager.instance.GetList(Faction.Enemy));
        }

        [Fact]
        public void Passive900066007()
        {
            PassiveAbilityBase passive = Unit(passives: new PassiveAbility_900066007()).passiveDetail.PassiveList[0];
            // Three extra speed dice at the start level and four at level 3, where a die also gets
            // -1 min and +3 max.
            Assert.Equal(3, passive.SpeedDiceNumAdder());
            passive.owner.emotionDetail.SetEmotionLevel(3);
            BattleDiceBehavior die = new BattleDiceBehavior();
            passive.BeforeRollDice(die);
            Assert.Equal(4, passive.SpeedDiceNumAdder());
            Assert.Equal((-1, 3), (die.StatBonus.min, die.StatBonus.max));
        }

        [Fact]
        public void Passive900066008()
        {
            BattleUnitModel unit = Unit(passives: new PassiveAbility_900066008());
            // Damage of type Buf is ignored and hp stays 100, while attack damage goes through.
            unit.TakeDamage(10, DamageType.Buf);
            Assert.Equal(100, unit.hp);
            unit.TakeDamage(10, DamageType.Attack);
            Assert.Equal(90, unit.hp);
        }

        [Fact]
        public void Passives900066008And900066012()
        {
            BattleUnitModel[] units = { Unit(passives: new PassiveAbility_900066008()), Unit(passives: new PassiveAbility_900066012()), Unit(passives: new PassiveAbility_900066012()) };
            // Levels 5, 5 and 4 all end the round at 4, and the second unit's Positive coins are
            // dropped; both passives bring 5 down to 4 and leave 4 as it is.
            units[0].emotionDetail.SetEmotionLevel(5);
            units[1].emotionDetail.SetEmotionLevel(5);
            units[1].emotionDetail.CreateEmotionCoin(EmotionCoinType.Positive, 2);
            units[2].emotionDetail.SetEmotionLevel(4);
            foreach (BattleUnitModel unit in units)
            {
                unit.OnRoundEnd();
            }
            Assert.Equal(new[] { 4, 4, 4 }, units.Select(x => x.emotionDetail.EmotionLevel));
            Assert.Empty(units[1].emotionDetail.emotionCoins);
        }

        [Fact]
        public void Passives900066009And900066013()
        {
            BattleUnitModel nine = Unit(passives: new PassiveAbility_900066009());
            BattleUnitModel thirteen = Unit(passives: new PassiveAbility_900066013());
            foreach (BattleUnitModel unit in new[] { nine, thirteen })
            {
                // Eight cards in the deck and two drawn beforehand; after round start the hand
                // holds six and the unit has one Decay.
                unit.allyCardDetail.GetDeck().AddRange(Enumerable.Range(0, 8).Select(x => new BattleDiceCardModel(Tools.MakeLorId(x))));
                unit.allyCardDetail.DrawCards(2);
                unit.OnRoundStart();
                Assert.Equal(6, unit.allyCardDetail.GetHand().Count);
                Assert.Equal(1, unit.bufListDetail.GetActivatedBufList().Single(x => x.bufType == KeywordBuf.Decay).stack);
            }
            // 900066009 adds nothing at the start level; at level 5 it gives +2 min and -1 max,
            // and 900066013 gives +1 and +1. 900066013 is not checked at the start level.
            Assert.Equal((0, 0), Roll(nine));
            nine.emotionDetail.SetEmotionLevel(5);
            thirteen.emotionDetail.SetEmotionLevel(5);
            Assert.Equal((2, -1), Roll(nine));
            Assert.Equal((1, 1), Roll(thirteen));
        }

        [Fact]
        public void Passive900066010()
        {
            BattleUnitModel unit = Unit(maxHp: 400, passives: new PassiveAbility_900066010());
            PassiveAbilityBase passive = unit.passiveDetail.PassiveList[0];
            // With 400 max hp, 30 damage is cut to 20 and 15 passes unchanged; the third argument
            // is the decimal precision of the comparison.
            Assert.Equal(20, passive.ChangeDamage(null, 30), 3);
            Assert.Equal(15, passive.ChangeDamage(null, 15), 3);
            unit.OnRoundStart();
            // After round start, HP and stagger resistance each show one Weak and two Endure among
            // the three types; sorting leaves open which type is Weak.
            foreach (System.Func<BehaviourDetail, AtkResist> resist in new System.Func<BehaviourDetail, AtkResist>[] { unit.Book.GetResistHP, unit.Book.GetResistBP })
            {
                Assert.Equal(new[] { AtkResist.Weak, AtkResist.Endure, AtkResist.Endure }, Kinds.Select(resist).OrderBy(x => x));
            }
        }

        [Fact]
        public void Passive900066011()
        {
            BattleUnitModel holder = Unit(passives: new PassiveAbility_900066011());
            // 900066007 is added next to 900066011, and every expectation below holds with both
            // passives present.
            holder.passiveDetail.AddPassive(new PassiveAbility_900066007());
            PassiveAbilityBase passive = holder.passiveDetail.PassiveList[0];
            BattleUnitModel enemy = Unit(Faction.Enemy);
            // The first round start after the wave start gives the holder 3 energygather and the
            // enemy nothing; the second gives the enemy one buff, which is gone after the enemy's
            // round end.
            passive.OnWaveStart();
            passive.OnRoundStart();
            Assert.Equal(3, Buf<BattleUnitBuf_energygather>(holder).stack);
            Assert.Empty(enemy.bufListDetail.GetActivatedBufList());
            passive.OnRoundStart();
            Assert.True(enemy.bufListDetail.GetActivatedBufList().Single().NullifyNotTargetable());
            enemy.OnRoundEnd();
            Assert.Empty(enemy.bufListDetail.GetActivatedBufList());

            // A card without a special id gives the enemy no Dimensionpositioning; card 988066012
            // leaves 8 stacks on the holder and 7 on the enemy.
            holder.OnUseCard(Card(holder, enemy, null));
            Assert.Null(Buf<BattleUnitBuf_Dimensionpositioning>(enemy));
            holder.OnUseCard(new BattlePlayingCardDataInUnitModel(holder, enemy, new BattleDiceCardModel(Tools.MakeLorId(988066012)), null));
            Assert.Equal((8, 7), (Buf<BattleUnitBuf_Dimensionpositioning>(holder).stack, Buf<BattleUnitBuf_Dimensionpositioning>(enemy).stack));
        }

        [Fact]
        public void Passive900066011WithDimensionpositioningDrainsEnergygather()
        {
            BattleUnitModel holder = Unit(passives: new PassiveAbility_900066011());
            holder.passiveDetail.AddPassive(new PassiveAbility_900066007());
            BattleUnitModel enemy = Unit(Faction.Enemy);
            // With 1 energygather and 1 Dimensionpositioning, the first round start already
            // removes energygather and gives the enemy the buff, unlike the first round start in
            // Passive900066011.
            BattleUnitBuf_energygather.GainBuf(holder, 1);
            BattleUnitBuf_Dimensionpositioning.GainBuf(holder, 1);
            holder.passiveDetail.PassiveList[0].OnRoundStart();
            Assert.Null(Buf<BattleUnitBuf_energygather>(holder));
            Assert.True(enemy.bufListDetail.GetActivatedBufList().Single().NullifyNotTargetable());
        }

        [Fact]
        public void Passive900066014()
        {
            // Holder and ally stand on the enemy side; the break damage reduction is expected to
            // equal the player's 5 Dimensionpositioning stacks.
            BattleUnitModel holder = Unit(Faction.Enemy, passives: new PassiveAbility_900066014());
            BattleUnitModel ally = Unit(Faction.Enemy, 1);
            BattleUnitModel player = Unit();
            BattleUnitBuf_Dimensionpositioning.GainBuf(player, 5);
            Assert.Equal(5, holder.passiveDetail.PassiveList[0].GetBreakDamageReduction(null));
            // The holder survives its round end while its ally lives and dies at the next round
            // end once the ally is dead; by then the player's Dimensionpositioning is gone.
            holder.OnRoundEnd();
            Assert.False(holder.IsDead());
            ally.Die();
            holder.OnRoundEnd();
            Assert.True(holder.IsDead());
            Assert.Null(Buf<BattleUnitBuf_Dimensionpositioning>(player));
        }

        /// <summary>
        /// Runs the first passive's BeforeRollDice on a fresh die and returns the min and max bonus
        /// it adds.
        /// </summary>
        private static (int, int) Roll(BattleUnitModel unit)
        {
            BattleDiceBehavior die = new BattleDiceBehavior();
            unit.passiveDetail.PassiveList[0].BeforeRollDice(die);
            return (die.StatBonus.min, die.StatBonus.max);
        }
    }
}
