// Stand-in for the host game's battle model (global namespace and LOR_DiceSystem): a plain
// stand-in, not the game. It holds the members the mod calls, and the few host-side members that
// the start and the tests use to play the game's part: make a unit, give it a passive, hand it a
// card, use a card, run a round start or end. Script hooks do nothing in the base classes.
using System;
using System.Collections.Generic;
using System.Linq;
using LOR_DiceSystem;
using UnityEngine;

namespace LOR_DiceSystem
{
    public enum BehaviourDetail
    {
        Slash,
        Penetrate,
        Hit,
        Guard,
        Evasion
    }

    public class DiceStatBonus
    {
        public int min;
        public int max;
        public int power;
        public int dmg;
        public int dmgRate;
    }
}

public enum AtkResist { Normal, Weak, Endure, Immune }
public enum DamageType { Attack, Buf, Emotion }
public enum KeywordBuf { None, Decay }
public enum BufPositiveType { None, Positive, Negative }
public enum BattleUnitTurnState { WAIT_CARD, WAIT_CONTROL, BREAK }
public enum Faction { Enemy, Player }
public enum EmotionCoinType { Positive, Negative }
public enum Direction { LEFT, RIGHT }
public enum DiceMatch { AllAttackDice, NextDice }

public class LorId
{
    public string packageId;
    public int id;

    public LorId(string packageId, int id)
    {
        this.packageId = packageId;
        this.id = id;
    }

    public override bool Equals(object obj) => obj is LorId other && other.packageId == this.packageId && other.id == this.id;
    public override int GetHashCode() => (this.packageId ?? "").GetHashCode() ^ this.id;
    public override string ToString() => $"{this.packageId}:{this.id}";
    public static bool operator ==(LorId a, LorId b) => Equals(a, b);
    public static bool operator !=(LorId a, LorId b) => !Equals(a, b);
}

public class Singleton<T> where T : class, new()
{
    private static T _instance;
    public static T Instance => _instance ?? (_instance = new T());
}

public class SingletonBehavior<T> where T : MonoBehaviour, new()
{
    private static T _instance;
    public static T Instance => _instance ?? (_instance = new T());
}

public static class RandomUtil
{
    private static readonly System.Random random = new System.Random();

    /// <summary>Inclusive at both ends.</summary>
    public static int Range(int min, int max) => random.Next(min, max + 1);
    public static T SelectOne<T>(List<T> list) => list[random.Next(list.Count)];
    public static T SelectOne<T>(params T[] array) => array[random.Next(array.Length)];
}

public class BattleUnitModel
{
    public int hp;
    public int MaxHp;
    public Faction faction;
    public int index;
    public Direction direction;
    public BattleUnitTurnState turnState;
    public BookModel Book = new BookModel();
    public UnitBattleDataModel UnitData = new UnitBattleDataModel();
    public BattleCardTotalResult battleCardResultLog;
    public BattleUnitBufListDetail bufListDetail = new BattleUnitBufListDetail();
    public BattleUnitPassiveDetail passiveDetail;
    public BattleUnitEmotionDetail emotionDetail = new BattleUnitEmotionDetail();
    public BattleAllyCardDetail allyCardDetail = new BattleAllyCardDetail();
    public BattlePlayCardSlotDetail cardSlotDetail = new BattlePlayCardSlotDetail();
    public BattleUnitBreakDetail breakDetail = new BattleUnitBreakDetail();
    private bool _dead;

    /// <summary>Host: a unit in that slot of its side, at full HP and stagger.</summary>
    public BattleUnitModel(Faction faction, int index, int maxHp)
    {
        this.faction = faction;
        this.index = index;
        this.MaxHp = this.hp = maxHp;
        this.breakDetail.breakGauge = this.breakDetail.defaultBreakGauge = maxHp;
        this.passiveDetail = new BattleUnitPassiveDetail(this);
    }

    public void RecoverHP(int v)
    {
        this.hp = Math.Min(this.MaxHp, this.hp + v);
        foreach (PassiveAbilityBase passive in this.passiveDetail.PassiveList.ToArray())
        {
            passive.OnRecoverHp(v);
        }
    }

