/*
 * energygather builds toward one extra card: at a round start with 4 or more stacks, the holder
 * receives card 988066012 and the status is destroyed. Its cap is 0 unless the holder has
 * PassiveAbility_900066007, which makes it 4. Without that passive, any gain is clamped to zero
 * and the status disappears at once. When looking for an instance to reuse, its GainBuf ignores
 * destroyed instances, unlike the other statuses here.
 */
using HarmonyLib;
using BaseMod;

namespace Dralemex
{
    public class BattleUnitBuf_energygather : BattleUnitBuf
    {
        public BattleUnitBuf_energygather(BattleUnitModel model)
        {
            this._owner = model;
            typeof(BattleUnitBuf).GetField("_bufIcon", AccessTools.all).SetValue(this, BaseMod.Harmony_Patch.ArtWorks["energygather"]);
            typeof(BattleUnitBuf).GetField("_iconInit", AccessTools.all).SetValue(this, true);
            this.stack = 0;
        }

        protected override string keywordId => "energygather";


        /// <summary>
        /// Negative gains act as costs: a stack of 4 given -4 falls to 0 and is destroyed, and a
        /// new instance given a negative gain is destroyed straight away.
        /// </summary>
        public void Add(int add)
        {
            var max = 0;
            this.stack += add;
            if (this._owner != null && this._owner.passiveDetail.HasPassive<PassiveAbility_900066007>())
            {
                max = 4;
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



        public override void OnRoundStart()
        {
            if (this.stack >= 4)
            {
                this._owner.allyCardDetail.AddNewCard(Tools.MakeLorId(988066012));
                this.Destroy();
            }
        }



        public static void GainBuf(BattleUnitModel model, int add)
        {
            BattleUnitBuf_energygather bufClass = model.bufListDetail.GetActivatedBufList().Find(x => x is BattleUnitBuf_energygather && !x.IsDestroyed()) as BattleUnitBuf_energygather;
            if (bufClass == null)
            {
                // Add runs on the instance fetched back from the list.
                model.bufListDetail.AddBuf(new BattleUnitBuf_energygather(model));
                // This re-fetch skips destroyed instances too, so it finds the one just added.
                bufClass = (model.bufListDetail.GetActivatedBufList().Find((BattleUnitBuf x) => x is BattleUnitBuf_energygather && !x.IsDestroyed()) as BattleUnitBuf_energygather);
                bufClass.Add(add);
            }
            else bufClass.Add(add);
        }



    }






}
