/*
 * Whenever the owner recovers HP, the same amount is restored to up to two other living members of
 * its faction, chosen at random.
 */
using LOR_DiceSystem;
using System.Collections.Generic;
using UnityEngine;
namespace CJZ
{
    public class PassiveAbility_900066005 : PassiveAbilityBase
    {
        public override void OnRecoverHp(int amount)
        {
            base.OnRecoverHp(amount);
			List<BattleUnitModel> list = new List<BattleUnitModel>();
			foreach (BattleUnitModel battleUnitModel in BattleObjectManager.instance.GetAliveList(owner.faction))
			{
				if (battleUnitModel != owner)
				{
					list.Add(battleUnitModel);
				}
			}
			int num = 2;
			// Each pick is removed from the list, so no ally is healed twice; the loop stops after
			// two heals or when no candidates remain, so a single ally gets one heal.
			while (list.Count > 0 && num > 0)
			{
				BattleUnitModel battleUnitModel2 = RandomUtil.SelectOne<BattleUnitModel>(list);
				list.Remove(battleUnitModel2);
				battleUnitModel2.RecoverHP(amount);
				num--;
			}
		}
	}
}
