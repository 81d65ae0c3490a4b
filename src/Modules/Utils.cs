/*
 * Static helpers shared across the mod. They cover reflection lookup of lambda bodies, a debug
 * dump of a GameObject's components, and tooltip stack text. They also include a stat snapshot for
 * a state, stacking formulas, and a buff whose stacks expire one at a time. None of them keep
 * state between calls.
 */
using EntityStates;
using RoR2;
using RoR2.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GalvoVel.Modules
{
    public static class Utils
    {
        /// <summary>
        /// Collects lambda and local-function bodies in two passes. The first takes methods inside
        /// nested closure types, whose names contain "&lt;&gt;". The second takes methods on t
        /// itself whose names contain "&lt;". Only methods whose name contains methodName are kept.
        /// ~BindingFlags.Default sets every flag bit, so public, non-public, static and instance
        /// members are all searched. Sorting by name gives a repeatable order, so callers can pick
        /// a result by index.
        /// </summary>
        public static List<MethodInfo> GetAnonymousMethods(Type t, string methodName)
        {
            var result = new List<MethodInfo>();

            var nestedTypes = t.GetNestedTypes(~BindingFlags.Default);
            foreach (Type nested in nestedTypes)
            {
                if (!nested.Name.Contains("<>"))
                    continue;

                foreach (var method in nested.GetMethods(~BindingFlags.Default))
                {
                    if (method.Name.Contains(methodName))
                        result.Add(method);
                }
            }

            foreach (var method in t.GetMethods(~BindingFlags.Default))
            {
                if (!method.Name.Contains("<"))
                    continue;
                if (method.Name.Contains(methodName))
                    result.Add(method);
            }

            return result.OrderBy(m => m.Name).ToList();
        }

        public static void DumpComponents(GameObject gameObject)
        {
            // Covers the object itself and its active children, logging each component at Message
            // level.
            Component[] components = gameObject.GetComponentsInChildren(typeof(Component));
            foreach (Component component in components)
            {
                Log.Message(component);
            }
        }

        /// <summary>
        /// Formats the per-stack tooltip suffix. For example, 10 with "%" gives "
        /// &lt;style=cStack&gt;(+10% per stack)&lt;/style&gt;". -5 gives "(-5% per stack)", because
        /// the minus sign comes from the number itself. 0 gives an empty string.
        /// </summary>
        public static string GetStackDesc(float num, string type)
        {
            if (num > 0)
            {
                return string.Format(" <style=cStack>(+{0}{1} per stack)</style>", num, type);
            }
            else if (num < 0)
            {
                return string.Format(" <style=cStack>({0}{1} per stack)</style>", num, type);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Copies the body's current attack speed, damage, crit and move speed into the state's
        /// stat fields; with no body, the fields are left unchanged.
        /// </summary>
        public static void OrigOnEnter(BaseState self)
        {
            // Base OnEnter()
            if (self.characterBody)
            {
                self.attackSpeedStat = self.characterBody.attackSpeed;
                self.damageStat = self.characterBody.damage;
                self.critStat = self.characterBody.crit;
                self.moveSpeedStat = self.characterBody.moveSpeed;
            }
        }

        /// <summary>
        /// Gives the base value for the first item plus stackStat for each further item. For
        /// example, base 10, stack 5, count 3 gives (10-5)+15 = 20. A count of 0 yields base minus
        /// stack.
        /// </summary>
        public static float GetStackedStats(float baseStat, float stackStat, int itemCount)
        {
            return (baseStat - stackStat) + (stackStat * itemCount);
        }

        /// <summary>
        /// Integer form of GetStackedStats, using the same formula.
        /// </summary>
        public static int GetStackedStatsInt(int baseStat, int stackStat, int itemCount)
        {
            return (baseStat - stackStat) + (stackStat * itemCount);
        }

        /// <summary>
        /// Returns 1 + (itemCount-1)·f/(1-f), because (1+baseDef)/baseDef - 2 simplifies to
        /// f/(1-f). For f = 0.5 this gives 1 at one item, 2 at two and 3 at three. Dividing by the
        /// result therefore gives diminishing returns that never reach zero. An f of 1 makes
        /// baseDef zero and the result non-finite.
        /// </summary>
        public static float ConvertReductionIntoStackingDivision(float baseFraction, int itemCount)
        {
            var baseDef = 1 - baseFraction;
            var baseDic = ((1 + baseDef) / baseDef) - 2;
            baseDic *= (itemCount - 1);
            baseDic++;
            return baseDic;
        }

        /// <summary>
        /// Adds one timed stack if the count is under maxStacks. It then rewrites every matching
        /// entry in timedBuffs so the k-th one (from 0) lasts duration + decayRate·k. With duration
        /// 5 and decayRate 1, three stacks last 5, 6 and 7 s, so they expire one per second instead
        /// of all at once. Existing stacks are refreshed even when the cap blocks a new one.
        /// </summary>
        public static void AddDecayingBuff(CharacterBody body, BuffIndex buffIndex, float duration, float decayRate, int maxStacks = int.MaxValue)
        {
            if (body != null)
            {
                if (body.GetBuffCount(buffIndex) < maxStacks)
                    body.AddTimedBuff(buffIndex, duration);
                var buffCount = 0;
                foreach (var buff in body.timedBuffs)
                {
                    if (buff.buffIndex == buffIndex)
                    {
                        // Both fields are set so the stack's remaining time and its full length
                        // agree after the refresh.
                        buff.totalDuration = duration + (decayRate * buffCount);
                        buff.timer = duration + (decayRate * buffCount);
                        buffCount += 1;
                    }
                }
            }
        }

        // Get or Add Component
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            // Returns an existing component of type T when one is found and adds one only
            // otherwise, so repeated calls do not add duplicates.
            T component = gameObject.GetComponent<T>();

            if (component == null) component = gameObject.AddComponent<T>();

            return component;
        }

        /// <summary>
        /// Finds the nearest enemy of the body's team within range of its core, with no
        /// line-of-sight check. Gives true and the target's transform when one is found.
        /// </summary>
        public static bool GetTarget(CharacterBody body, out Transform target, float range)
        {
            BullseyeSearch search = new BullseyeSearch();
            search.teamMaskFilter = TeamMask.GetEnemyTeams(body.teamComponent.teamIndex);
            search.searchOrigin = body.corePosition;
            search.maxDistanceFilter = range;
            search.sortMode = BullseyeSearch.SortMode.Distance;
            search.filterByLoS = false;
            search.RefreshCandidates();
            HurtBox hurtBox = search.GetResults().FirstOrDefault();
            target = hurtBox ? hurtBox.transform : null;
            return target;
        }
    }
}
