/*
 * An empty component that adds no fields or behavior of its own.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class MyShaderFinder : MonoBehaviour {

    }
}
