/*
 * An empty MonoBehaviour with no fields or methods declared.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class I18ImgHelper : MonoBehaviour
    {

    }
}
