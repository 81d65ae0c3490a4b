// Stand-in for the game: its grab-bag of helpers (rolls, team item counts, shuffles, sounds, ghosts).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    public static class Util
    {
        /// <summary>Which masters GetTotalItemCountFromTeam counts.</summary>
        public class GetTotalItemCountFromTeamArgs
        {
            public ItemIndex itemIndex;
            public TeamIndex? requiredTeam;
            public bool requiresAlive;
            public bool requiresConnected;
            public bool onlyPlayerControlledCharacters;

            public GetTotalItemCountFromTeamArgs(ItemIndex itemIndex)
            {
                this.itemIndex = itemIndex;
            }
        }

        private static readonly System.Random random = new System.Random();

        /// <summary>A percent roll with the master's luck.</summary>
        public static bool CheckRoll(float percentChance, CharacterMaster effectOriginMaster) =>
            CheckRoll(percentChance, effectOriginMaster ? effectOriginMaster.luck : 0f, effectOriginMaster);

        /// <summary>
        /// A percent roll. Luck rerolls: with positive luck the roll is made 1 + luck times and any success counts,
        /// with negative luck it is made 1 − luck times and every one must succeed.
        /// </summary>
        public static bool CheckRoll(float percentChance, float luck = 0f, CharacterMaster effectOriginMaster = null)
        {
            if (percentChance <= 0f)
            {
                return false;
            }
            if (percentChance >= 100f)
            {
                return true;
            }
            int extraRolls = (int)Math.Floor(Math.Abs(luck));
            bool success = Roll(percentChance);
            for (int i = 0; i < extraRolls; i++)
            {
                if (luck > 0f ? success : !success)
                {
                    break;
                }
                success = Roll(percentChance);
            }
            return success;
        }

        private static bool Roll(float percentChance) => random.NextDouble() * 100.0 < percentChance;

        /// <summary>The item's count summed over the masters that the args select.</summary>
        public static int GetTotalItemCountFromTeam(GetTotalItemCountFromTeamArgs args)
        {
            int total = 0;
            foreach (CharacterMaster master in CharacterMaster.readOnlyInstancesList)
            {
                if (args.requiredTeam.HasValue && master.teamIndex != args.requiredTeam.Value)
                {
                    continue;
                }
                PlayerCharacterMasterController player = master.playerCharacterMasterController;
                if (args.onlyPlayerControlledCharacters && !player)
                {
                    continue;
                }
                if (args.requiresConnected && player && !player.isConnected)
                {
                    continue;
                }
                if (args.requiresAlive)
                {
                    CharacterBody body = master.GetBody();
                    if (!body || !body.healthComponent || !body.healthComponent.alive)
                    {
                        continue;
                    }
                }
                if (master.inventory)
                {
                    total += master.inventory.GetItemCountEffective(args.itemIndex);
                }
            }
            return total;
        }

        /// <summary>The item's count summed over every master.</summary>
        public static int GetItemCountGlobal(ItemIndex itemIndex, bool requiresAlive, bool requiresConnected = true) =>
            GetTotalItemCountFromTeam(new GetTotalItemCountFromTeamArgs(itemIndex) { requiresAlive = requiresAlive, requiresConnected = requiresConnected });

        /// <summary>An amplification of a percent turned into the reduction that undoes it: 100·(1 − 1/(1 + a/100)).</summary>
        public static float ConvertAmplificationPercentageIntoReductionPercentage(float amplificationPercentage) =>
            (1f - 1f / (1f + amplificationPercentage / 100f)) * 100f;

        /// <summary>The damage of an on-hit proc: the coefficient times the hit that procced it, never less than the coefficient times the attacker's damage stat.</summary>
        public static float OnHitProcDamage(float damageThatProccedIt, float damageStat, float damageCoefficient) =>
            Math.Max(damageThatProccedIt, damageStat) * damageCoefficient;

        /// <summary>Sets a reference to a destroyed object to a real null.</summary>
        public static void NullifyIfInvalid<T>(ref T obj) where T : UnityEngine.Object
        {
            if (!obj)
            {
                obj = null;
            }
        }

        /// <summary>Plays a sound on an object through the sound engine; returns the playing id.</summary>
        public static uint PlaySound(string soundString, GameObject gameObject) => AkSoundEngine.PostEvent(soundString, gameObject);

        /// <summary>A rotation looking along the direction; the identity for a zero direction.</summary>
        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) =>
            forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward);

        public static void ShuffleList<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.RandomRangeInt(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        public static void ShuffleList<T>(List<T> list, Xoroshiro128Plus rng)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = rng.RangeInt(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        public static void ShuffleArray<T>(T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.RandomRangeInt(0, i + 1);
                (array[i], array[j]) = (array[j], array[i]);
            }
        }

        /// <summary>A ghost of a prefab: a copy at the owner's place, on the given team, that lasts duration seconds.</summary>
        public static GameObject TryToCreateGhost(GameObject prefab, GameObject owner, TeamIndex teamIndex, int duration)
        {
            if (!prefab || !owner)
            {
                return null;
            }
            GameObject ghost = UnityEngine.Object.Instantiate(prefab, owner.transform.position, owner.transform.rotation);
            TeamFilter teamFilter = ghost.GetComponent<TeamFilter>();
            if (teamFilter)
            {
                teamFilter.teamIndex = teamIndex;
            }
            UnityEngine.Object.Destroy(ghost, duration);
            return ghost;
        }
    }

    /// <summary>Helpers on Unity objects.</summary>
    public static class UnityObjectExtensions
    {
        /// <summary>The object, or a real null if it is destroyed.</summary>
        public static T AsValidOrNull<T>(this T obj) where T : UnityEngine.Object => obj ? obj : null;
    }
}
