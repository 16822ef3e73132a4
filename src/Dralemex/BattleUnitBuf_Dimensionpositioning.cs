/*
 * Dimensionpositioning gives its holder one effect chosen by the exact stack value from 1 to 7,
 * spread over round start, dice rolls, hits taken, speed dice and damage reduction. GainBuf and
 * Add create and cap the stack, and GetBuf reads it. At each round end the stack is re-rolled at
 * random, or fixed at 8 for holders of PassiveAbility_900066007; no stack check below matches 8.
 * The cards-used counter is the only state carried between hooks: OnUseCard fills it and the round
 * end consumes it.
 */
using System;
using System.Runtime.CompilerServices;
using LOR_DiceSystem;
using UnityEngine;
using HarmonyLib;
using BaseMod;

namespace Dralemex
{
    public class BattleUnitBuf_Dimensionpositioning : BattleUnitBuf
    {
        /// <summary>
        /// The cards the owner used this round: counted in OnUseCard, read in the stack-3 check at
        /// round end and reset there.
        /// </summary>
        private int _usedCardCount;

        public BattleUnitBuf_Dimensionpositioning(BattleUnitModel model)
        {
            this._owner = model;
            typeof(BattleUnitBuf).GetField("_bufIcon", AccessTools.all).SetValue(this, Harmony_Patch.ArtWorks["Dimensionpositioning"]);
            typeof(BattleUnitBuf).GetField("_iconInit", AccessTools.all).SetValue(this, true);
            this.stack = 0;
        }


