using System.Collections.Generic;

namespace UnityExtension.UI.TextureExtension
{
    /// <summary>
    /// Per-pixel visibility of a texture's shape, row by row from y = 0; every pixel starts hidden.
    /// </summary>
    public class ShapeInformation
    {
        private readonly List<ShapeInformationRow> shapeInformationRows = new List<ShapeInformationRow>();

        public ShapeInformation(int width, int height)
        {
            for (var y = 0; y < height; y++)
            {
                this.shapeInformationRows.Add(new ShapeInformationRow(width, y));
            }
        }

        public IEnumerable<ShapeInformationRow> ShapeInformationRows
        {
            get { return this.shapeInformationRows; }
        }

        /// <summary>
        /// Rows at or past the height are ignored, as the row ignores columns past its width.
        /// </summary>
        public void SetVisibility(int x, int y, bool isVisibile)
        {
            if (this.shapeInformationRows.Count <= y)
            {
                return;
            }

            this.shapeInformationRows[y].SetVisibility(x, isVisibile);
        }
    }
}
