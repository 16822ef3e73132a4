/*
 * Patches the game at load: the constructor creates a Harmony instance with id "ObriVia", finds
 * the mod folder and installs three postfixes. Two of them touch invitation drop books: one
 * appends two fixed book IDs to the list the game returns, and one shows ∞ on a slot whose stored
 * count is 0. The third runs after UIStoryProgressPanel.SetStoryLine. On its first call it clones
 * existing story icons (Story_26 twice, Story_35 once), moves each clone and its connector line,
 * and stores it in Storyslots under a one-stage list. Every call then refreshes each stored slot's
 * data and active state from its stage.
 */
using UI;
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;
using HarmonyLib;
using LOR_DiceSystem;
using BaseMod;
using TMPro;

namespace QUAVEDEX
{
    [HarmonyPatch]
    public class Harmony_Patch
    {
        /// <summary>
        /// Set once the first SetStoryLine postfix has built the extra slots; while it is true,
        /// later calls only refresh them.
        /// </summary>
        public static bool Init=false;
        public static string ModPath;
        public static UnityEngine.GameObject Stadium = null;
        /// <summary>
        /// Maps each one-stage list to the icon slot cloned for it. List keys compare by reference,
        /// so entries are reached by enumerating Keys, as the postfix does, and not by building an
        /// equal list.
        /// </summary>
        public static Dictionary<List<StageClassInfo>,UIStoryProgressIconSlot> Storyslots;
        public Harmony_Patch()
        {
            Harmony harmony = new Harmony("ObriVia");
            // CodeBase is a file URI; UriBuilder.Path drops the scheme, and UnescapeDataString
            // turns escapes such as %20 back into characters before the folder is taken.
            ModPath = System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path));
            PatchGeneral(ref harmony);
            PatchStoryLine(ref harmony);
        }
        private void PatchGeneral(ref Harmony harmony)
        {
            //掉落物
            MethodInfo bookListPostfix = typeof(Harmony_Patch).GetMethod("ObriVia_DropBook");
            // AccessTools.all lets GetMethod find the target even when it is not public; each
            // Patch call passes null for the prefix, so it installs only a postfix.
            MethodInfo bookListOriginal = typeof(DropBookInventoryModel).GetMethod("GetBookList_invitationBookList", AccessTools.all);
            harmony.Patch(bookListOriginal, null, new HarmonyMethod(bookListPostfix));

            MethodInfo bookSlotPostfix = typeof(Harmony_Patch).GetMethod("ObriVia_DropBook_ui");
            MethodInfo bookSlotOriginal = typeof(UIInvitationDropBookSlot).GetMethod("SetData_DropBook", AccessTools.all);
            harmony.Patch(bookSlotOriginal, null, new HarmonyMethod(bookSlotPostfix));
        }
        //邀请获得的掉落物
        //修改返回值
        public static void ObriVia_DropBook(ref List<LorId> __result)
        {
            // Harmony passes the original's return value as __result, so these two IDs are
            // appended after whatever list the game built.
            __result.Add(BaseMod.Tools.MakeLorId(98506609));
            __result.Add(BaseMod.Tools.MakeLorId(98506610));
        }
        //把数量修改为无限
        public static void ObriVia_DropBook_ui(ref TextMeshProUGUI ___txt_bookNum, LorId bookId)
        {
            // ___txt_bookNum is the slot's private txt_bookNum field, injected by Harmony; only a
            // stored count of 0 swaps the text to ∞, and any other count keeps the game's text.
            if (Singleton<DropBookInventoryModel>.Instance.GetBookCount(bookId) == 0)
            {
                ___txt_bookNum.text = "∞";
            }
        }
        private void PatchStoryLine(ref Harmony harmony)
        {
            //故事分支
            MethodInfo postfix = typeof(Harmony_Patch).GetMethod("UIStoryProgressPanel_SetStoryLine");
            MethodInfo original = typeof(UIStoryProgressPanel).GetMethod("SetStoryLine", AccessTools.all);
            harmony.Patch(original, null, new HarmonyMethod(postfix));
        }
        public static void UIStoryProgressPanel_SetStoryLine(UIStoryProgressPanel __instance)
        {
            // The dictionary is created before the Create methods because each of them writes its
            // slot into it.
            if (!Init)
            {
                Storyslots = new Dictionary<List<StageClassInfo>, UIStoryProgressIconSlot>();
                CreateZALNOLIN_SPZ(__instance);
                CreateZALNOLIN_CJZ(__instance);
                CreateZALNOLIN_DraleMex(__instance);
                Init = true;
            }
            foreach (List<StageClassInfo> stages in Storyslots.Keys)
            {
                Storyslots[stages].SetSlotData(stages);
                // Only the first stage of each list decides the state: any state other than
                // Released passes true to SetActiveStory, and Released passes false.
                if (stages[0].currentState != StoryState.Released)
                {
                    Storyslots[stages].SetActiveStory(true);
                }
                else
                {
                    Storyslots[stages].SetActiveStory(false);
                }
            }
        }
        public static void CreateZALNOLIN_SPZ(UIStoryProgressPanel __instance)
        {
            // iconList is the panel's private list of icon slots, read by reflection; Find returns
            // the first slot whose currentStory is Story_26, or null if there is none.
            List<UIStoryProgressIconSlot> allpos = (List<UIStoryProgressIconSlot>)typeof(UIStoryProgressPanel).GetField("iconList", AccessTools.all).GetValue(__instance);
            UIStoryProgressIconSlot iconslot = allpos.Find(x => x.currentStory == UIStoryLine.Story_26);

            UIStoryProgressIconSlot ZALNOLINSlot = UnityEngine.Object.Instantiate(iconslot,iconslot.transform.parent);
            SlotCopying(__instance, iconslot, ZALNOLINSlot);
            // The icon moves by (1500, 1250) and its copied connector line moves by the same
            // amount, so both shift together.
            ZALNOLINSlot.transform.localPosition = ZALNOLINSlot.transform.localPosition + new Vector3(1500, 1250);
            List<GameObject> connect = (List<GameObject>)typeof(UIStoryProgressIconSlot).GetField("connectLineList", AccessTools.all).GetValue(ZALNOLINSlot);
            connect[0].transform.localPosition = connect[0].transform.localPosition + new Vector3(1500, 1250);

            // The stage is fetched by the LorId that BaseMod.Tools.MakeLorId builds; a new list is
            // the key, so each call adds its own entry.
            StageClassInfo Stage = Singleton<StageClassInfoList>.Instance.GetData(BaseMod.Tools.MakeLorId(98406601));
            List<StageClassInfo> Stages = new List<StageClassInfo>() { Stage };
            Storyslots[Stages] = ZALNOLINSlot;
        }
        public static void CreateZALNOLIN_CJZ(UIStoryProgressPanel __instance)
        {
            List<UIStoryProgressIconSlot> allpos = (List<UIStoryProgressIconSlot>)typeof(UIStoryProgressPanel).GetField("iconList", AccessTools.all).GetValue(__instance);
            UIStoryProgressIconSlot iconslot = allpos.Find(x => x.currentStory == UIStoryLine.Story_26);

            UIStoryProgressIconSlot ZALNOLINSlot = UnityEngine.Object.Instantiate(iconslot, iconslot.transform.parent);
            SlotCopying(__instance, iconslot, ZALNOLINSlot);
            // These are the same steps as the SPZ slot, with an offset of (1500, 1500) and stage
            // 98406602.
            ZALNOLINSlot.transform.localPosition = ZALNOLINSlot.transform.localPosition + new Vector3(1500, 1500);
            List<GameObject> connect = (List<GameObject>)typeof(UIStoryProgressIconSlot).GetField("connectLineList", AccessTools.all).GetValue(ZALNOLINSlot);
            connect[0].transform.localPosition = connect[0].transform.localPosition + new Vector3(1500, 1500);

            StageClassInfo Stage = Singleton<StageClassInfoList>.Instance.GetData(BaseMod.Tools.MakeLorId(98406602));
            List<StageClassInfo> Stages = new List<StageClassInfo>() { Stage };
            Storyslots[Stages] = ZALNOLINSlot;
        }
        public static void CreateZALNOLIN_DraleMex(UIStoryProgressPanel __instance)
        {
            List<UIStoryProgressIconSlot> allpos = (List<UIStoryProgressIconSlot>)typeof(UIStoryProgressPanel).GetField("iconList", AccessTools.all).GetValue(__instance);
            // This slot clones the Story_35 icon; below, its line moves (1050, 505) while the icon
            // moves (1300, 380).
            UIStoryProgressIconSlot iconslot = allpos.Find(x => x.currentStory == UIStoryLine.Story_35);

            UIStoryProgressIconSlot ZALNOLINSlot = UnityEngine.Object.Instantiate(iconslot, iconslot.transform.parent);
            SlotCopying(__instance, iconslot, ZALNOLINSlot);
            ZALNOLINSlot.transform.localPosition = ZALNOLINSlot.transform.localPosition + new Vector3(1300, 380);
            List<GameObject> connect = (List<GameObject>)typeof(UIStoryProgressIconSlot).GetField("connectLineList", AccessTools.all).GetValue(ZALNOLINSlot);
            connect[0].transform.localPosition = connect[0].transform.localPosition + new Vector3(1050, 505);
            //因为马上低于25级的线宽生成时会取小值，所以弄宽点
            GameObject copycore = GameObject.Instantiate(((List<GameObject>)iconslot.GetType().GetField("connectLineList", AccessTools.all).GetValue(iconslot))[0], ((List<GameObject>)ZALNOLINSlot.GetType().GetField("connectLineList", AccessTools.all).GetValue(ZALNOLINSlot))[0].transform.parent);
            copycore.transform.localPosition += new Vector3(1460, 428);
            copycore.transform.localRotation = Quaternion.Euler(0, 0, 0);
            copycore.transform.localScale = new Vector3(5,1,1);
            // connect is the list SlotCopying stored on the slot, so adding to it extends the
            // slot's own line list.
            connect.Add(copycore);

            StageClassInfo Stage = Singleton<StageClassInfoList>.Instance.GetData(BaseMod.Tools.MakeLorId(98406603));
            List<StageClassInfo> Stages = new List<StageClassInfo>() { Stage };
            Storyslots[Stages] = ZALNOLINSlot;
        }

        /// <summary>
        /// Gives a cloned slot a story value, initializes it against the panel and replaces its
        /// connectLineList with a fresh one-element list.
        /// </summary>
        public static void SlotCopying(UIStoryProgressPanel __instance,UIStoryProgressIconSlot slot,UIStoryProgressIconSlot newslot)
        {
            newslot.currentStory = UIStoryLine.Story_01;
            List<GameObject> copies = new List<GameObject>();
            GameObject copycore = ((List<GameObject>)slot.GetType().GetField("connectLineList", AccessTools.all).GetValue(slot))[0];
            // The copy of the source slot's first line is parented beside that line; the Create
            // methods then move it through index 0.
            GameObject lineInstantiate = UnityEngine.Object.Instantiate(copycore, copycore.transform.parent);
            copies.Add(lineInstantiate);
            newslot.Initialized(__instance);
            // This is assigned after Initialized runs, so this list is what the slot holds from
            // then on, whatever Initialized did to the field.
            newslot.GetType().GetField("connectLineList", AccessTools.all).SetValue(newslot, copies);
        }
        public static bool EnableDialog = true;
    }
}
