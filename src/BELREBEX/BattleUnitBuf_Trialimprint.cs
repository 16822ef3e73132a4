/*
 * Trialimprint adds the stack value to its holder's damage and stagger damage increase rates.
 * Stacks arrive through GainBuf, which reuses the active instance or adds a new one, and Add caps
 * them. At each round end the stack drops by one, and the status is destroyed once it reaches
 * zero.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using HarmonyLib;
using BaseMod;

namespace BELREBEX
{
    public class BattleUnitBuf_Trialimprint : BattleUnitBuf
    {
        public BattleUnitBuf_Trialimprint(BattleUnitModel model)
        {
            this._owner = model;
            typeof(BattleUnitBuf).GetField("_bufIcon", AccessTools.all).SetValue(this, Harmony_Patch.ArtWorks["Trialimprint"]);
            typeof(BattleUnitBuf).GetField("_iconInit", AccessTools.all).SetValue(this, true);
            this.stack = 0;
        }
        /// <summary>
        /// Each stack adds 1 to the rate, so a full cap of 30 gives 30 for both HP and stagger
        /// damage.
        /// </summary>
        public override int GetDamageIncreaseRate()
        {
            return this.stack * 1;
        }

        public override int GetBreakDamageIncreaseRate()
        {
            return this.stack * 1;
        }

        public void Add(int add)
        {
            var max = 30;
            this.stack += add;
            // With passive 96660036 the cap becomes 0, so any gain is clamped to zero and the
            // status is destroyed below.
            if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_96660036>())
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
            BattleUnitBuf_Trialimprint bufClass = model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Trialimprint) as BattleUnitBuf_Trialimprint;
            if (bufClass == null)
            {
                model.bufListDetail.AddBuf(new BattleUnitBuf_Trialimprint(model));
                bufClass = (model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Trialimprint) as BattleUnitBuf_Trialimprint);
                bufClass.Add(add);
            }
            else
            {
                bufClass.Add(add);
            }
        }


        protected override string keywordId => "Trialimprint";

        /// <summary>
        /// Decays by one per round: a stack of 3 becomes 2, and a stack of 1 becomes 0 and destroys
        /// the status.
        /// </summary>
        public override void OnRoundEnd()
        {
            base.OnRoundEnd();
            if (this.stack > 0)
            {
                this.stack--;
            }
            if (this.stack <= 0)
            {
                this.Destroy();
            }
        }
    }
}
