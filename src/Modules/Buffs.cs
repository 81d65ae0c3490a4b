/*
 * Builds every custom status effect the mod defines. When the class is first touched, its static
 * initializers load each icon from the game's addressable assets, blocking until each load
 * finishes. CreateBuffs makes each BuffDef through AddNewBuff, which sets its flags and appends it
 * to buffDefs. CreateBuffs then stores each def in a public static field for other code to read.
 * The last two defs are also registered as damage-over-time effects, and their DotIndex values are
 * kept beside them. All of these fields hold null or default values until CreateBuffs has run.
 */
using Mono.Cecil.Cil;
using R2API;
using RoR2;
using RoR2.Projectile;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace GalvoVel.Modules
{
    public static class Buffs
    {
        /// <summary>
        /// Starts as the game's existing buff, but CreateBuffs replaces it with a new stacking def,
        /// so after setup it no longer points at the game's own buff.
        /// </summary>
        public static BuffDef MeatBuff = JunkContent.Buffs.MeatRegenBoost; // This is technically meat regen boost
        /// <summary>
        /// WaitForCompletion blocks on each load, so the first access to this class pays for all of
        /// these loads at once, in field order.
        /// </summary>
        private static Sprite opticsIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Merc.texBuffMercExposeIcon_tif).WaitForCompletion(); // "@RoR2_Base_Merc:Assets/RoR2/Base/Merc/texBuffMercExposeIcon.tif";
        private static Sprite transmitterIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC2_Items_TeleportOnLowHealth.texBuffTeleportOnLowHealthIcon_png).WaitForCompletion();
        private static Sprite genesisIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_ShockNearby.texBuffTeslaIcon_tif).WaitForCompletion();  // "@RoR2_Base_ShockNearby:Assets/RoR2/Base/ShockNearby/texBuffTeslaIcon.tif"
        private static Sprite ammoIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandolier.texBandolierIcon_png).WaitForCompletion();
        private static Sprite stealthIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Common.texBuffCloakIcon_tif).WaitForCompletion();  // "RoR2/Base/Common/texBuffCloakIcon.tif" 
        private static Sprite chronoIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_SlowOnHit.texBaubleIcon_png).WaitForCompletion(); // "@RoR2_Base_SlowOnHit:Assets/RoR2/Base/SlowOnHit/texBaubleIcon.png"
        private static Sprite embryoIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_ParentEgg.texParentEggIcon_png).WaitForCompletion();  // "@RoR2_Base_ParentEgg:Assets/RoR2/Base/ParentEgg/texParentEggIcon.png"
        private static Sprite decayIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_DeathMark.texBuffDeathMarkIcon_tif).WaitForCompletion(); // "RoR2/Base/DeathMark/texBuffDeathMarkIcon.tif"
        private static Sprite wingsIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Jetpack.texChrysalisIcon_png).WaitForCompletion();
        private static Sprite vaseIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Gateway.texVaseIcon_png).WaitForCompletion();
        private static Sprite cardIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_MultiShopCard.texExecutiveCardIcon_png).WaitForCompletion(); // "@RoR2_DLC1_MultiShopCard:Assets/RoR2/DLC1/MultiShopCard/texExecutiveCardIcon.png"
        private static Sprite gestureIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_AutoCastEquipment.texFossilIcon_png).WaitForCompletion(); // "@RoR2_Base_AutoCastEquipment:Assets/RoR2/Base/AutoCastEquipment/texFossilIcon.png"
        private static Sprite healIcon = Addressables.LoadAssetAsync<Sprite>("RoR2/Base/Croco/texBuffRegenBoostIcon.tif").WaitForCompletion(); // "RoR2/Base/Croco/texBuffRegenBoostIcon.tif"
        private static Sprite reviveIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC2_Seeker_RevitalizeBuff.texRevitalizeBuff_tif).WaitForCompletion(); // "@RoR2_DLC2_Seeker:Assets/RoR2/DLC2/Seeker/RevitalizeBuff/texRevitalizeBuff.tif"
        private static Sprite curseIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandit2.texBuffSuperBleedingIcon_tif).WaitForCompletion(); // "@RoR2_Base_Bandit2:Assets/RoR2/Base/Bandit2/texBuffSuperBleedingIcon.tif"
        private static Sprite resonanceDiscIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_LaserTurbine.texLaserTurbineKillChargeBuffIcon_tif).WaitForCompletion(); // "@RoR2_Base_LaserTurbine:Assets/RoR2/Base/LaserTurbine/texLaserTurbineKillChargeBuffIcon.tif"
        private static Sprite icicleIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC2_Chef.texChefFrostDebuffIcon_png).WaitForCompletion(); // "@RoR2_DLC2_Chef:Assets/RoR2/DLC2/Chef/texChefFrostDebuffIcon.png"
        private static Sprite ignitionIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_StrengthenBurn.texGasTankIcon_png).WaitForCompletion(); // "@RoR2_DLC1_StrengthenBurn:Assets/RoR2/DLC1/StrengthenBurn/texGasTankIcon.png"
        private static Sprite penniesIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_GoldOnHurt.texRollOfPenniesIcon_png).WaitForCompletion(); // "@RoR2_DLC1_GoldOnHurt:Assets/RoR2/DLC1/GoldOnHurt/texRollOfPenniesIcon.png"
        private static Sprite topazIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_GoldOnHurt.texRollOfPenniesIcon_png).WaitForCompletion(); // "@RoR2_DLC1_GoldOnHurt:Assets/RoR2/DLC1/GoldOnHurt/texRollOfPenniesIcon.png"
        private static Sprite nucleusShieldIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC3_PowerOrbPedestal.texPowerCubeIcon_png).WaitForCompletion(); // "@RoR2_DLC3_PowerOrbPedestal:Assets/RoR2/DLC3/PowerOrbPedestal/texPowerCubeIcon.png"
        private static Sprite nucleusConstructIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC3_PowerOrbPedestal.texPowerPyramidIcon_png).WaitForCompletion();
        private static Sprite elixirIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_HealingPotion.texHealingPotion_png).WaitForCompletion(); // "@RoR2_DLC1_HealingPotion:Assets/RoR2/DLC1/HealingPotion/texHealingPotion.png"
        private static Sprite watchIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_FragileDamageBonus.texDelicateWatchBrokenIcon_png).WaitForCompletion(); // "@RoR2_DLC1_FragileDamageBonus:Assets/RoR2/DLC1/FragileDamageBonus/texDelicateWatchBrokenIcon.png"
        private static Sprite crowbarIcon = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Crowbar.texCrowbarIcon_png).WaitForCompletion(); // "@RoR2_Base_Crowbar:Assets/RoR2/Base/Crowbar/texCrowbarIcon.png"

        /// <summary>
        /// Filled by DotAPI.RegisterDotDef in CreateBuffs; until then, both hold the enum's default
        /// value.
        /// </summary>
        public static DotController.DotIndex carrionDecayIndex;
        public static DotController.DotIndex curseDebuffIndex;

        /// <summary>
        /// Each def below is created in CreateBuffs and stays null until it runs.
        /// </summary>
        public static BuffDef IgnitionCooldown;
        public static BuffDef IgnitionHitBuff;

        public static BuffDef ScytheCooldown;
        public static BuffDef OpticsBuff;
        public static BuffDef TransmitterCooldown;
        public static BuffDef GenesisBuff;

        public static BuffDef GenesisBuffPrecise;
        public static BuffDef SpareAmmunition;
        public static BuffDef StealthDamageBuff;
        public static BuffDef ChronoRechargeBuff;
        public static BuffDef EmbryoBuff;

        public static BuffDef CarrionDecayDebuff;
        public static BuffDef FinKnockbackImmunity;
        public static BuffDef WingsCharge;
        public static BuffDef VaseCharge;
        public static BuffDef CardBuff;
        public static BuffDef GestureDebuff;
        public static BuffDef GestureRechargeDebuff;
        public static BuffDef HiddenDeusLuck;
        public static BuffDef WoodspriteHealBoost;
        public static BuffDef LifeSeedReviveBuff;
        public static BuffDef VaseBarrierBuff;
        public static BuffDef CurseDebuff;
        public static BuffDef ResonanceDiscBuff;
        public static BuffDef MaskCooldown;
        public static BuffDef IcicleBuff;
        public static BuffDef PenniesCooldown;
        public static BuffDef TopazBuff;
        public static BuffDef NucleusShieldBuff;
        public static BuffDef NucleusConstructBuff;
        public static BuffDef NucleusConstructBuffPrecise;
        public static BuffDef StrikeDroneDebuff;
        public static BuffDef ElixirRegenBuff;
        public static BuffDef WatchBreakDebuff;
        public static BuffDef CrowbarCooldown;

        /// <summary>
        /// The arguments after the color are, in order: canStack, isDebuff, isCooldown, isHidden,
        /// ignoreNectar, isPercent and isDOT. Each line must run before anything reads the field it
        /// sets. Each DoT registration must follow the creation of its buff.
        /// </summary>
        public static void CreateBuffs()
        {
            // Stackable and visible, and neither a debuff nor a cooldown.
            MeatBuff = AddNewBuff("BraleriaMeatBuff", healIcon, Color.green, true, false, false, false, false, false);

            // The cooldown is a single-stack debuff flagged as a cooldown, while the matching hit
            // buff on the next line stacks.
            IgnitionCooldown = AddNewBuff("BraleriaIgnitionCooldown", ignitionIcon, Color.grey, false, true, true, false, false, false);
            IgnitionHitBuff = AddNewBuff("BraleriaIgnitionHitBuff", ignitionIcon, Color.white, true, false, false, false, false, false);
            
            // Same single-stack cooldown debuff pattern, reusing the heal icon.
            ScytheCooldown = AddNewBuff("BraleriaScytheCooldown", healIcon, Color.grey, false, true, true, false, false, false);
            OpticsBuff = AddNewBuff("BraleriaOpticsBuff", opticsIcon, Color.magenta, true, false, false, false, false, false);
            // Flagged as a cooldown but not as a debuff, unlike the other cooldowns here.
            TransmitterCooldown = AddNewBuff("BraleriaTransmitterCooldown", transmitterIcon, Color.gray, false, false, true, false, false, false);
            // Stacks, ignores growth nectar and shows its stack count as a percentage; the color's
            // alpha of 0.8 makes the tint slightly translucent.
            GenesisBuff = AddNewBuff("BraleriaGenesisBuff", genesisIcon, new Color(0,0.75f,1,0.8f), true, false, false, false, true, true);

            // Hidden stacking counterpart of GenesisBuff that growth nectar still affects and that
            // shows plain counts.
            GenesisBuffPrecise = AddNewBuff("BraleriaGenesisBuffPrecise", genesisIcon, new Color(0, 0.75f, 1, 0.8f), true, false, false, true, false, false);
            SpareAmmunition = AddNewBuff("BraleriaSpareAmmunition", ammoIcon, new Color(1, 1, 0, 1), true, false, false, false, false, false);
            // All flags are false, giving a single visible stack that is neither a debuff nor a
            // cooldown.
            StealthDamageBuff = AddNewBuff("BraleriaStealthDamageBuff", stealthIcon, Color.yellow, false, false, false, false, false, false);
            ChronoRechargeBuff = AddNewBuff("BraleriaChronoRechargeBuff", chronoIcon, Color.white, true, false, false, false, false, false);
            EmbryoBuff = AddNewBuff("BraleriaEmbryoBuff", embryoIcon, Color.white, true, false, false, false, false, false);
            
            // Hidden single-stack debuff, so it is not shown on the HUD.
            FinKnockbackImmunity = AddNewBuff("BraleriaFinKnockbackImmunity", decayIcon, Color.white, false, true, false, true, false, false);
            // Stacks and shows its count as a percentage, but still counts for growth nectar.
            WingsCharge = AddNewBuff("BraleriaWingsCharge", wingsIcon, Color.white, true, false, false, false, false, true);
            VaseCharge = AddNewBuff("BraleriaVaseCharge", vaseIcon, Color.white, true, false, false, false, true, true);
            CardBuff = AddNewBuff("BraleriaCardBuff", cardIcon, Color.white, false, false, false, false, false, false);
            // Stacking debuff, whereas the recharge variant on the next line is a single-stack
            // gray debuff.
            GestureDebuff = AddNewBuff("BraleriaGestureDebuff", gestureIcon, Color.white, true, true, false, false, false, false);
            GestureRechargeDebuff = AddNewBuff("BraleriaGestureRechargeDebuff", gestureIcon, Color.gray, false, true, false, false, false, false);
            // Hidden stacking buff, so its shared gesture icon is not displayed.
            HiddenDeusLuck = AddNewBuff("BraleriaHiddenDeusLuck", gestureIcon, Color.white, true, false, false, true, false, false);
            WoodspriteHealBoost = AddNewBuff("BraleriaWoodspriteHealBoost", healIcon, Color.green, false, false, false, false, false, false);
            LifeSeedReviveBuff = AddNewBuff("BraleriaLifeSeedReviveBuff", reviveIcon, Color.green, false, false, false, false, false, false);
            VaseBarrierBuff = AddNewBuff("BraleriaVaseBarrierBuff", gestureIcon, Color.white, true, false, false, true, false, false);
            ResonanceDiscBuff = AddNewBuff("BraleriaResonanceDiscBuff", resonanceDiscIcon, Color.yellow, true, false, false, false, false, false);
            // Despite the name, it is not flagged as a cooldown; it is a hidden single-stack
            // debuff.
            MaskCooldown = AddNewBuff("BraleriaMaskCooldown", resonanceDiscIcon, Color.yellow, false, true, false, true, false, false);
            // Stacks with a percentage display and counts for growth nectar.
            IcicleBuff = AddNewBuff("BraleriaIcicleBuff", icicleIcon, Color.cyan, true, false, false, false, false, true);
            // Single-stack debuff flagged as a cooldown, like IgnitionCooldown.
            PenniesCooldown = AddNewBuff("BraleriaPenniesCooldown", penniesIcon, Color.gray, false, true, true, false, false, false);
            TopazBuff = AddNewBuff("BraleriaTopazBuff", penniesIcon, Color.white, false, false, false, true, false, false);
            NucleusShieldBuff = AddNewBuff("BraleriaNucleusShieldBuff", nucleusShieldIcon, Color.yellow, false, false, false, false, false, false);
            // Stacks, ignores growth nectar and shows percentages. The next line builds a hidden
            // stacking variant that also ignores nectar but shows plain counts.
            NucleusConstructBuff = AddNewBuff("BraleriaNucleusConstructBuff", nucleusConstructIcon, Color.yellow, true, false, false, false, true, true);
            NucleusConstructBuffPrecise = AddNewBuff("BraleriaNucleusConstructBuffPrecise", nucleusConstructIcon, Color.yellow, true, false, false, true, true, false);
            // Hidden single-stack debuff that uses the construct icon.
            StrikeDroneDebuff = AddNewBuff("BraleriaStrikeDroneDebuff", nucleusConstructIcon, Color.yellow, false, true, false, true, false, false);
            ElixirRegenBuff = AddNewBuff("BraleriaElixirRegenBuff", healIcon, Color.red, false, false, false, false, false, false);
            // Stackable, unaffected by growth nectar, with a percentage display.
            WatchBreakDebuff = AddNewBuff("BraleriaWatchBreakDebuff", watchIcon, Color.white, true, false, false, false, true, true);
            // Not stackable and not flagged as a cooldown, but it ignores growth nectar.
            CrowbarCooldown = AddNewBuff("BraleriaCrowbarCooldown", crowbarIcon, Color.white, false, false, false, false, true, false);

            // The final isDOT argument marks this stackable debuff as the buff tied to a
            // damage-over-time effect, which the next line registers.
            CarrionDecayDebuff = AddNewBuff("BraleriaCarrionDecay", decayIcon, new Color(0.6f,0.65f,0), true, true, false, false, false, false, true);
            // Ticks every 0.25 s with a damage coefficient of 0.25 per tick, using the cast color
            // index; the returned index identifies this DoT when inflicting it.
            carrionDecayIndex = DotAPI.RegisterDotDef(0.25f, 0.25f, (DamageColorIndex)13, CarrionDecayDebuff);
            CurseDebuff = AddNewBuff("BraleriaCurseDebuff", curseIcon, new Color(0.25f,0,0.15f), true, true, false, false, false, false, true);
            // Same pattern with a slower tick: every 0.5 s at a 0.5 damage coefficient.
            curseDebuffIndex = DotAPI.RegisterDotDef(0.5f, 0.5f, (DamageColorIndex)8, CurseDebuff);

        }

        /// <summary>
        /// Gains one entry per AddNewBuff call. Nothing removes or de-duplicates entries, so
        /// running CreateBuffs twice would list every def twice.
        /// </summary>
        internal static List<BuffDef> buffDefs = new List<BuffDef>();
        /// <summary>
        /// Creates a BuffDef, copies each flag onto it, records it in buffDefs and returns it. Only
        /// buffName, buffIcon and buffColor are required; buffFlag defaults to no flags.
        /// </summary>
        internal static BuffDef AddNewBuff(string buffName, Sprite buffIcon, Color buffColor, bool canStack = false, bool isDebuff = false, bool isCooldown = false, bool isHidden = false, bool ignoreNectar = false, bool isPercent = false, bool isDOT = false, BuffDef.Flags buffFlag = default)
        {
            // BuffDef is a ScriptableObject, so it is made through CreateInstance rather than new.
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
            buffDef.name = buffName;
            buffDef.buffColor = buffColor;
            buffDef.canStack = canStack;
            buffDef.isDebuff = isDebuff;
            // A null eliteDef keeps the buff from being tied to any elite.
            buffDef.eliteDef = null;
            buffDef.iconSprite = buffIcon;
            buffDef.isCooldown = isCooldown;
            buffDef.isHidden = isHidden;
            buffDef.ignoreGrowthNectar = ignoreNectar;
            buffDef.flags = buffFlag;
            // isPercent changes only how the stack count is shown: Percentage instead of the
            // default count.
            buffDef.stackingDisplayMethod = isPercent ? BuffDef.StackingDisplayMethod.Percentage : BuffDef.StackingDisplayMethod.Default;
            buffDef.isDOT = isDOT;
            buffDefs.Add(buffDef);
            return buffDef;
        }
    }
}