    /// <summary>
    /// This stub only lowers HP, floored at 0. It never calls Die, so a unit at 0 HP still counts
    /// as alive for GetAliveList and its passives never hear OnDie. The damage type matters only
    /// for the passive immunity check. In the game, a unit brought to 0 HP dies.
    /// </summary>
    public void TakeDamage(int v, DamageType type)
    {
        if (!this.passiveDetail.PassiveList.Exists(x => x.IsImmuneDmg(type)))
        {
            this.hp = Math.Max(0, this.hp - v);
        }
    }

    /// <summary>The stand-in knows no status immunities.</summary>
    public bool IsImmune(KeywordBuf keyword) => false;

    public bool CanRecoverBreak(int v) => !this.IsDead();

    public void Die()
    {
        this._dead = true;
        foreach (PassiveAbilityBase passive in this.passiveDetail.PassiveList.ToArray())
        {
            passive.OnDie();
        }
    }

    public bool IsDead() => this._dead;

    private IEnumerable<BattleUnitBuf> LiveBufs() => this.bufListDetail.GetActivatedBufList().Where(x => !x.IsDestroyed()).ToArray();

    /// <summary>Host: the round begins for this unit.</summary>
    public void OnRoundStart()
    {
        this.cardSlotDetail.OnRoundStart();
        foreach (PassiveAbilityBase passive in this.passiveDetail.PassiveList.ToArray())
        {
            passive.OnRoundStart();
        }
        foreach (BattleUnitBuf buf in this.LiveBufs())
        {
            buf.OnRoundStart();
        }
    }

    /// <summary>Host: the round ends for this unit; destroyed statuses are cleared away.</summary>
    public void OnRoundEnd()
    {
        foreach (PassiveAbilityBase passive in this.passiveDetail.PassiveList.ToArray())
        {
            passive.OnRoundEnd();
        }
        foreach (BattleUnitBuf buf in this.LiveBufs())
        {
            buf.OnRoundEnd();
        }
        this.bufListDetail.GetActivatedBufList().RemoveAll(x => x.IsDestroyed());
    }

    /// <summary>Host: this unit uses a card; its ability, passives and statuses hear of it.</summary>
    public void OnUseCard(BattlePlayingCardDataInUnitModel card)
    {
        card.cardAbility?.OnUseCard();
        foreach (PassiveAbilityBase passive in this.passiveDetail.PassiveList.ToArray())
        {
            passive.OnUseCard(card);
        }
        foreach (BattleUnitBuf buf in this.LiveBufs())
        {
            buf.OnUseCard(card);
        }
    }
}

public class UnitBattleDataModel
{
    public UnitDataModel unitData = new UnitDataModel();
}

public class UnitDataModel
{
    public LorId id;
}

public class BattleUnitBufListDetail
{
    private readonly List<BattleUnitBuf> _bufList = new List<BattleUnitBuf>();

    public List<BattleUnitBuf> GetActivatedBufList() => this._bufList;

    public void AddBuf(BattleUnitBuf buf) => this._bufList.Add(buf);

    /// <summary>Adds stacks of a keyword status; those that cards inflict here are negative.</summary>
    public void AddKeywordBufByCard(KeywordBuf keyword, int stack, BattleUnitModel actor)
    {
        // The actor is ignored here. A new stack becomes a plain BattleUnitBuf with only its
        // keyword and a Negative type set, so none of that keyword's own effects run. The game
        // instead makes the keyword's own status class.
        BattleUnitBuf buf = this._bufList.Find(x => x.bufType == keyword && !x.IsDestroyed());
        if (buf == null)
        {
            buf = new BattleUnitBuf { bufType = keyword, positiveType = BufPositiveType.Negative };
            this.AddBuf(buf);
        }
        buf.stack += stack;
    }

    public void RemoveBufAll(BufPositiveType type) => this._bufList.RemoveAll(x => x.positiveType == type);
}

public class BattleUnitPassiveDetail
{
    private readonly BattleUnitModel _self;
    public readonly List<PassiveAbilityBase> PassiveList = new List<PassiveAbilityBase>();

    public BattleUnitPassiveDetail(BattleUnitModel self)
    {
        this._self = self;
    }

    public bool HasPassive<T>() where T : PassiveAbilityBase => this.PassiveList.Exists(x => x is T);

    /// <summary>Host: gives the unit a passive.</summary>
    public PassiveAbilityBase AddPassive(PassiveAbilityBase passive)
    {
        passive.owner = this._self;
        this.PassiveList.Add(passive);
        return passive;
    }
}

public class BattleUnitEmotionDetail
{
    /// <summary>The coins made toward the next level: the level's progress.</summary>
    public readonly List<EmotionCoinType> emotionCoins = new List<EmotionCoinType>();

