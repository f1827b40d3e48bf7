using UnityEngine;

namespace UnityExtension.UI.TextureExtension
{
    /// <summary>
    /// A pixel's coordinate and whether it belongs to the shape.
    /// </summary>
    public class PixelInformation
    {
        public PixelInformation(Vector2 vector2, bool visibile)
        {
            this.Vector2 = vector2;
            this.Visibile = visibile;
        }

        /// <summary>
        /// The pixel's (x, y) coordinate.
        /// </summary>
        public Vector2 Vector2 { get; private set; }

        public bool Visibile { get; set; }
    }
}
