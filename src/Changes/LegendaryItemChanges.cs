/*
 * Holds state for the legendary item changes: static slots for a
 * shrine spawn card, its prefab and a count, none of them assigned in this part of the class.
 */
using System;
using UnityEngine;
using R2API;
using RoR2;
using static RoR2.MasterCatalog;
using RoR2.Audio;
using RoR2.Networking;
using HG;
using EntityStates;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using static GalvoVel.Changes.BaseItemChanges;
using static RoR2.DotController;
using RoR2.UI;
using System.Security.Cryptography;
using RoR2.UI.SkinControllers;
using On.RoR2.UI;
using BepInEx;
using AK;
using GalvoVel.Modules;
using static GalvoVel.Changes.BaseItemChanges.LegendaryItemChanges;
using R2API.Utils;
using Random = UnityEngine.Random;
using Path = System.IO.Path;

namespace GalvoVel.Changes;

public partial class BaseItemChanges
{
    public partial class LegendaryItemChanges
    {
        public static InteractableSpawnCard sonorousShrineSpawnCard;
        public static GameObject sonorousShrinePrefab;
        public static int sonorousCount;

    }
}
