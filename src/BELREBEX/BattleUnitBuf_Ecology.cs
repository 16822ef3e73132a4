/*
 * Ecology heals its holder within a single round: each hit taken from an attack restores HP by the
 * stack and passes the same stack to CanRecoverBreak. GainBuf reuses the holder's active instance,
 * or adds a new one and fetches it back, then calls Add to clamp the stack. Every round end
 * destroys the status whatever its stack, so it never carries into the next round.
 */
using System.Runtime.CompilerServices;
using LOR_DiceSystem;
using UnityEngine;
using HarmonyLib;
using BaseMod;

namespace BELREBEX
{
    public class BattleUnitBuf_Ecology : BattleUnitBuf
    {
        public BattleUnitBuf_Ecology(BattleUnitModel model)
        {
            this._owner = model;
            typeof(BattleUnitBuf).GetField("_bufIcon", AccessTools.all).SetValue(this, Harmony_Patch.ArtWorks["Ecology"]);
            typeof(BattleUnitBuf).GetField("_iconInit", AccessTools.all).SetValue(this, true);
            this.stack = 0;
        }

        public override void OnTakeDamageByAttack(BattleDiceBehavior atkDice, int dmg)
        {
            this._owner.RecoverHP(this.stack);
            this._owner.CanRecoverBreak(this.stack);
        }

        /// <summary>
        /// The stack is capped at 30 and zeroed if the owner is immune to this buff type, and the
        /// status is destroyed at zero or below. For example, adding 5 to 28 gives 30.
        /// </summary>
        public void Add(int add)
        {
            var max = 30;
            this.stack += add;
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
            BattleUnitBuf_Ecology bufClass = model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Ecology) as BattleUnitBuf_Ecology;
            if (bufClass == null)
            {
                model.bufListDetail.AddBuf(new BattleUnitBuf_Ecology(model));
                bufClass = (model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_Ecology) as BattleUnitBuf_Ecology);
                bufClass.Add(add);
            }
            else
            {
                bufClass.Add(add);
            }
        }


        protected override string keywordId => "Ecology";

        public override void OnRoundEnd()
        {
            base.OnRoundEnd();
            this.Destroy();
        }
    }
}
