using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Special effects made from their prefabs, named "Spine_" and the effect.
    /// </summary>
    public static class SpecialSource
    {
        public static GameObject GetSpecialSpine(SpecialSpineEffect effect)
        {
            return UnityExtensions.LoadRes("Spine_" + effect);
        }
    }
}
