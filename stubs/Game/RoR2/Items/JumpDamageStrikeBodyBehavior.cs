// Stand-in for the game: the item behaviour that charges while its body runs and discharges the charge as a strike.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2.Items
{
    public class JumpDamageStrikeBodyBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => DLC3Content.Items.JumpDamageStrike;

        // Distance to run for one charge.
        public static float minDistancePerCharge = 1f;

        // Strike radius per charge and per stack.
        private const float radiusPerChargePerStack = 0.1f;

        public CharacterMotor motor;
        public bool isCharging;
        public float distanceTraveled;
        public bool displaysDirty;
        public bool auraDirty;

        private void Awake()
        {
            motor = GetComponent<CharacterMotor>();
        }

        public int GetItemCount() => stack;

        // While charging, the distance run this step counts toward the next charge buff.
        public void UpdateCharge(int buffCount) =>
            HookEndpointManager.Run<On.RoR2.Items.JumpDamageStrikeBodyBehavior.orig_UpdateCharge>(MethodBase.GetCurrentMethod(), UpdateChargeBody)(this, buffCount);

        private static void UpdateChargeBody(JumpDamageStrikeBodyBehavior self, int buffCount)
        {
            if (self.motor != null && self.isCharging)
            {
                self.distanceTraveled += self.body.moveSpeed * Time.fixedDeltaTime;
            }
            if (self.distanceTraveled >= minDistancePerCharge)
            {
                self.body.AddBuff(DLC3Content.Buffs.JumpDamageStrikeCharge);
                self.distanceTraveled -= minDistancePerCharge;
                self.auraDirty = true;
            }
        }

        public float GetRadius(int charge, int stacks) =>
            HookEndpointManager.Run<On.RoR2.Items.JumpDamageStrikeBodyBehavior.orig_GetRadius>(MethodBase.GetCurrentMethod(), GetRadiusBody)(this, charge, stacks);

        private static float GetRadiusBody(JumpDamageStrikeBodyBehavior self, int charge, int stacks) =>
            charge * stacks * radiusPerChargePerStack;

        // The strike spends every charge the body holds.
        public void DischargeEffects()
        {
            body.SetBuffCount(DLC3Content.Buffs.JumpDamageStrikeCharge.buffIndex, 0);
            distanceTraveled = 0f;
            displaysDirty = true;
        }
    }
}
