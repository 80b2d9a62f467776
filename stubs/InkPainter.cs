// Stand-in for the InkPainter asset: no texture or shader. The canvas is a grid of colours over the floor's texture coordinates.
using System;
using UnityEngine;

namespace Es.InkPainter
{
    [Serializable]
    public class Brush
    {
        public Color Color;
        public float Scale;
    }

    public class InkCanvas : MonoBehaviour
    {
        public const int size = 200;
        public Color[,] cells = new Color[size, size];

        // Paints the cells within the brush's scale around the hit's texture coordinate.
        public bool Paint(Brush brush, RaycastHit hit)
        {
            int reach = (int)(brush.Scale * size);
            int u = (int)(hit.textureCoord.x * (size - 1)), v = (int)(hit.textureCoord.y * (size - 1));
            for (int i = Math.Max(0, u - reach); i <= Math.Min(size - 1, u + reach); i++)
            {
                for (int j = Math.Max(0, v - reach); j <= Math.Min(size - 1, v + reach); j++)
                {
                    cells[i, j] = brush.Color;
                }
            }
            return true;
        }

        public void ResetPaint()
        {
            cells = new Color[size, size];
        }
    }
}
