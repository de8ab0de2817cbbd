using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public static class UnityExtensions
    {
        /// <summary>
        /// A new instance of the named prefab, loaded through a loader of its own.
        /// </summary>
        public static GameObject LoadRes(this string assetName)
        {
            return LoadRes(ResLoader.Allocate(assetName), assetName);
        }

        public static GameObject LoadRes(ResLoader loader, string assetName)
        {
            return Object.Instantiate(loader.LoadSync(assetName) as GameObject);
        }
    }
}
