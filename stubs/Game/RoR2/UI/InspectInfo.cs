// Stand-in for the game: what the inspect panel shows of an object (title, description, picture).
using UnityEngine;

namespace RoR2.UI
{
    public struct InspectInfo
    {
        public string TitleToken;
        public string DescriptionToken;
        public Sprite Visual;
    }
}
