/*
 * A component holding only a serialized Toggle array, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using System;
using Object = UnityEngine.Object;

namespace SydaTia.Game
{
    public class MyFuncControlTest : MonoBehaviour
    {
        [SerializeField]
        private Toggle[] toggles;
    }
}
