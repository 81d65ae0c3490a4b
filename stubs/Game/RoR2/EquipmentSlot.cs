// Stand-in for the game: a body's equipment slot, which fires the active equipment held in its master's inventory.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class EquipmentSlot : NetworkBehaviour
    {
        /// <summary>What a firing asks for afterwards: the equipment to turn into, if any.</summary>
        public struct FireEquipmentResult
        {
            public EquipmentIndex? equipmentIndexToTransformInto;
        }

        /// <summary>What the slot is aimed at.</summary>
        public struct UserTargetInfo
        {
            public GameObject rootObject;
            public GenericPickupController pickupController;
        }

        /// <summary>Marks a dead player as already being revived by a Life Seed.</summary>
        public class HealAndReviveLock : MonoBehaviour
        {
        }

        /// <summary>Raised on the server each time a slot's equipment was used.</summary>
        public static event Action<EquipmentSlot, EquipmentIndex> onServerEquipmentActivated;

        public bool equipmentDisabled;

        /// <summary>The time left before the slot may fire again (between charges of one use).</summary>
        public float subcooldownTimer;

        public EquipmentIndex equipmentIndex { get; private set; } = EquipmentIndex.None;

        public int stock { get; private set; }

        public UserTargetInfo currentTarget;

        public HealingFollowerController passiveHealingFollower;

        private FireEquipmentResult? pendingResult;

        private CharacterBody cachedCharacterBody;

        public CharacterBody characterBody => cachedCharacterBody ? cachedCharacterBody : (cachedCharacterBody = GetComponent<CharacterBody>());

        public Inventory inventory => characterBody ? characterBody.inventory : null;

        public HealthComponent healthComponent => characterBody ? characterBody.healthComponent : null;

        public EquipmentLocation activeEquipmentLocation => inventory ? inventory.activeEquipmentLocation : default;

        /// <summary>Reads the active equipment and its charges from the inventory.</summary>
        public void UpdateInventory()
        {
            EquipmentState state = inventory ? inventory.GetActiveEquipment() : EquipmentState.empty;
            equipmentIndex = state.equipmentIndex;
            stock = state.charges;
        }

        /// <summary>Aims the slot for the given equipment: nothing is aimed at here (no targeting runs in the stand-in).</summary>
        public void UpdateTargets(EquipmentIndex targetingEquipmentIndex, bool userShouldAnticipateTarget)
        {
            currentTarget = default;
        }

        /// <summary>Forgets what the slot was aimed at.</summary>
        public void InvalidateCurrentTarget()
        {
            currentTarget = default;
        }

        public Ray GetAimRay()
        {
            InputBankTest inputBank = GetComponent<InputBankTest>();
            return inputBank ? inputBank.GetAimRay() : new Ray(transform.position, transform.forward);
        }

        public void SetFireEquipmentResult(FireEquipmentResult result)
        {
            pendingResult = result;
        }

        /// <summary>Fires the active equipment (the server only): on success its charge is used and the use announced.</summary>
        public void Execute() =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_Execute>(MethodBase.GetCurrentMethod(), ExecuteBody)(this);

        private static void ExecuteBody(EquipmentSlot self)
        {
            if (!NetworkServer.active || self.equipmentDisabled || !self.inventory)
            {
                return;
            }
            self.UpdateInventory();
            EquipmentDef equipmentDef = EquipmentCatalog.GetEquipmentDef(self.equipmentIndex);
            if (!equipmentDef || self.stock <= 0)
            {
                return;
            }
            self.pendingResult = null;
            if (!self.PerformEquipmentAction(equipmentDef))
            {
                return;
            }
            EquipmentLocation location = self.activeEquipmentLocation;
            self.inventory.DeductEquipmentCharges(ref location, 1);
            onServerEquipmentActivated?.Invoke(self, equipmentDef.equipmentIndex);
            if (self.pendingResult.HasValue && self.pendingResult.Value.equipmentIndexToTransformInto.HasValue)
            {
                self.inventory.SetEquipmentIndex(self.pendingResult.Value.equipmentIndexToTransformInto.Value, location);
            }
            self.pendingResult = null;
            self.UpdateInventory();
        }

        /// <summary>The equipment's own effect; true if it was used.</summary>
        public bool PerformEquipmentAction(EquipmentDef equipmentDef) =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_PerformEquipmentAction>(MethodBase.GetCurrentMethod(), PerformEquipmentActionBody)(this, equipmentDef);

        /// <summary>
        /// The game's dispatch covers every stock equipment. Here only these six are matched, and
        /// any other def returns false, so Execute deducts no charge and raises no activation event
        /// for it.
        /// </summary>
        private static bool PerformEquipmentActionBody(EquipmentSlot self, EquipmentDef equipmentDef)
        {
            if (equipmentDef == RoR2Content.Equipment.Cleanse)
            {
                return self.FireCleanse();
            }
            if (equipmentDef == RoR2Content.Equipment.GainArmor)
            {
                return self.FireGainArmor();
            }
            if (equipmentDef == RoR2Content.Equipment.Gateway)
            {
                return self.FireGateway();
            }
            if (equipmentDef == RoR2Content.Equipment.PassiveHealing)
            {
                return self.FirePassiveHealing();
            }
            if (equipmentDef == RoR2Content.Equipment.Recycle)
            {
                return self.FireRecycle();
            }
            if (equipmentDef == DLC2Content.Equipment.HealAndRevive)
            {
                return self.FireHealAndRevive();
            }
            return false;
        }

        /// <summary>Blast Shower: the body loses its debuffs and damage over time.</summary>
        private bool FireCleanse() =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_FireCleanse>(MethodBase.GetCurrentMethod(), FireCleanseBody)(this);

        /// <summary>
        /// In the game, Blast Shower also destroys nearby enemy projectiles. This stub only clears
        /// the body's own debuffs and damage over time.
        /// </summary>
        private static bool FireCleanseBody(EquipmentSlot self)
        {
            CharacterBody body = self.characterBody;
            if (!body)
            {
                return false;
            }
            foreach (BuffIndex buffIndex in body.activeBuffsList.ToArray())
            {
                BuffDef buffDef = BuffCatalog.GetBuffDef(buffIndex);
                if (buffDef && buffDef.isDebuff)
                {
                    body.ClearTimedBuffs(buffIndex);
                    body.SetBuffCount(buffIndex, 0);
                }
            }
            DotController dotController = DotController.FindDotController(body.gameObject);
            if (dotController)
            {
                Destroy(dotController);
            }
            return true;
        }

        private bool FireGainArmor() =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_FireGainArmor>(MethodBase.GetCurrentMethod(), FireGainArmorBody)(this);

        /// <summary>
        /// This body and the other Fire bodies below throw in this stub, where the game runs that
        /// equipment's effect and returns whether it was used.
        /// </summary>
        private static bool FireGainArmorBody(EquipmentSlot self) =>
            throw new NotSupportedException("EquipmentSlot.FireGainArmor: the stock Jade Elephant effect is not part of the stand-in.");

        private bool FireGateway() =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_FireGateway>(MethodBase.GetCurrentMethod(), FireGatewayBody)(this);

        private static bool FireGatewayBody(EquipmentSlot self) =>
            throw new NotSupportedException("EquipmentSlot.FireGateway: the stock Eccentric Vase effect needs stage geometry, which does not exist here.");

        private bool FireHealAndRevive() =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_FireHealAndRevive>(MethodBase.GetCurrentMethod(), FireHealAndReviveBody)(this);

        private static bool FireHealAndReviveBody(EquipmentSlot self) =>
            throw new NotSupportedException("EquipmentSlot.FireHealAndRevive: the stock Seed of Life effect is not part of the stand-in.");

        private bool FirePassiveHealing() =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_FirePassiveHealing>(MethodBase.GetCurrentMethod(), FirePassiveHealingBody)(this);

        private static bool FirePassiveHealingBody(EquipmentSlot self) =>
            throw new NotSupportedException("EquipmentSlot.FirePassiveHealing: the stock Woodsprite effect is not part of the stand-in.");

        private bool FireRecycle() =>
            HookEndpointManager.Run<On.RoR2.EquipmentSlot.orig_FireRecycle>(MethodBase.GetCurrentMethod(), FireRecycleBody)(this);

        private static bool FireRecycleBody(EquipmentSlot self) =>
            throw new NotSupportedException("EquipmentSlot.FireRecycle: the stock Recycler effect is not part of the stand-in.");

        /// <summary>Fires a missile (only IL-hooked; no stock missile effect runs here).</summary>
        private bool FireMissile() =>
            throw new NotSupportedException("EquipmentSlot.FireMissile: the stock Disposable Missile Launcher effect is not part of the stand-in.");
    }
}