    public int EmotionLevel { get; private set; }

    public void SetEmotionLevel(int level) => this.EmotionLevel = level;

    public void Reset() => this.emotionCoins.Clear();

    public int CreateEmotionCoin(EmotionCoinType type, int count)
    {
        this.emotionCoins.AddRange(Enumerable.Repeat(type, count));
        return count;
    }
}

public class BattleAllyCardDetail
{
    private readonly List<BattleDiceCardModel> _deck = new List<BattleDiceCardModel>();
    private readonly List<BattleDiceCardModel> _hand = new List<BattleDiceCardModel>();

    /// <summary>Host: the cards still to draw, first drawn first.</summary>
    public List<BattleDiceCardModel> GetDeck() => this._deck;

    public List<BattleDiceCardModel> GetHand() => this._hand;

    public void DrawCards(int count)
    {
        for (int i = 0; i < count && this._deck.Count > 0; i++)
        {
            this._hand.Add(this._deck[0]);
            this._deck.RemoveAt(0);
        }
    }

    public void DiscardACardRandomlyByAbility(int count)
    {
        for (int i = 0; i < count && this._hand.Count > 0; i++)
        {
            this._hand.Remove(RandomUtil.SelectOne(this._hand));
        }
    }

    public BattleDiceCardModel AddNewCard(LorId id)
    {
        BattleDiceCardModel card = new BattleDiceCardModel(id);
        this._hand.Add(card);
        return card;
    }
}

/// <summary>The unit's light.</summary>
public class BattlePlayCardSlotDetail
{
    public int PlayPoint;
    public int MaxPlayPoint = 3;
    private int _loseWhenStartRound;

    public int GetMaxPlayPoint() => this.MaxPlayPoint;

    public void RecoverPlayPoint(int v) => this.PlayPoint = Math.Min(this.MaxPlayPoint, this.PlayPoint + v);

    public void LoseWhenStartRound(int v) => this._loseWhenStartRound += v;

    internal void OnRoundStart()
    {
        this.PlayPoint = Math.Max(0, this.PlayPoint - this._loseWhenStartRound);
        this._loseWhenStartRound = 0;
    }
}

/// <summary>The unit's stagger.</summary>
public class BattleUnitBreakDetail
{
    public int breakGauge;
    public int defaultBreakGauge;
    public int breakLife;
    public bool nextTurnBreak;

    public int GetDefaultBreakGauge() => this.defaultBreakGauge;

    public void RecoverBreak(int v) => this.breakGauge = Math.Min(this.defaultBreakGauge, this.breakGauge + v);

    public void RecoverBreakLife(int v, bool force) => this.breakLife += v;
}

public class BattleCardBehaviourResult
{
    public delegate void BehaviourEvent();
}

public class BattleCardTotalResult
{
    /// <summary>The passives logged for this card.</summary>
    public readonly List<PassiveAbilityBase> passives = new List<PassiveAbilityBase>();
    private readonly List<BattleCardBehaviourResult.BehaviourEvent> _useCardEvents = new List<BattleCardBehaviourResult.BehaviourEvent>();

    public void SetPassiveAbility(PassiveAbilityBase passive) => this.passives.Add(passive);

    public void SetUseCardEvent(BattleCardBehaviourResult.BehaviourEvent e) => this._useCardEvents.Add(e);

    /// <summary>Host: the card's use resolves.</summary>
    public void RunUseCardEvents() => this._useCardEvents.ForEach(e => e());
}

public class BookModel
{
    private readonly Dictionary<BehaviourDetail, AtkResist> _resistHP = new Dictionary<BehaviourDetail, AtkResist>();
    private readonly Dictionary<BehaviourDetail, AtkResist> _resistBP = new Dictionary<BehaviourDetail, AtkResist>();

    public void SetResistHP(BehaviourDetail detail, AtkResist resist) => this._resistHP[detail] = resist;

    public void SetResistBP(BehaviourDetail detail, AtkResist resist) => this._resistBP[detail] = resist;

    /// <summary>Back to the book's own resists, all Normal here.</summary>
    public void SetOriginalResists()
    {
        this._resistHP.Clear();
        this._resistBP.Clear();
    }

    public AtkResist GetResistHP(BehaviourDetail detail) => this._resistHP.TryGetValue(detail, out AtkResist r) ? r : AtkResist.Normal;

