/*
 * Builds pixel masks from a texture's alpha and paints them onto a copy.
 * GetNonTransparentPixelShape marks every pixel whose alpha reaches minimumAlpha.
 * GetOutlineShapeInformation marks the transparent pixels within a square distance of such pixels.
 * MarkNonTransparentPixels and DrawOutline each clone the texture, build the mask from the clone,
 * paint every marked pixel in one colour, and return both the mask and the painted copy. The
 * texture must be readable, since every path reads it with GetPixel.
 */
using UnityEngine;

namespace UnityExtension.UI.TextureExtension
{
    public static class TextureEditer
    {
        public static TextureResult MarkNonTransparentPixels(float minimumAlpha, Color colorOfMarking, Texture2D texture2d)
        {
            // The clone is read and painted, so the texture passed in stays unchanged.
            var previewTexture = Object.Instantiate(texture2d);
            var shapeInformation = GetNonTransparentPixelShape(minimumAlpha, previewTexture);
            // Painting walks the finished mask, so painted pixels never feed back into the alpha
            // tests.
            foreach (var shapeInformationRow in shapeInformation.ShapeInformationRows)
            {
                foreach (var pixelInformation in shapeInformationRow.PixelInformations)
                {
                    if (pixelInformation.Visibile)
                    {
                        previewTexture.SetPixel((int)pixelInformation.Vector2.x, (int)pixelInformation.Vector2.y, colorOfMarking);
                    }
                }
            }

            // SetPixel changes stay on the CPU until Apply uploads them.
            previewTexture.Apply();
            return new TextureResult { ShapeInformation = shapeInformation, PreviewTexture = previewTexture };
        }

        public static TextureResult DrawOutline(int thickness, float minimumAlpha, Color borderColor, Texture2D texture2d)
        {
            var previewTexture = Object.Instantiate(texture2d);
            var shapeInformation = GetOutlineShapeInformation(thickness, minimumAlpha, previewTexture);
            foreach (var shapeInformationRow in shapeInformation.ShapeInformationRows)
            {
                foreach (var pixelInformation in shapeInformationRow.PixelInformations)
                {
                    if (pixelInformation.Visibile)
                    {
                        previewTexture.SetPixel((int)pixelInformation.Vector2.x, (int)pixelInformation.Vector2.y, borderColor);
                    }
                }
            }

            previewTexture.Apply();
            return new TextureResult { ShapeInformation = shapeInformation, PreviewTexture = previewTexture };
        }

        public static ShapeInformation GetNonTransparentPixelShape(float minimumAlpha, Texture2D texture2d)
        {
            var shapeInformation = new ShapeInformation(texture2d.width, texture2d.height);
            for (var y = 0; y < texture2d.height; y++)
            {
                for (var x = 0; x < texture2d.width; x++)
                {
                    // The test is inclusive: with minimumAlpha 0.5, an alpha of 0.5 counts as
                    // opaque and 0.49 does not.
                    if (texture2d.GetPixel(x, y).a >= minimumAlpha)
                    {
                        shapeInformation.SetVisibility(x, y, true);
                    }
                }
            }

            return shapeInformation;
        }

        public static ShapeInformation GetOutlineShapeInformation(int thickness, float minimumAlpha, Texture2D texture2d)
        {
            var shapeInformation = new ShapeInformation(texture2d.width, texture2d.height);
            // Every opaque pixel scans its own neighbourhood, so this takes up to
            // width*height*(2*thickness+1)^2 reads. Overlapping squares may mark the same pixel
            // again, which changes nothing.
            for (var y = 0; y < texture2d.height; y++)
            {
                for (var x = 0; x < texture2d.width; x++)
                {
                    if (texture2d.GetPixel(x, y).a >= minimumAlpha)
                    {
                        Vector2 foundPixel = new Vector2(x, y);
                        SetSurroundingPixel(foundPixel, texture2d, shapeInformation, thickness, minimumAlpha);
                    }
                }
            }

            return shapeInformation;
        }

        private static void SetSurroundingPixel(Vector2 foundPixel, Texture2D texture2d, ShapeInformation shapeInformation, int thickness, float minimumAlpha)
        {
            // Checks a square of side 2*thickness+1 around the pixel. Thickness 1 at (5,5) covers
            // x and y from 4 to 6; thickness 2 covers a 5x5 block.
            for (int x = (int)foundPixel.x - thickness; x <= foundPixel.x + thickness; x++)
            {
                for (int y = (int)foundPixel.y - thickness; y <= foundPixel.y + thickness; y++)
                {
                    // Positions outside the texture are skipped, so a shape touching the edge gets
                    // a clipped outline.
                    if (x >= 0 && y >= 0 && y < texture2d.height && x < texture2d.width)
                    {
                        // This test uses <=, so a pixel whose alpha equals minimumAlpha counts
                        // both as opaque and as outline. With thickness 0, only such a pixel is
                        // marked.
                        if (texture2d.GetPixel(x, y).a <= minimumAlpha)
                        {
                            shapeInformation.SetVisibility(x, y, true);
                        }
                    }
                }
            }
        }
    }
}
