// Stand-in for the game: a kind of relationship between two items (see ItemCatalog.itemRelationships).
using UnityEngine;

namespace RoR2
{
    public class ItemRelationshipType : ScriptableObject
    {
    }
}