    public AtkResist GetResistBP(BehaviourDetail detail) => this._resistBP.TryGetValue(detail, out AtkResist r) ? r : AtkResist.Normal;
}

public class BattleObjectManager
{
    public static BattleObjectManager instance = new BattleObjectManager();
    private readonly List<BattleUnitModel> _units = new List<BattleUnitModel>();

    /// <summary>Host: puts a unit on the field.</summary>
    public BattleUnitModel AddUnit(BattleUnitModel unit)
    {
        this._units.Add(unit);
        return unit;
    }

    /// <summary>Host: empties the field between battles.</summary>
    public void Clear() => this._units.Clear();

    public List<BattleUnitModel> GetList() => this._units.ToList();

    public List<BattleUnitModel> GetList(Faction faction) => this._units.Where(x => x.faction == faction).OrderBy(x => x.index).ToList();

    public List<BattleUnitModel> GetAliveList(Faction faction) => this.GetList(faction).FindAll(x => !x.IsDead());

    public List<BattleUnitModel> GetAliveList(bool onlyPlayerSide) => this._units.FindAll(x => !x.IsDead() && (!onlyPlayerSide || x.faction == Faction.Player));

    public List<BattleUnitModel> GetAliveList_opponent(Faction faction) => this._units.FindAll(x => !x.IsDead() && x.faction != faction);

    /// <summary>Nothing is drawn here.</summary>
    public void InitUI()
    {
    }
}

public class StageController
{
    public BattleUnitModel AddNewUnit(Faction faction, LorId unitId, int index, int extra)
    {
        // Every unit made here gets a fixed 100 HP and the default empty book, and the extra
        // argument is ignored. The game takes a unit's HP from the unit's own data.
        BattleUnitModel unit = new BattleUnitModel(faction, index, 100);
        unit.UnitData.unitData.id = unitId;
        return BattleObjectManager.instance.AddUnit(unit);
    }
}

public class BattleDiceCardModel
{
    private readonly LorId _id;
    public bool exhaust;

    public BattleDiceCardModel(LorId id)
    {
        this._id = id;
    }

    public LorId GetID() => this._id;
}

public class BattleDiceBehavior
{
    public BehaviourDetail Detail;
    public BattlePlayingCardDataInUnitModel card;
    public readonly List<DiceCardAbilityBase> abilityList = new List<DiceCardAbilityBase>();

    /// <summary>The sum of every bonus applied to this die.</summary>
    public DiceStatBonus StatBonus { get; } = new DiceStatBonus();

    public static bool IsAttack(BehaviourDetail detail) => detail == BehaviourDetail.Slash || detail == BehaviourDetail.Penetrate || detail == BehaviourDetail.Hit;

    public void ApplyDiceStatBonus(DiceStatBonus bonus)
    {
        this.StatBonus.min += bonus.min;
        this.StatBonus.max += bonus.max;
        this.StatBonus.power += bonus.power;
        this.StatBonus.dmg += bonus.dmg;
        this.StatBonus.dmgRate += bonus.dmgRate;
    }

    /// <summary>Host: gives this die an ability.</summary>
    public T AddAbility<T>(T ability) where T : DiceCardAbilityBase
    {
        ability.card = this.card;
        ability.behavior = this;
        this.abilityList.Add(ability);
        return ability;
    }
}

public class BattlePlayingCardDataInUnitModel
{
    public BattleUnitModel owner;
    public BattleUnitModel target;
    public BattleDiceCardModel card;
    public DiceCardSelfAbilityBase cardAbility;
    public readonly List<BattleDiceBehavior> dice = new List<BattleDiceBehavior>();

    /// <summary>The index of the die now rolling.</summary>
    public int currentDiceIndex;

    /// <summary>Host: a card played by its owner at a target, with its ability and dice.</summary>
    public BattlePlayingCardDataInUnitModel(BattleUnitModel owner, BattleUnitModel target, BattleDiceCardModel card, DiceCardSelfAbilityBase cardAbility, params BehaviourDetail[] dice)
    {
        this.owner = owner;
        this.target = target;
        this.card = card;
        this.cardAbility = cardAbility;
        if (cardAbility != null)
        {
            cardAbility.card = this;
        }
        foreach (BehaviourDetail detail in dice)
        {
            this.dice.Add(new BattleDiceBehavior { Detail = detail, card = this });
        }
    }

