/*
 * Pairs a painted texture copy with the mask that was painted onto it.
 */
using UnityEngine;

namespace UnityExtension.UI.TextureExtension
{
    public class TextureResult
    {
        public Texture2D PreviewTexture { get; set; }

        public ShapeInformation ShapeInformation { get; set; }
    }
}
