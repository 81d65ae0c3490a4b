// Stand-in for the game: a body's skill slot (its stock and recharge) and the locator of a body's four skills.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
    public class GenericSkill : MonoBehaviour
    {
        public SkillDef skillDef;

        public float baseRechargeInterval;

        public int maxStock = 1;

        /// <summary>How many stocks one recharge gives.</summary>
        public int rechargeStock = 1;

        public int stock;

        /// <summary>The time gathered toward the next recharge.</summary>
        public float rechargeStopwatch;

        private CharacterBody cachedCharacterBody;

        public CharacterBody characterBody => cachedCharacterBody ? cachedCharacterBody : (cachedCharacterBody = GetComponent<CharacterBody>());

        /// <summary>The time one recharge takes (nothing in the stand-in shortens it).</summary>
        public float finalRechargeInterval => baseRechargeInterval;

        public void RunRecharge(float dt) => RunRecharge(dt, false);

        /// <summary>Gathers dt toward recharges; each full interval gives rechargeStock stocks, up to maxStock.</summary>
        private void RunRecharge(float dt, bool continuous) =>
            HookEndpointManager.Run<Action<GenericSkill, float, bool>>(MethodBase.GetCurrentMethod(), RunRechargeBody)(this, dt, continuous);

        private static void RunRechargeBody(GenericSkill self, float dt, bool continuous)
        {
            if (self.stock >= self.maxStock)
            {
                return;
            }
            self.rechargeStopwatch += dt;
            while (self.stock < self.maxStock && self.rechargeStopwatch >= self.finalRechargeInterval)
            {
                self.rechargeStopwatch -= self.finalRechargeInterval;
                self.stock = Math.Min(self.maxStock, self.stock + self.rechargeStock);
                if (self.finalRechargeInterval <= 0f)
                {
                    self.stock = self.maxStock;
                }
            }
            if (self.stock >= self.maxStock)
            {
                self.rechargeStopwatch = 0f;
            }
        }

        /// <summary>Uses the skill if it has the stock for it: the stock is spent and the body told; false if it had too little.</summary>
        public bool ExecuteIfReady()
        {
            int cost = skillDef ? skillDef.stockToConsume : 1;
            if (stock < cost)
            {
                return false;
            }
            stock -= cost;
            if (characterBody)
            {
                characterBody.OnSkillActivated(this);
                characterBody.OnSkillCooldown(this, cost);
            }
            return true;
        }

        /// <summary>Recharges a share of one interval.</summary>
        public void RechargeFraction(float fraction) => RunRecharge(fraction * finalRechargeInterval);

        /// <summary>An ammo pack: one recharge's worth of stock, up to maxStock.</summary>
        public void ApplyAmmoPack()
        {
            if (stock < maxStock)
            {
                stock = Math.Min(maxStock, stock + rechargeStock);
                if (stock >= maxStock)
                {
                    rechargeStopwatch = 0f;
                }
            }
        }

        private void FixedUpdate()
        {
            RunRecharge(Time.fixedDeltaTime, true);
        }
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill utility;
        public GenericSkill special;
    }
}
