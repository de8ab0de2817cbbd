/*
 * A mutable pair of double-precision x and y values, both zero by default.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public struct BigVector2
    {
        public double x;
        public double y;
        public BigVector2(double X = 0, double Y = 0)
        {
            x = X;
            y = Y;
        }
    }
}
