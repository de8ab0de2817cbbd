/*
 * Blends a color from evenly spaced color stops, for a value from 0 to 1.
 */
using SydaTia.Game;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    ///  渐变色
    /// </summary>
    public class ColorGradientHelper
    {
        /// <summary>
        /// With 3 colors each segment spans 0.5. A value of 0.75 gives index 1 and a weight of
        /// (0.75 - 0.5) / 0.5 = 0.5, which is an even mix of colors[1] and colors[2]. Values of 1
        /// or more return the last color. With a single color the segment is infinite, the index is
        /// 0, and that color is returned.
        /// </summary>
        public static Color CalcualteColor(Color[] colors, float precent)
        {
            if (precent >= 1)
                return colors[colors.Length - 1];
            float segment = 1.0f / (colors.Length - 1);
            int index = (int)(precent / segment);
            if (index >= colors.Length - 1)
            {
                return colors[colors.Length - 1];
            }
            float currentIntecal = segment * index;
            float currentSturation = (precent - currentIntecal) / segment;
            Color fromColor = colors[index];
            Color toColor = colors[index + 1];
            float fromWeight = 1 - currentSturation;

            float r = fromColor.r * fromWeight + toColor.r * currentSturation;
            float g = fromColor.g * fromWeight + toColor.g * currentSturation;
            float b = fromColor.b * fromWeight + toColor.b * currentSturation;
            float a = fromColor.a * fromWeight + toColor.a * currentSturation;

            return new Color(r, g, b, a);
        }
    }
}
