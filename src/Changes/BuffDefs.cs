/*
 * Builds the mod's BuffDef objects and registers two damage-over-time effects, all kept as static
 * state that other code reads by field. Sprites are pulled synchronously from the game's
 * Addressables when the class is first touched. CreateBuffs then passes each sprite, with a name,
 * colour and a row of flags, to Modules.Buffs.AddNewBuff and stores the result in a public static
 * field. The two DoT debuffs are created first and then handed to DotAPI.RegisterDotDef, whose
 * returned indices are kept for the code that applies the effects. Every BuffDef and DotIndex
 * field stays unset until CreateBuffs has run.
 */
using GalvoVel.Modules;
using R2API;
using RoR2;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;

namespace GalvoVel.Changes
{
    public class BuffDefs
    {
        //Buffs
        public static BuffDef MeatBuff = JunkContent.Buffs.MeatRegenBoost;

        /// <summary>
        /// Each icon load calls WaitForCompletion, so the first access to BuffDefs blocks the
        /// calling thread until all eighteen sprites below have loaded. A sprite appears on several
        /// buffs wherever CreateBuffs passes the same field more than once.
        /// </summary>
        private static Sprite opticsIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_Merc.texBuffMercExposeIcon_tif).WaitForCompletion();
        private static Sprite transmitterIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_DLC2_Items_TeleportOnLowHealth.texBuffTeleportOnLowHealthIcon_png).WaitForCompletion();
        private static Sprite genesisIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_ShockNearby.texBuffTeslaIcon_tif).WaitForCompletion();
        private static Sprite ammoIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_Bandolier.texBandolierIcon_png).WaitForCompletion();
        private static Sprite stealthIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_Common.texBuffCloakIcon_tif).WaitForCompletion();
        private static Sprite chronoIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_SlowOnHit.texBaubleIcon_png).WaitForCompletion();
        private static Sprite embryoIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_ParentEgg.texParentEggIcon_png).WaitForCompletion();
        /// <summary>
        /// Shared by FinKnockbackImmunity and CarrionDecayDebuff.
        /// </summary>
        private static Sprite decayIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_DeathMark.texBuffDeathMarkIcon_tif).WaitForCompletion();
        private static Sprite wingsIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_Jetpack.texChrysalisIcon_png).WaitForCompletion();
        private static Sprite vaseIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_Gateway.texVaseIcon_png).WaitForCompletion();
        private static Sprite cardIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_DLC1_MultiShopCard.texExecutiveCardIcon_png).WaitForCompletion();
        /// <summary>
        /// Reused for GestureDebuff, GestureRechargeDebuff, HiddenDeusLuck and VaseBarrierBuff, so
        /// those four show the same sprite and differ only by colour and flags.
        /// </summary>
        private static Sprite gestureIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_AutoCastEquipment.texFossilIcon_png).WaitForCompletion();
        /// <summary>
        /// Loaded by a literal address string rather than a GameAssetPathsBetter entry; it backs
        /// MeatBuff, ScytheCooldown and WoodspriteHealBoost.
        /// </summary>
        private static Sprite healIcon = Addressables.LoadAssetAsync<Sprite>("RoR2/Base/Croco/texBuffRegenBoostIcon.tif").WaitForCompletion();
        private static Sprite reviveIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_DLC2_Seeker_RevitalizeBuff.texRevitalizeBuff_tif).WaitForCompletion();
        private static Sprite curseIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_Bandit2.texBuffSuperBleedingIcon_tif).WaitForCompletion();
        /// <summary>
        /// Also used by MaskCooldown, which gets the same yellow tint as ResonanceDiscBuff.
        /// </summary>
        private static Sprite resonanceDiscIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_Base_LaserTurbine.texLaserTurbineKillChargeBuffIcon_tif).WaitForCompletion();
        private static Sprite icicleIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_DLC2_Chef.texChefFrostDebuffIcon_png).WaitForCompletion();
        private static Sprite ignitionIcon = Addressables.LoadAssetAsync<Sprite>(GameAssetPathsBetter.RoR2_DLC1_StrengthenBurn.texGasTankIcon_png).WaitForCompletion();

        //DoT
        public static DotController.DotIndex carrionDecayIndex;
        /// <summary>
        /// Both DoT indices keep the enum's default value until CreateBuffs assigns them from
        /// DotAPI, so code that applies either DoT has to run after registration.
        /// </summary>
        public static DotController.DotIndex curseDebuffIndex;

        //Cooldowns
        public static BuffDef IgnitionCooldown;
        /// <summary>
        /// All BuffDef fields from here down are null until CreateBuffs assigns them.
        /// </summary>
        public static BuffDef IgnitionHitBuff;
        public static BuffDef ScytheCooldown;
        public static BuffDef OpticsBuff;
        public static BuffDef TransmitterCooldown;
        public static BuffDef GenesisBuff;
        /// <summary>
        /// Shares GenesisBuff's sprite and tint but takes a different flag pattern, so the two are
        /// separate buffs that look alike.
        /// </summary>
        public static BuffDef GenesisBuffPrecise;
        public static BuffDef SpareAmmunition;
        public static BuffDef StealthDamageBuff;
        public static BuffDef ChronoRechargeBuff;
        public static BuffDef EmbryoBuff;

        //DoT
        public static BuffDef CarrionDecayDebuff;

        //Other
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

        /// <summary>
        /// Starts by replacing MeatBuff, which points at the game's JunkContent meat regen buff
        /// until now, with a new buff, then builds the rest. A second call would reassign every
        /// field from new AddNewBuff and RegisterDotDef calls.
        /// </summary>
        public static void CreateBuffs()
        {
            //Vanilla Buff
            MeatBuff = Modules.Buffs.AddNewBuff("BraleriaMeatBuff", healIcon, Color.green, true, false, false, false, false, false, false, BuffDef.Flags.None);

            //Cooldowns
            IgnitionCooldown = Modules.Buffs.AddNewBuff("BraleriaIgnitionCooldown", ignitionIcon, Color.grey, false, true, true, false, false, false, false, BuffDef.Flags.None);
            // The flags are positional booleans for Modules.Buffs.AddNewBuff. Cooldowns such as
            // IgnitionCooldown and ScytheCooldown share the pattern false, true, true, while
            // TransmitterCooldown differs in the second flag.
            IgnitionHitBuff = Modules.Buffs.AddNewBuff("BraleriaIgnitionHitBuff", ignitionIcon, Color.white, true, false, false, false, false, false, false, BuffDef.Flags.None);
            ScytheCooldown = Modules.Buffs.AddNewBuff("BraleriaScytheCooldown", healIcon, Color.grey, false, true, true, false, false, false, false, BuffDef.Flags.None);
            OpticsBuff = Modules.Buffs.AddNewBuff("BraleriaOpticsBuff", opticsIcon, Color.magenta, true, false, false, false, false, false, false, BuffDef.Flags.None);
            TransmitterCooldown = Modules.Buffs.AddNewBuff("BraleriaTransmitterCooldown", transmitterIcon, Color.gray, false, false, true, false, false, false, false, BuffDef.Flags.None);
            // new Color(0, 0.75, 1, 0.8) is no red, three-quarter green and full blue at 80%
            // opacity; GenesisBuffPrecise repeats it exactly.
            GenesisBuff = Modules.Buffs.AddNewBuff("BraleriaGenesisBuff", genesisIcon, new Color(0f, 0.75f, 1f, 0.8f), true, false, false, false, true, true, false, BuffDef.Flags.None); //Cyan-like color
            GenesisBuffPrecise = Modules.Buffs.AddNewBuff("BraleriaGenesisBuffPrecise", genesisIcon, new Color(0f, 0.75f, 1f, 0.8f), true, false, false, true, false, false, false, BuffDef.Flags.None);
            SpareAmmunition = Modules.Buffs.AddNewBuff("BraleriaSpareAmmunition", ammoIcon, new Color(1f, 1f, 0f, 1f), true, false, false, false, false, false, false, BuffDef.Flags.None);
            StealthDamageBuff = Modules.Buffs.AddNewBuff("BraleriaStealthDamageBuff", stealthIcon, Color.yellow, false, false, false, false, false, false, false, BuffDef.Flags.None);
            ChronoRechargeBuff = Modules.Buffs.AddNewBuff("BraleriaChronoRechargeBuff", chronoIcon, Color.white, true, false, false, false, false, false, false, BuffDef.Flags.None);
            EmbryoBuff = Modules.Buffs.AddNewBuff("BraleriaEmbryoBuff", embryoIcon, Color.white, true, false, false, false, false, false, false, BuffDef.Flags.None);
            FinKnockbackImmunity = Modules.Buffs.AddNewBuff("BraleriaFinKnockbackImmunity", decayIcon, Color.white, false, true, false, true, false, false, false, BuffDef.Flags.None);
            WingsCharge = Modules.Buffs.AddNewBuff("BraleriaWingsCharge", wingsIcon, Color.white, true, false, false, false, false, true, false, BuffDef.Flags.None);
            VaseCharge = Modules.Buffs.AddNewBuff("BraleriaVaseCharge", vaseIcon, Color.white, true, false, false, false, true, true, false, BuffDef.Flags.None);
            CardBuff = Modules.Buffs.AddNewBuff("BraleriaCardBuff", cardIcon, Color.white, false, false, false, false, false, false, false, BuffDef.Flags.None);
            GestureDebuff = Modules.Buffs.AddNewBuff("BraleriaGestureDebuff", gestureIcon, Color.white, true, true, false, false, false, false, false, BuffDef.Flags.None);
            GestureRechargeDebuff = Modules.Buffs.AddNewBuff("BraleriaGestureRechargeDebuff", gestureIcon, Color.gray, false, true, false, false, false, false, false, BuffDef.Flags.None);
            HiddenDeusLuck = Modules.Buffs.AddNewBuff("BraleriaHiddenDeusLuck", gestureIcon, Color.white, true, false, false, true, false, false, false, BuffDef.Flags.None);
            WoodspriteHealBoost = Modules.Buffs.AddNewBuff("BraleriaWoodspriteHealBoost", healIcon, Color.green, false, false, false, false, false, false, false, BuffDef.Flags.None);
            LifeSeedReviveBuff = Modules.Buffs.AddNewBuff("BraleriaLifeSeedReviveBuff", reviveIcon, Color.green, false, false, false, false, false, false, false, BuffDef.Flags.None);
            VaseBarrierBuff = Modules.Buffs.AddNewBuff("BraleriaVaseBarrierBuff", gestureIcon, Color.white, true, false, false, true, false, false, false, BuffDef.Flags.None);
            ResonanceDiscBuff = Modules.Buffs.AddNewBuff("BraleriaResonanceDiscBuff", resonanceDiscIcon, Color.yellow, true, false, false, false, false, false, false, BuffDef.Flags.None);
            MaskCooldown = Modules.Buffs.AddNewBuff("BraleriaMaskCooldown", resonanceDiscIcon, Color.yellow, false, true, false, true, false, false, false, BuffDef.Flags.None);
            IcicleBuff = Modules.Buffs.AddNewBuff("BraleriaIcicleBuff", icicleIcon, Color.cyan, true, false, false, false, false, true, false, BuffDef.Flags.None);

            //DoT
            CarrionDecayDebuff = Modules.Buffs.AddNewBuff("BraleriaCarrionDecay", decayIcon, new Color(0.6f, 0.65f, 0f), true, true, false, false, false, false, true, BuffDef.Flags.None);
            // CarrionDecayDebuff has to exist before this call because RegisterDotDef takes it as
            // the associated buff. With 0.25 s ticks at a 0.25 damage coefficient, one stack deals
            // 4 × 0.25 = 1.0 times the attacker's damage per second. The colour index is cast from
            // a raw integer rather than a named DamageColorIndex member.
            carrionDecayIndex = DotAPI.RegisterDotDef(0.25f, 0.25f, (DamageColorIndex)13, CarrionDecayDebuff);

            // Only the two DoT debuffs pass true as the last flag, which sets them apart from
            // every other buff in this method.
            CurseDebuff = Modules.Buffs.AddNewBuff("BraleriaCurseDebuff", curseIcon, new Color(0.25f, 0f, 0.15f), true, true, false, false, false, false, true, BuffDef.Flags.None);
            // Ticks half as often as carrion decay at twice the coefficient, 2 × 0.5 = 1.0 per
            // second. The total rate is the same, but each hit is larger, and it shows the game's
            // SuperBleed damage colour.
            curseDebuffIndex = DotAPI.RegisterDotDef(0.5f, 0.5f, DamageColorIndex.SuperBleed, CurseDebuff);
        }
    }
}
