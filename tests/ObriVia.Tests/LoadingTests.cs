/*
 * Checks the static state the mod's load step leaves behind: artwork and effect sprite keys,
 * Harmony patches owned by ObriVia, and the helpers that make materials, bundles and the main game
 * object. It also covers the patched invitation list, drop book slot and story map.
 * LoadErrorIsWrittenToTheModFolder moves a real effect PNG aside, rebuilds the loader and puts the
 * file back in a finally block, then rebuilds again so EffectSprites is full for the other tests.
 * AttackEffects finds each effect class by name through reflection and drives one frame with
 * SendMessage.
 */
using System.IO;
using System.Linq;
using BaseMod;
using HarmonyLib;
using UnityEngine;
using Xunit;
using Effects = TallaTo.Harmony_Patch;

namespace ObriVia.Tests
{
    /// <summary>The load step, the patched screens and the attack effects.</summary>
    public class LoadingTests : ModTest
    {
        [Fact]
        public void Loading()
        {
            // An ordinal sort gives a fixed order whatever the dictionary order; under it the
            // uppercase keys come before energygather.
            Assert.Equal(new[] { "Dimensionpositioning", "Ecology", "Spacedisintegrate", "Trialimprint", "energygather" }, BaseMod.Harmony_Patch.ArtWorks.Keys.OrderBy(x => x, System.StringComparer.Ordinal));
            Assert.Equal(new[] { "Anna_H", "Anna_J", "Anna_P", "Belrebex_H", "Belrebex_J", "Belrebex_P" }, Effects.EffectSprites.Keys.OrderBy(x => x, System.StringComparer.Ordinal));
            Assert.Contains("ObriVia", Harmony.GetPatchInfo(AccessTools.Method(typeof(DebugConsoleScript), "Update")).Owners);
            Assert.Contains("ObriVia", Harmony.GetPatchInfo(AccessTools.Method(typeof(UIStoryProgressPanel), "SetStoryLine")).Owners);
        }

        [Fact]
        public void LoadErrorIsWrittenToTheModFolder()
        {
            string png = Path.Combine(Effects.ModPath, "CustomEffect", "Anna_P.png");
            string error = Path.Combine(Effects.ModPath, "ObriVia_EffectHperror.txt");
            // Constructing Effects reloads the sprites; with Anna_P.png moved aside the error file
            // must name it, and the finally block puts the file back even if the constructor
            // throws.
            File.Move(png, png + ".off");
            try
            {
                new Effects();
            }
            finally
            {
                File.Move(png + ".off", png);
            }
            Assert.Contains("Anna_P.png", File.ReadAllText(error));
            // Deleting the error file and loading again leaves all six sprites for the tests that
            // follow.
            File.Delete(error);
            new Effects();
            Assert.Equal(6, Effects.EffectSprites.Count);
        }

        [Fact]
        public void InvitationList()
        {
            Assert.Equal(new[] { Tools.MakeLorId(98506609), Tools.MakeLorId(98506610) }, new DropBookInventoryModel().GetBookList_invitationBookList());
        }

        [Fact]
        public void DropBookSlot()
        {
            Singleton<DropBookInventoryModel>.Instance.AddBook(Tools.MakeLorId(777), 3);
            UIInvitationDropBookSlot slot = new UIInvitationDropBookSlot();
            slot.SetData_DropBook(Tools.MakeLorId(778));
            // A book that was never added shows ∞, and book 777, added with 3, shows 3.
            Assert.Equal("∞", slot.BookNumText);
            slot.SetData_DropBook(Tools.MakeLorId(777));
            Assert.Equal("3", slot.BookNumText);
        }

