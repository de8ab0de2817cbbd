/*
 * Adds nothing of its own and inherits all behaviour from the base login panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class LoginPanel : BaseLoginPanel
    {
        
    }
}
