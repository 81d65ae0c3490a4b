// Stand-in for the game: the queue of pop-up notifications a master's player is shown (item gained, item transformed…).
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    public class CharacterMasterNotificationQueue : MonoBehaviour
    {
        public enum TransformationType
        {
            Default,
            Regenerating,
            DebugNotificationQueue
        }

        /// <summary>The title, text and icon colour that replace a notification's usual ones.</summary>
        public class CustomOverrideInfo
        {
            public string titleText;
            public string descriptionText;
            public Color iconColor;
        }

        /// <summary>One queued notification: what it is about (an ItemIndex or an EquipmentIndex), and what it became.</summary>
        public class NotificationInfo
        {
            public object data;
            public object previousData;
            public TransformationType transformationType;
            public CustomOverrideInfo customOverride;
        }

        /// <summary>The notifications queued for this master, oldest first.</summary>
        public readonly List<NotificationInfo> notifications = new List<NotificationInfo>();

        /// <summary>The queue on the master's object (made on first use).</summary>
        public static CharacterMasterNotificationQueue GetNotificationQueueForMaster(CharacterMaster master)
        {
            if (!master)
            {
                return null;
            }
            CharacterMasterNotificationQueue queue = master.GetComponent<CharacterMasterNotificationQueue>();
            return queue ? queue : master.gameObject.AddComponent<CharacterMasterNotificationQueue>();
        }

        private static void Push(CharacterMaster master, NotificationInfo info)
        {
            CharacterMasterNotificationQueue queue = GetNotificationQueueForMaster(master);
            if (queue)
            {
                queue.notifications.Add(info);
            }
        }

        /// <summary>Tells the master's player that one item turned into another.</summary>
        public static void PushItemTransformNotification(CharacterMaster characterMaster, ItemIndex oldIndex, ItemIndex newIndex, TransformationType transformationType) =>
            HookEndpointManager.Run<Action<CharacterMaster, ItemIndex, ItemIndex, TransformationType>>(MethodBase.GetCurrentMethod(), PushItemTransformNotificationBody)(characterMaster, oldIndex, newIndex, transformationType);

        private static void PushItemTransformNotificationBody(CharacterMaster characterMaster, ItemIndex oldIndex, ItemIndex newIndex, TransformationType transformationType)
        {
            Push(characterMaster, new NotificationInfo { data = newIndex, previousData = oldIndex, transformationType = transformationType });
        }

        /// <summary>Tells the master's player that one piece of equipment turned into another.</summary>
        public static void SendTransformNotification(CharacterMaster characterMaster, EquipmentIndex oldIndex, EquipmentIndex newIndex, TransformationType transformationType)
        {
            Push(characterMaster, new NotificationInfo { data = newIndex, previousData = oldIndex, transformationType = transformationType });
        }

        /// <summary>Shows a notification about an item with its own title and text.</summary>
        public static void SendCustomNotification(CharacterMaster characterMaster, ItemIndex itemIndex, CustomOverrideInfo customOverride)
        {
            Push(characterMaster, new NotificationInfo { data = itemIndex, customOverride = customOverride });
        }
    }
}
