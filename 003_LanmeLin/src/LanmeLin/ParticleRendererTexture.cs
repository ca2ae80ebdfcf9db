/*
 * Holds a texture split into a numberCellsX by numberCellsY grid of flipbook cells and tracks one
 * current cell as a single row-major index. The X and Y cell properties convert to and from that
 * index. The offset and size properties give the current cell's position and size as fractions of
 * the texture, which suits texture coordinates. Clear and Initialize keep both counts at least 1,
 * so the divisions and the modulo never see zero.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{
    /// <summary>
    /// Contains a texture,
    /// Which can store a flipbook animation, the texture is divided up into a number of cells.
    /// So the texture can hold an animation that has been pre-rendered.
    /// </summary>
    public class ParticleRendererTexture
    {
        public Texture2D texture;
        public int numberCellsX;
        public int numberCellsY;
        int indexCurrentCell;

        /// <summary>
        /// The width is a fraction of the whole texture: 4 columns give 0.25 per cell.
        /// </summary>
        public float cellWidth { get { return (1.0f / numberCellsX); } }
        public float cellHeight { get { return (1.0f / numberCellsY); } }

        public float currentCellOffsetX { get { return cellWidth * iX_CurrentCell; } }
        public float currentCellOffsetY { get { return cellHeight * iY_CurrentCell; } }
        public int MaxNumberOfCells { get { return (numberCellsX * numberCellsY); } }

        public int iCurrentCell { get { return indexCurrentCell; } set { indexCurrentCell = ValidateCellIndex(value); } }
        public int iX_CurrentCell { get { return GetCurrent_iX(); } set { int x = GeneralMathsHelpers.Range(value, 0, numberCellsX - 1); int y = GetCurrent_iY(); SetCurrentIndex(x, y); } }
        public int iY_CurrentCell { get { return GetCurrent_iY(); } set {int y = GeneralMathsHelpers.Range(value, 0, numberCellsY - 1); int x = GetCurrent_iX();SetCurrentIndex(x, y); } }

        void SetCurrentIndex(int ix, int iy)
        {
            ix = GeneralMathsHelpers.Range(ix, 0, numberCellsX - 1);
            iy = GeneralMathsHelpers.Range(iy, 0, numberCellsY - 1);

            // The index is row-major: in a 4 by 2 grid, column 2 of row 1 gives 1 * 4 + 2 = 6.
            int i = (iy * numberCellsX) + ix;
            indexCurrentCell = ValidateCellIndex(i);
        }
        int GetCurrent_iX()
        {
            // Reverses the row-major index. Index 6 in a 4 by 2 grid gives column 6 % 4 = 2 and
            // row 6 / 4 = 1, so both offsets come out as 0.5.
            int iX = indexCurrentCell % numberCellsX;
            return iX;
        }
        int GetCurrent_iY()
        {
            int iY = indexCurrentCell / numberCellsX;
            return iY;
        }

        int ValidateCellIndex(int i)
        {
            i = GeneralMathsHelpers.Range(i, 0, MaxNumberOfCells - 1);
            return i;
        }

        /// <summary>
        /// Only returns the next index and does not change the current cell. In a 4 by 2 grid,
        /// index 7 gives 0.
        /// </summary>
        public int GetIndexOfNextCell_WrapAround()
        {
            int i = iCurrentCell;
            i++;
            if (i >= MaxNumberOfCells)
                i = 0;
            return i;
        }

        #region constructors
        public ParticleRendererTexture()
        {
            Clear();
        }

        internal void Clear()
        {
            texture = null;
            numberCellsX = 1;
            numberCellsY = 1;
            indexCurrentCell = 0;
        }

        public ParticleRendererTexture(ContentManager contentManager, string textureName, int numCellsX, int numCellsY)
        {
            Initialize(contentManager, textureName, numCellsX, numCellsY);
        }

        #endregion

        public void Initialize(ContentManager contentManager, string textureName, int numCellsX, int numCellsY)
        {
            this.texture = contentManager.Load<Texture2D>(textureName);
            this.numberCellsX = Math.Max(1, numCellsX);
            this.numberCellsY = Math.Max(1, numCellsY);
        }
    }
}
