/*
 * Holds one row of a shape mask: one PixelInformation per column. Each starts invisible and
 * carries its (column, row) position. Get and SetVisibility address pixels by column.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityExtension.UI.TextureExtension
{
    public class ShapeInformationRow
    {
        private readonly List<PixelInformation> pixelInformation;

        public ShapeInformationRow(int width, int rowIndex)
        {
            this.pixelInformation = new List<PixelInformation>();
            for (int i = 0; i < width; i++)
            {
                // The position is (i, rowIndex), and TextureEditer paints at exactly this
                // position.
                this.pixelInformation.Add(new PixelInformation(new Vector2(i, rowIndex), false));
            }
        }

        public PixelInformation Get(int x)
        {
            // Columns at or past the width give null. A negative x reaches the list indexer, which
            // throws.
            if (this.pixelInformation.Count <= x)
            {
                return null;
            }

            return this.pixelInformation[x];
        }

        public void SetVisibility(int x, bool isVisibile)
        {
            // Out-of-range columns at or past the width are ignored instead of failing.
            if (this.pixelInformation.Count <= x)
            {
                return;
            }

            this.Get(x).Visibile = isVisibile;
        }

        public IEnumerable<PixelInformation> PixelInformations
        {
            get
            {
                return pixelInformation;
            }
        }
    }
}