        /// <summary>
        /// The cap is 7, raised to 8 by PassiveAbility_900066007 and forced to 0 by
        /// PassiveAbility_900066014. The 0 cap is checked second, so it wins when both passives are
        /// present, and it destroys the status on any gain.
        /// </summary>
        public void Add(int add)
        {
            var max = 7;
            this.stack += add;
            if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_900066007>())
            {
                max = 8;
            }
            if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_900066014>())
            {
                max = 0;
            }
            if (this.stack > max)
            {
                this.stack = max;
            }
            if (this._owner.IsImmune(this.bufType))
            {
                this.stack = 0;
            }
            if (this.stack <= 0)
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// With no active instance this returns a fresh random value instead of 0 and adds nothing,
        /// so two calls on the same unit can return different values.
        /// </summary>
        public static int GetBuf(BattleUnitModel model)
        {
            BattleUnitBuf_Dimensionpositioning bufClass = model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Dimensionpositioning) as BattleUnitBuf_Dimensionpositioning;
            if (bufClass == null)
            {
                return RandomUtil.Range(1, 7);
            }
            return bufClass.stack;
        }


        public static void GainBuf(BattleUnitModel model, int add)
        {
            BattleUnitBuf_Dimensionpositioning bufClass = model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Dimensionpositioning) as BattleUnitBuf_Dimensionpositioning;
            if (bufClass == null)
            {
                // The one added to the list is fetched again so that Add runs on the object the
                // game actually ticks.
                model.bufListDetail.AddBuf(new BattleUnitBuf_Dimensionpositioning(model));
                bufClass = (model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Dimensionpositioning) as BattleUnitBuf_Dimensionpositioning);
                bufClass.Add(add);
            }
            else
            {
                bufClass.Add(add);
            }
        }


        /// <summary>
        /// Stack 3 grants one extra speed die.
        /// </summary>
        public override int SpeedDiceNumAdder()
        {
            if (this.stack == 3)
            {
                return 1;
            }
            return 0;
        }


        public override void OnTakeDamageByAttack(BattleDiceBehavior atkDice, int dmg)
        {
            // Stack 2: each hit discards one random card, and if the hand is empty after the
            // discard the holder also takes 2 emotion damage.
            if (this.stack == 2)
            {
                this._owner.allyCardDetail.DiscardACardRandomlyByAbility(1);
                int handCount = this._owner.allyCardDetail.GetHand().Count;
                if (handCount <= 0)
                {
                    this._owner.TakeDamage(2, DamageType.Emotion);
                }
            }
            // Stack 4: each hit taken restores 1 HP.
            if (this.stack == 4)
            {
                this._owner.RecoverHP(1);
            }
        }


        /// <summary>
        /// Stack 4 returns -2; every other stack returns 0.
        /// </summary>
        public override int GetBreakDamageReduction(BehaviourDetail behaviourDetail)
        {
            if (this.stack == 4)
            {
                return -2;
            }
            return 0;
        }

        /// <summary>
        /// Round-start effects by stack: 1 draws a card and calls LoseWhenStartRound(1), 2 refills
        /// play points to the maximum, 5 gives the holder 1 Decay, and 7 resets resistances.
        /// </summary>
        public override void OnRoundStart()
        {
            if (this.stack == 1)
            {
                this._owner.allyCardDetail.DrawCards(1);
                this._owner.cardSlotDetail.LoseWhenStartRound(1);
            }
            if (this.stack == 2)
            {
                this._owner.cardSlotDetail.RecoverPlayPoint(this._owner.cardSlotDetail.GetMaxPlayPoint());
            }
            if (this.stack == 5)
            {
                this._owner.bufListDetail.AddKeywordBufByCard(KeywordBuf.Decay, 1, this._owner);
            }
            if (this.stack == 7)
            {
                UpdateResist();
            }
        }

        public override int GetDamageReduction(BattleDiceBehavior behavior)
        {
            if (this.stack == 6)
            {
                // Both bounds are 2, so stack 6 reduces each hit by 2.
                return RandomUtil.Range(2, 2);
            }
            return 0;
        }


        public override void BeforeRollDice(BattleDiceBehavior behavior)
        {
            // Holders of PassiveAbility_900066007 get +1 min and +2 max on every die whatever the
            // stack, on top of any stack bonus below.
            if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_900066007>())
            {
                behavior.ApplyDiceStatBonus(new DiceStatBonus
                {
                    max = 2,
                    min = 1
                });
            }
            // Stack 5 adds 2 max, stack 6 lowers dice damage by 3, and stack 7 raises the damage
            // rate by 20.
            if (this.stack == 5)
            {
                behavior.ApplyDiceStatBonus(new DiceStatBonus
                {
                    max = 2
                });
            }
            if (this.stack == 6)
            {
                behavior.ApplyDiceStatBonus(new DiceStatBonus
                {
                    dmg = -3
                });
            }
            if (this.stack == 7)
            {
                behavior.ApplyDiceStatBonus(new DiceStatBonus
                {
                    dmgRate = 20
                });
            }
        }
        public override void OnUseCard(BattlePlayingCardDataInUnitModel card)
        {
            this._usedCardCount++;
        }

        public override void OnRoundEnd()
        {
            // Stack 3 penalty: using two or fewer cards this round costs 15% of max HP, rounded,
            // so a unit with 120 max HP takes 18. The damage is DamageType.Buf, the type
            // PassiveAbility_900066008 reports immunity to.
            if (this.stack == 3)
            {
                if (this._usedCardCount <= 2)
                {
                    int damage = Mathf.RoundToInt(this._owner.MaxHp * 0.15f);
                    this._owner.TakeDamage(damage, DamageType.Buf);
                }
            }
            this._usedCardCount = 0;
            // The new stack is written directly and bypasses Add, so neither the 0 cap from
            // PassiveAbility_900066014 nor the immunity check applies to it.
            if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_900066007>())
            {
                this.stack = 8;
            }
            else
            {
                this.stack = RandomUtil.Range(1, 7);
            }
            if (this.stack <= 0)
            {
                this.Destroy();
            }
        }




        /// <summary>
        /// Sets Endure for Slash, Penetrate and Hit on both the HP and stagger resistances of the
        /// holder's book.
        /// </summary>
        private void UpdateResist()
        {
            BehaviourDetail one = RandomUtil.SelectOne(new BehaviourDetail[]
            {
BehaviourDetail.Slash,
BehaviourDetail.Penetrate,
BehaviourDetail.Hit
            });
            this._owner.Book.SetResistHP(BehaviourDetail.Slash, AtkResist.Endure);
            this._owner.Book.SetResistHP(BehaviourDetail.Penetrate, AtkResist.Endure);
            this._owner.Book.SetResistHP(BehaviourDetail.Hit, AtkResist.Endure);
            this._owner.Book.SetResistBP(BehaviourDetail.Slash, AtkResist.Endure);
            this._owner.Book.SetResistBP(BehaviourDetail.Penetrate, AtkResist.Endure);
            this._owner.Book.SetResistBP(BehaviourDetail.Hit, AtkResist.Endure);
        }



        /// <summary>
        /// The keyword used depends on whether the holder has PassiveAbility_900066007.
        /// </summary>
        protected override string keywordId
        {
            get
            {
                if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_900066007>())
                {
                    return "Dimensionpositioning";
                }
                return "Dimensionpositioning1";
            }
        }
    }
}
