// The start: plays the host game's part with the stand-ins in stubs/. It loads the mod as the
// loader does, opens the story map and the invitation screen, runs one round with a passive, a
// card ability and a dice ability made from their class names, and plays one attack effect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BaseMod;
using LOR_DiceSystem;
using UnityEngine;

Assembly mod = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "ObriVia.dll"));
ModLoader.Load(mod);
object Script(string name) => Activator.CreateInstance(mod.GetTypes().Single(x => x.Name == name));
object Static(string type, string field) => mod.GetType(type).GetField(field).GetValue(null);
string Statuses(BattleUnitModel unit) => string.Join(", ", unit.bufListDetail.GetActivatedBufList().Select(x => $"{x.GetType().Name.Replace("BattleUnitBuf_", "")} {x.stack}"));

// The story map: a panel with a Story_26 and a Story_35 icon; the mod's stage 98406602 is released.
foreach (int id in new[] { 98406601, 98406602, 98406603 })
{
    Singleton<StageClassInfoList>.Instance.Add(new StageClassInfo { id = Tools.MakeLorId(id), currentState = id == 98406602 ? StoryState.Released : StoryState.None });
}
UIStoryProgressPanel panel = new GameObject().AddComponent<UIStoryProgressPanel>();
Transform map = new Transform();
panel.AddIcon(UIStoryLine.Story_26, map);
panel.AddIcon(UIStoryLine.Story_35, map);
panel.SetStoryLine();
foreach (var slot in (Dictionary<List<StageClassInfo>, UIStoryProgressIconSlot>)Static("QUAVEDEX.Harmony_Patch", "Storyslots"))
{
    Console.WriteLine($"story map: icon for stage {slot.Key[0].id} at {slot.Value.transform.localPosition}, active {slot.Value.isActiveStory}");
}

// The invitation screen: the player holds one copy of book 1 and none of the mod's books.
DropBookInventoryModel books = Singleton<DropBookInventoryModel>.Instance;
books.AddBook(Tools.MakeLorId(1), 1);
Console.WriteLine("invitation books: " + string.Join(", ", books.GetBookList_invitationBookList()));
UIInvitationDropBookSlot bookSlot = new GameObject().AddComponent<UIInvitationDropBookSlot>();
foreach (int id in new[] { 1, 98506609 })
{
    bookSlot.SetData_DropBook(Tools.MakeLorId(id));
    Console.WriteLine($"drop-book slot {id}: {bookSlot.BookNumText}");
}

// One round: the user (passive 900066010) plays a card with ST_1_1 whose blunt die holds AN_0_4.
BattleUnitModel user = BattleObjectManager.instance.AddUnit(new BattleUnitModel(Faction.Player, 0, 400));
BattleUnitModel foe = BattleObjectManager.instance.AddUnit(new BattleUnitModel(Faction.Enemy, 0, 100));
PassiveAbilityBase passive = user.passiveDetail.AddPassive((PassiveAbilityBase)Script("PassiveAbility_900066010"));
BattlePlayingCardDataInUnitModel card = new BattlePlayingCardDataInUnitModel(user, foe, new BattleDiceCardModel(Tools.MakeLorId(1)), (DiceCardSelfAbilityBase)Script("DiceCardSelfAbility_ST_1_1"), BehaviourDetail.Hit);
DiceCardAbilityBase dice = card.dice[0].AddAbility((DiceCardAbilityBase)Script("DiceCardAbility_AN_0_4"));
user.OnRoundStart();
foe.OnRoundStart();
Console.WriteLine("round start, user's resists: " + string.Join(", ", new[] { BehaviourDetail.Slash, BehaviourDetail.Penetrate, BehaviourDetail.Hit }.Select(x => $"{x} {user.Book.GetResistHP(x)}")));
user.OnUseCard(card);
dice.OnSucceedAttack(foe);
Console.WriteLine($"user uses the card and hits: user [{Statuses(user)}], foe [{Statuses(foe)}], foe takes +{foe.bufListDetail.GetActivatedBufList().Sum(x => x.GetDamageIncreaseRate())}% damage");
int damage = (int)passive.ChangeDamage(foe, 50);
user.TakeDamage(damage, DamageType.Attack);
user.bufListDetail.GetActivatedBufList().ForEach(x => x.OnTakeDamageByAttack(null, damage));
Console.WriteLine($"foe hits user for 50: cut to {damage}, user hp {user.hp}/{user.MaxHp}");
user.OnRoundEnd();
foe.OnRoundEnd();
Console.WriteLine($"round end: user [{Statuses(user)}], foe [{Statuses(foe)}]");

// One attack effect, from a right-facing user, half a second after it starts.
user.direction = Direction.RIGHT;
GameObject effectObject = new GameObject();
SpriteRenderer renderer = effectObject.AddComponent<SpriteRenderer>();
var effect = (Battle.DiceAttackEffect.DiceAttackEffect)effectObject.AddComponent(mod.GetTypes().Single(x => x.Name == "DiceAttackEffect_Anna_J"));
effect.Initialize(new BattleUnitView { model = user }, new BattleUnitView { model = foe }, 1);
Time.deltaTime = 0.5f;
effectObject.SendMessage("Update");
var sprites = (Dictionary<string, Sprite>)Static("TallaTo.Harmony_Patch", "EffectSprites");
Console.WriteLine($"effect Anna_J: sprite {sprites.Single(x => x.Value == renderer.sprite).Key}, turned {2 * Math.Acos(effect.transform.localRotation.w) * 180 / Math.PI:0} degrees, alpha {renderer.material.color.a}");
