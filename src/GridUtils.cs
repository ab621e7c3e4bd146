/*
 * Lays out equal cells in a grid, returning each item's offset and the grid's overall size. When
 * rowCount is not positive, items fill rows of columnCount left to right; otherwise they fill
 * columns of rowCount top to bottom. Offsets grow rightward in x and downward as negative y,
 * starting from the padding corner.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridUtils
{
    public struct GridParameters
    {
        public Vector2 spacing;
        public Vector2 cellSize;
        public int columnCount;
        public int rowCount;
        public Vector4 padding;

        /// <summary>
        /// Leaving out rowCount gives -1, which selects the fixed-column layout.
        /// </summary>
        public GridParameters(Vector2 cellSize, Vector2 spacing, int columnCount, Vector4 padding, int rowCount = -1)
        {
            this.spacing = spacing;
            this.cellSize = cellSize;
            this.columnCount = columnCount;
            this.padding = padding;
            this.rowCount = rowCount;
        }
    }

    public static List<Vector2> GetPositionForItems(int itemCount, GridParameters gridParams)
    {
        List<Vector2> positions = new List<Vector2>();

        if (gridParams.rowCount <= 0)
        {
            for (int i = 0; i < itemCount; i++)
            {
                Vector2 vec = Vector2.zero;
                vec.x += gridParams.padding.x;
                // Column is i % columnCount and row is i / columnCount. Example: 3 columns, cell
                // (100,50), spacing (10,5), padding (4,6): item 4 sits at column 1, row 1, giving
                // (4+110, 6-55) = (114, -49).
                vec.x += gridParams.spacing.x * (i % gridParams.columnCount);
                vec.x += gridParams.cellSize.x * (i % gridParams.columnCount);

                vec.y += gridParams.padding.y;
                vec.y -= gridParams.spacing.y * (i / gridParams.columnCount);
                vec.y -= gridParams.cellSize.y * (i / gridParams.columnCount);
                positions.Add(vec);
            }
        }
        else
        {
            for (int i = 0; i < itemCount; i++)
            {
                Vector2 vec = Vector2.zero;
                ///x
                vec.x += gridParams.padding.x;
                // Column-major: column is i / rowCount and row is i % rowCount.
                vec.x += gridParams.spacing.x * (i / gridParams.rowCount);
                vec.x += gridParams.cellSize.x * (i / gridParams.rowCount);

                ///y
                vec.y += gridParams.padding.y;
                vec.y -= gridParams.spacing.y * (i % gridParams.rowCount);
                vec.y -= gridParams.cellSize.y * (i % gridParams.rowCount);
                positions.Add(vec);
            }
        }

        return positions;
    }

    public static Vector2 GetGridSizeForParams(int itemCount, GridParameters gridParams)
    {
        Vector2 gridSize = Vector2.zero;
        if (gridParams.rowCount == -1)
        {
            ///x
            gridSize.x = gridParams.cellSize.x * gridParams.columnCount;
            // Spacing counts the gaps, one fewer than the cells; padding.x and .z add to the
            // width, .y and .w to the height.
            gridSize.x += gridParams.spacing.x * (gridParams.columnCount - 1);
            gridSize.x += gridParams.padding.x + gridParams.padding.z;
            ///y
            int rowCount = Mathf.CeilToInt((float)itemCount / gridParams.columnCount);
            gridSize.y = gridParams.cellSize.y * (rowCount);
            gridSize.y += gridParams.spacing.y * (rowCount - 1);
            gridSize.y += gridParams.padding.y + gridParams.padding.w;
        }
        else
        {
            ///x
            int colCount = Mathf.CeilToInt((float)itemCount / gridParams.rowCount);
            gridSize.x = gridParams.cellSize.x * (colCount);
            gridSize.x += gridParams.spacing.x * (colCount - 1);
            gridSize.x += gridParams.padding.x + gridParams.padding.z;
            ///y
            gridSize.y = gridParams.cellSize.y * gridParams.rowCount;
            gridSize.y += gridParams.spacing.y * (gridParams.rowCount - 1);
            gridSize.y += gridParams.padding.y + gridParams.padding.w;
        }
        return gridSize;
    }
}
