/*
 * Passive ability with no members of its own, so it keeps all PassiveAbilityBase behaviour.
 */
using LOR_DiceSystem;
using UnityEngine;

namespace BELREBEX
{
    public class PassiveAbility_96660036 : PassiveAbilityBase
    {

    }
}
