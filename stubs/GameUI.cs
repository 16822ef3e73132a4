// Stand-in for the host game's screens and battle effects that the mod's patches and effects
// touch (global namespace, UI and Battle.DiceAttackEffect): a plain stand-in that only records
// what would be shown. Methods that a patch targets are kept from inlining.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public enum StoryState { None, Released }
public enum UIStoryLine { Story_01, Story_26, Story_35 }

public class DropBookInventoryModel
{
    private readonly Dictionary<LorId, int> _books = new Dictionary<LorId, int>();

    /// <summary>Host: the player gets books.</summary>
    public void AddBook(LorId id, int count) => this._books[id] = this.GetBookCount(id) + count;

    public int GetBookCount(LorId id) => this._books.TryGetValue(id, out int n) ? n : 0;

    /// <summary>The invitation books held.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<LorId> GetBookList_invitationBookList()
    {
        return this._books.Where(x => x.Value > 0).Select(x => x.Key).ToList();
    }
}

public class UIInvitationDropBookSlot : MonoBehaviour
{
    private TextMeshProUGUI txt_bookNum = new TextMeshProUGUI();

    /// <summary>Host: the count text the slot shows.</summary>
    public string BookNumText => this.txt_bookNum.text;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetData_DropBook(LorId bookId)
    {
        this.txt_bookNum.text = Singleton<DropBookInventoryModel>.Instance.GetBookCount(bookId).ToString();
    }
}

public class StageClassInfo
{
    public LorId id;
    public StoryState currentState;
}

public class StageClassInfoList
{
    private readonly Dictionary<LorId, StageClassInfo> _stages = new Dictionary<LorId, StageClassInfo>();

    /// <summary>Host: the game's stage data.</summary>
    public void Add(StageClassInfo stage) => this._stages[stage.id] = stage;

    public StageClassInfo GetData(LorId id) => this._stages.TryGetValue(id, out StageClassInfo s) ? s : null;
}

public class UIStoryProgressPanel : MonoBehaviour
{
    private List<UIStoryProgressIconSlot> iconList = new List<UIStoryProgressIconSlot>();

    /// <summary>Host: adds an icon of that story under the map, joined to it by one line.</summary>
    public UIStoryProgressIconSlot AddIcon(UIStoryLine story, Transform map)
    {
        UIStoryProgressIconSlot icon = new GameObject().AddComponent<UIStoryProgressIconSlot>();
        icon.currentStory = story;
        icon.transform.parent = map;
        GameObject line = new GameObject();
        line.transform.parent = map;
        icon.GetConnectLines().Add(line);
        this.iconList.Add(icon);
        return icon;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetStoryLine()
    {
        foreach (UIStoryProgressIconSlot icon in this.iconList)
        {
            icon.Initialized(this);
        }
    }
}

public class UIStoryProgressIconSlot : MonoBehaviour
{
    public UIStoryLine currentStory;
    private List<GameObject> connectLineList = new List<GameObject>();
    public UIStoryProgressPanel panel;
    public List<StageClassInfo> storyData;
    public bool isActiveStory;

    /// <summary>Host: the lines that join the icon to the map.</summary>
    public List<GameObject> GetConnectLines() => this.connectLineList;

    public void Initialized(UIStoryProgressPanel panel) => this.panel = panel;

    public void SetSlotData(List<StageClassInfo> stages) => this.storyData = stages;

    public void SetActiveStory(bool on) => this.isActiveStory = on;
}

public class DebugConsoleScript : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
    }
}

public class BattleManagerUI : MonoBehaviour
{
    public BattleEmotionCoinUI ui_battleEmotionCoinUI = new BattleEmotionCoinUI();
}

public class BattleEmotionCoinUI
{
    /// <summary>The coins shown, as (unit, type, count).</summary>
    public readonly List<(BattleUnitModel, EmotionCoinType, int)> acquired = new List<(BattleUnitModel, EmotionCoinType, int)>();

    public void OnAcquireCoin(BattleUnitModel unit, EmotionCoinType type, int count) => this.acquired.Add((unit, type, count));
}

public class BattleUnitView : MonoBehaviour
{
    public BattleUnitModel model;
    public Transform atkEffectRoot = new Transform();
}

namespace UI
{
    public class UICharacterRenderer : MonoBehaviour
    {
        /// <summary>The unit shown in each portrait slot.</summary>
        public readonly Dictionary<int, UnitDataModel> characters = new Dictionary<int, UnitDataModel>();

        public void SetCharacter(UnitDataModel unit, int index, bool forcelyReload, bool renderRealtime) => this.characters[index] = unit;
    }
}

namespace Battle.DiceAttackEffect
{
    public class DiceAttackEffect : MonoBehaviour
    {
        protected BattleUnitModel _self;
        protected Transform _selfTransform;
        protected Transform _targetTransform;
        protected float _destroyTime;

        public virtual void Initialize(BattleUnitView self, BattleUnitView target, float destroyTime)
        {
            this._self = self.model;
            this._destroyTime = destroyTime;
        }

        /// <summary>The engine calls it every frame; the effect's time runs out.</summary>
        protected virtual void Update()
        {
            this._destroyTime -= Time.deltaTime;
        }
    }
}
