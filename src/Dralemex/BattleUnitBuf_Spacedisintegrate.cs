/*
 * Spacedisintegrate adds 3 per stack to the holder's damage increase rate. Once the stack reaches
 * 16, it bursts at round end for a share of current HP. Stacks come through GainBuf and Add,
 * capped at 20, or at 0 for holders of PassiveAbility_900066007, so those holders never keep it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using HarmonyLib;
using BaseMod;

namespace Dralemex
{
    public class BattleUnitBuf_Spacedisintegrate : BattleUnitBuf
    {
        public BattleUnitBuf_Spacedisintegrate(BattleUnitModel model)
        {
            this._owner = model;
            typeof(BattleUnitBuf).GetField("_bufIcon", AccessTools.all).SetValue(this, Harmony_Patch.ArtWorks["Spacedisintegrate"]);
            typeof(BattleUnitBuf).GetField("_iconInit", AccessTools.all).SetValue(this, true);
            this.stack = 0;
        }
        public override int GetDamageIncreaseRate()
        {
            return this.stack * 3;
        }
        protected override string keywordId => "battleUnitBuf_Spacedisintegrate";
        

        /// <summary>
        /// Stack above 20 is clipped: 15 plus 10 gives 20, which then bursts at round end.
        /// </summary>
        public void Add(int add)
        {
            var max = 20;
            this.stack += add;
            if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_900066007>())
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

        public static void GainBuf(BattleUnitModel model, int add)
        {
            BattleUnitBuf_Spacedisintegrate bufClass = model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Spacedisintegrate) as BattleUnitBuf_Spacedisintegrate;
            if (bufClass == null)
            {
                model.bufListDetail.AddBuf(new BattleUnitBuf_Spacedisintegrate(model));
                bufClass = (model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Spacedisintegrate) as BattleUnitBuf_Spacedisintegrate);
                bufClass.Add(add);
            }
            else
            {
                bufClass.Add(add);
            }
        }

        public override void OnRoundEnd()
        {
            if (this.stack >= 16)
            {
                // The stack is read as a percentage of current HP, not max HP: stack 20 with 150
                // HP deals 30, rounded to the nearest integer, as DamageType.Buf damage.
                float num = (float)this.stack / 100;
                int damage = Mathf.RoundToInt(this._owner.hp * num);
                this._owner.TakeDamage(damage, DamageType.Buf);
                // Destroyed after the burst, so one stack pile triggers it only once.
                this.Destroy();
            }
            if (this.stack <= 0)
            {
                this.Destroy();
            }
        }
    }

}