        [Fact]
        public void StoryMap()
        {
            foreach (int id in new[] { 98406601, 98406602, 98406603 })
            {
                // Only 98406602 is Released; the other two stages stay None.
                Singleton<StageClassInfoList>.Instance.Add(new StageClassInfo { id = Tools.MakeLorId(id), currentState = id == 98406602 ? StoryState.Released : StoryState.None });
            }
            UIStoryProgressPanel panel = new GameObject().AddComponent<UIStoryProgressPanel>();
            Transform map = new Transform();
            foreach (UIStoryLine story in new[] { UIStoryLine.Story_26, UIStoryLine.Story_35 })
            {
                UIStoryProgressIconSlot icon = panel.AddIcon(story, map);
                icon.transform.localPosition = new Vector3(story == UIStoryLine.Story_26 ? 10 : 30, 20);
                // Story_26's icon is at (10, 20) and Story_35's at (30, 20), each with its first
                // connect line at (1, 2).
                icon.GetConnectLines()[0].transform.localPosition = new Vector3(1, 2);
            }
            panel.SetStoryLine();
            // After the second call there must still be exactly three slots, so a repeat adds
            // none.
            panel.SetStoryLine();
            // Storyslots is keyed by lists of stage info; the numeric id of each list's first
            // entry names the slot.
            var slots = QUAVEDEX.Harmony_Patch.Storyslots.ToDictionary(x => x.Key[0].id.id, x => x.Value);
            Assert.Equal(new[] { 98406601, 98406602, 98406603 }, slots.Keys.OrderBy(x => x));
            // For 98406601 and 98406602 the line sits 9 left of and 18 below its icon, the same
            // gap as between the (1, 2) line and the (10, 20) Story_26 icon; the Released 98406602
            // is the slot expected to be inactive.
            Assert.Equal((1510, 1270, 1501, 1252, true), Icon(slots[98406601]));
            Assert.Equal((1510, 1520, 1501, 1502, false), Icon(slots[98406602]));
            Assert.Equal((1330, 400, 1051, 507, true), Icon(slots[98406603]));
            Assert.Equal(1461, slots[98406603].GetConnectLines()[1].transform.localPosition.x);
            Assert.All(slots.Values, x => Assert.Same(map, x.transform.parent));
        }

        [Fact]
        public void AttackEffects()
        {
            // Each effect moves on by this 0.5 s during its single Update.
            Time.deltaTime = 0.5f;
            foreach (string name in Effects.EffectSprites.Keys)
            {
                foreach (Direction direction in new[] { Direction.LEFT, Direction.RIGHT })
                {
                    GameObject effectObject = new GameObject();
                    SpriteRenderer renderer = effectObject.AddComponent<SpriteRenderer>();
                    // The class is found by the name DiceAttackEffect_ plus the sprite key, so
                    // each sprite needs a class of that name.
                    var effect = (Battle.DiceAttackEffect.DiceAttackEffect)effectObject.AddComponent(typeof(Effects).Assembly.GetType("TallaTo.DiceAttackEffect_" + name));
                    effect.Initialize(new BattleUnitView { model = new BattleUnitModel(Faction.Player, 0, 10) { direction = direction } }, new BattleUnitView(), 5);
                    effectObject.SendMessage("Update");
                    Assert.Same(Effects.EffectSprites[name], renderer.sprite);
                    // With this stub's quaternions a y of 1 is a half turn about y (AngleAxis(180,
                    // up) gives sin 90° = 1), so RIGHT is expected to be turned and LEFT not;
                    // after the frame Anna effects expect alpha 2.5 and Belrebex effects 1.5.
                    Assert.Equal(direction == Direction.RIGHT ? 1 : 0, effectObject.transform.localRotation.y, 3);
                    Assert.Equal(name.StartsWith("Anna") ? 2.5 : 1.5, renderer.material.color.a, 3);
                }
            }
        }

        [Fact]
        public void LoaderHelpers()
        {
            string png = Path.Combine(Effects.ModPath, "CustomEffect", "Anna_H.png");
            Material material = Effects.CreateMaterialForSkel(png, "skel");
            // The texture takes the given name and the PNG's width, which is 1 for Anna_H.png.
            Assert.Equal(("skel", 1), (material.mainTexture.name, material.mainTexture.width));
            Effects.AddAsset("bundle", png);
            Assert.NotNull(Effects.assetBundle["bundle"]);
            // With Gamemarker cleared, MainGameobject makes a new object and returns that same one
            // on the next read.
            Effects.Gamemarker = null;
            GameObject made = Effects.MainGameobject;
            Assert.NotNull(made);
            Assert.Same(made, Effects.MainGameobject);
        }

        private static (float, float, float, float, bool) Icon(UIStoryProgressIconSlot slot)
        {
            Vector3 line = slot.GetConnectLines()[0].transform.localPosition;
            return (slot.transform.localPosition.x, slot.transform.localPosition.y, line.x, line.y, slot.isActiveStory);
        }
    }
}
