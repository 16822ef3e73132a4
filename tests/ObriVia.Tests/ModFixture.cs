/*
 * Shared xUnit setup that loads the mod assembly a single time and empties the battle field before
 * each test. Every class deriving from ModTest joins the "Mod" collection, so xUnit builds one
 * ModFixture for all of them. The assembly attribute runs the tests one after another, because
 * they all share BattleObjectManager.instance. The helpers create units with passives, find live
 * buffs and wrap playing cards.
 */
using System.Collections.Generic;
using BaseMod;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObriVia.Tests
{
    /// <summary>Loads the mod once for the process, as the loader does; Harmony patches stack.</summary>
    public class ModFixture
    {
        public ModFixture()
        {
            ModLoader.Load(typeof(BELREBEX.BattleUnitBuf_Ecology).Assembly);
        }
    }

    /// <summary>
    /// Binds the name used by [Collection("Mod")] to ModFixture, which makes xUnit construct the
    /// fixture once for every test in that collection.
    /// </summary>
    [CollectionDefinition("Mod")]
    public class ModCollection : ICollectionFixture<ModFixture>
    {
    }

    /// <summary>Each test starts on an empty field.</summary>
    [Collection("Mod")]
    public abstract class ModTest
    {
        protected ModTest()
        {
            // Without this, units from earlier tests would stay on the shared manager.
            BattleObjectManager.instance.Clear();
        }

        protected static BattleUnitModel Unit(Faction faction = Faction.Player, int index = 0, int maxHp = 100, params PassiveAbilityBase[] passives)
        {
            BattleUnitModel unit = BattleObjectManager.instance.AddUnit(new BattleUnitModel(faction, index, maxHp));
            // Passives are attached after the unit joins the manager, in the order given.
            foreach (PassiveAbilityBase passive in passives)
            {
                unit.passiveDetail.AddPassive(passive);
            }
            return unit;
        }

        protected static T Buf<T>(BattleUnitModel unit) where T : BattleUnitBuf
        {
            // Destroyed buffs are skipped, so a status that has ended reads as null.
            return unit.bufListDetail.GetActivatedBufList().Find(x => x is T && !x.IsDestroyed()) as T;
        }

        protected static BattlePlayingCardDataInUnitModel Card(BattleUnitModel owner, BattleUnitModel target, DiceCardSelfAbilityBase ability, params LOR_DiceSystem.BehaviourDetail[] dice)
        {
            return new BattlePlayingCardDataInUnitModel(owner, target, new BattleDiceCardModel(Tools.MakeLorId(1)), ability, dice);
        }
    }
}
