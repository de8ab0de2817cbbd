/*
 * Declares an empty panel type that adds nothing to the Qarth panel base.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game {
    public class GuideMaskPanel : AbstractPanel {
    }
}