    private List<BattleDiceBehavior> Match(DiceMatch match)
    {
        if (match == DiceMatch.NextDice)
        {
            return this.dice.Skip(this.currentDiceIndex + 1).Take(1).ToList();
        }
        return this.dice.FindAll(x => BattleDiceBehavior.IsAttack(x.Detail));
    }

    /// <summary>Each matching die gets its own instance of the ability.</summary>
    public void ApplyDiceAbility(DiceMatch match, DiceCardAbilityBase ability)
    {
        foreach (BattleDiceBehavior die in this.Match(match))
        {
            die.AddAbility((DiceCardAbilityBase)Activator.CreateInstance(ability.GetType()));
        }
    }

    public void AddDiceMaxValue(DiceMatch match, int value)
    {
        foreach (BattleDiceBehavior die in this.Match(match))
        {
            die.ApplyDiceStatBonus(new DiceStatBonus { max = value });
        }
    }
}

public class PassiveAbilityBase
{
    public BattleUnitModel owner;

    public bool IsAttackDice(BehaviourDetail detail) => BattleDiceBehavior.IsAttack(detail);

    public virtual int SpeedDiceNumAdder() => 0;
    public virtual void BeforeRollDice(BattleDiceBehavior behavior) { }
    public virtual void OnWinParrying(BattleDiceBehavior behavior) { }
    public virtual void OnRecoverHp(int amount) { }
    public virtual void OnUseCard(BattlePlayingCardDataInUnitModel curCard) { }
    public virtual bool IsImmuneDmg(DamageType type, KeywordBuf keyword = KeywordBuf.None) => false;
    public virtual void OnWaveStart() { }
    public virtual void OnRoundStart() { }
    public virtual void OnRoundEnd() { }
    public virtual void OnDie() { }
    public virtual double ChangeDamage(BattleUnitModel attacker, double dmg) => dmg;
    public virtual int GetBreakDamageReduction(BattleDiceBehavior behavior) => 0;
}

public class DiceCardAbilityBase
{
    public BattlePlayingCardDataInUnitModel card;
    public BattleDiceBehavior behavior;

    public BattleUnitModel owner => this.card?.owner;

    public virtual string[] Keywords => new string[0];
    public virtual void OnSucceedAttack() { }
    public virtual void OnSucceedAttack(BattleUnitModel target) { }
    public virtual void BeforeGiveDamage(BattleUnitModel target) { }
    public virtual void OnLoseParrying() { }
}

public class DiceCardSelfAbilityBase
{
    public BattlePlayingCardDataInUnitModel card;

    public BattleUnitModel owner => this.card?.owner;

    public virtual string[] Keywords => new string[0];
    public virtual void OnUseCard() { }
    public virtual void BeforeRollDice(BattleDiceBehavior behavior) { }
    public virtual bool OnChooseCard(BattleUnitModel owner) => true;
    public virtual int GetCostAdder(BattleUnitModel unit, BattleDiceCardModel self) => 0;
}

public class BattleUnitBuf
{
    protected BattleUnitModel _owner;
#pragma warning disable CS0169 // the mod sets these two by reflection
    private Sprite _bufIcon;
    private bool _iconInit;
#pragma warning restore CS0169
    private bool _destroyed;
    public int stack;
    public KeywordBuf bufType;
    public BufPositiveType positiveType;

    public BattleUnitModel owner => this._owner;

    protected virtual string keywordId => "";

    /// <summary>Host: the keyword whose text the status shows.</summary>
    public string GetKeywordId() => this.keywordId;

    public void Destroy() => this._destroyed = true;
    public bool IsDestroyed() => this._destroyed;

    public virtual void OnRoundStart() { }
    public virtual void OnRoundEnd() { }
    public virtual void OnUseCard(BattlePlayingCardDataInUnitModel card) { }
    public virtual void OnTakeDamageByAttack(BattleDiceBehavior atkDice, int dmg) { }
    public virtual void BeforeRollDice(BattleDiceBehavior behavior) { }
    public virtual int SpeedDiceNumAdder() => 0;
    public virtual int GetDamageIncreaseRate() => 0;
    public virtual int GetBreakDamageIncreaseRate() => 0;
    public virtual int GetDamageReduction(BattleDiceBehavior behavior) => 0;
    public virtual int GetBreakDamageReduction(BehaviourDetail behaviourDetail) => 0;
    public virtual bool NullifyNotTargetable() => false;
}
