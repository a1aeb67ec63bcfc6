/*
 * Lays out a virtualized grid of table cells inside a ScrollRect's content, plus optional spacer
 * views drawn in the gaps between columns and rows, and handles keyboard-style selection moves
 * across that grid. CalculateContentSize sets the per-line count (cellSet.cellCountMainAxis), the
 * full grid size (cellCountX/cellCountY), the start corner and the content rect.
 * CalculateCellCount reads those values to decide how many pooled cells and spacers to keep alive.
 * On every scroll, OnValueChange turns the content position into a first visible index and
 * re-fills cells and spacers from that index, reusing views from free queues. The selection
 * methods step ids by one line or one item, scroll the content when needed, then refresh through
 * OnValueChange before looking up the target cell.
 */
using System.Collections;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridView : BaseTableView
    {
        #region Enum
        /// <summary>
        /// Fill direction. With Column, items run across a row of cellCountMainAxis before
        /// wrapping, and the content scrolls vertically. With Row, items run down a column and the
        /// content scrolls horizontally.
        /// </summary>
        public enum Rank
        {
            Column,
            Row
        }

        /// <summary>
        /// Fixed takes the per-line count from constraintCount. Flexible derives it from how many
        /// cells fit across the viewport.
        /// </summary>
        public enum Constraint
        {
            Flexible = 0,
            Fixed = 1,
        }
        #endregion

        #region Parameters
        //每行列的排版方式：左上、右上、左下和右下
        [SerializeField]
        protected GridLayoutGroup.Corner m_CellStartCorner;
        public GridLayoutGroup.Corner cellStartCorner
        {
            get { return m_CellStartCorner; }
            set { SetProperty(ref m_CellStartCorner, value); }
        }

        //内容对齐方式：左上、上、右上、左、居中、右、左下、下和右下。
        [SerializeField]
        protected TextAnchor m_ContentAlignment;
        public TextAnchor contentAlignment
        {
            get { return m_ContentAlignment; }
            set { SetProperty(ref m_ContentAlignment, value); }
        }

        //约束：先行后列
        [SerializeField]
        protected GridView.Rank m_ConstraintRank;
        public GridView.Rank constraintRank
        {
            get { return m_ConstraintRank; }
            set { SetProperty(ref m_ConstraintRank, value); }
        }

        //固定行数或列数
        [SerializeField]
        protected int m_ConstraintCount = 2;
        /// <summary>
        /// The setter clamps to at least 1, so later divisions by the per-line count in Fixed mode
        /// never see zero.
        /// </summary>
        protected int constraintCount
        {
            get { return m_ConstraintCount; }
            set { SetProperty(ref m_ConstraintCount, Mathf.Max(1, value)); }
        }

        //约束方式：自适应、固定行数列数
        [SerializeField]
        protected GridView.Constraint m_Constraint;
        public GridView.Constraint constraint
        {
            get { return m_Constraint; }
            set { SetProperty(ref m_Constraint, value); }
        }

        /// <summary>
        /// Spacers for horizontal gaps, meaning stripes between columns. Its value is the gap width
        /// used in every x-position formula.
        /// </summary>
        public GridViewSpaceGameObject spaceHorizontal = new GridViewSpaceGameObject();
        /// <summary>
        /// Spacers for vertical gaps, meaning stripes between rows. Its value is the gap height
        /// used in every y-position formula.
        /// </summary>
        public GridViewSpaceGameObject spaceVertical = new GridViewSpaceGameObject();

        /// <summary>
        /// Full grid size along x, set by CalculateContentSize. In Column mode it is the per-row
        /// count. In Row mode it is the total column count. The Up/Down and Left/Right steps use
        /// it.
        /// </summary>
        private int m_cellCountX;
        public int cellCountX
        {
            get { return m_cellCountX; }
            private set { m_cellCountX = value; }
        }

        /// <summary>
        /// Full grid size along y. In Column mode it is the total row count, so 10 items at 4 per
        /// row give 3. In Row mode it is the per-column count.
        /// </summary>
        private int m_cellCountY;
        public int cellCountY
        {
            get { return m_cellCountY; }
            private set { m_cellCountY = value; }
        }

        /// <summary>
        /// 0 when cells are laid out from the left edge, 1 when laid out from the right. It is
        /// derived from cellStartCorner.
        /// </summary>
        private int m_cornerX;
        public int cornerX
        {
            get { return m_cornerX; }
            private set { m_cornerX = value; }
        }

        /// <summary>
        /// 0 when cells are laid out from the top edge, 1 when laid out from the bottom.
        /// </summary>
        private int m_cornerY;
        public int cornerY
        {
            get { return m_cornerY; }
            private set { m_cornerY = value; }
        }

        /// <summary>
        /// Content size without padding: cells, gaps between them, and begin/end spacing.
        /// </summary>
        private Vector2 m_requiredSpace;

        /// <summary>
        /// Raised by SelectCell with the newly selected cell.
        /// </summary>
        public UnityAction<BaseTableViewCell> onSelectCell;
        /// <summary>
        /// Raised with the previously selected cell, both before a new selection and on
        /// DeselectCell.
        /// </summary>
        public UnityAction<BaseTableViewCell> onDeselectCell;
        /// <summary>
        /// Cell most recently passed to SelectCell. The directional Find methods step from its id.
        /// </summary>
        public BaseTableViewCell lastSelect { get; private set; }
        #endregion

        /// <summary>
        /// When isFullLine is set, each spacer spans the whole content across its axis instead of
        /// one cell's length. spaceSet pools the spacer views with its own index, counts and start
        /// offset.
        /// </summary>
        [System.Serializable]
        public class GridViewSpaceGameObject : SpaceGameObject
        {
            public bool isFullLine;
            public CellSet<UIView> spaceSet = new CellSet<UIView>();
        }

        /// <summary>
        /// Decides how many cells and spacers stay alive at once. It reads
        /// cellSet.cellCountMainAxis and this.cellCountX/cellCountY, which CalculateContentSize
        /// writes. The local cellCountX/cellCountY shadow those properties and hold viewport counts
        /// only. For example, with 4 per line and 10 items the last line has 4 - 10 % 4 = 2 empty
        /// slots. With 8 items the result is 4, which equals the per-line count and is reset to 0.
        /// </summary>
        protected override void CalculateCellCount()
        {
            float viewport_x = scroll.viewport.rect.size.x;
            float viewport_y = scroll.viewport.rect.size.y;
            int cellCountX = 1;
            int cellCountY = 1;
            int dataOverLastLineCellCount = cellSet.cellCountMainAxis - cellSet.dataCount % cellSet.cellCountMainAxis;
            if (dataOverLastLineCellCount == cellSet.cellCountMainAxis) dataOverLastLineCellCount = 0;

            //viewPortHeight + Spacing > (item_height+Spacing) * y
            //y < (viewPortHeight + Spacing) / (item_height+Spacing); 向下取整数
            if (dataCount > 0)
            {
                // The 0.001f lets an exact fit survive float rounding before Floor/Ceil. Viewport
                // 500, horizontal padding 20, gap 10, cell 100 gives (500-20+10)/110 = 4.45, so 4
                // columns. Height 300 gives ceil(2.64) = 3 rows, plus 1 extra row so a partly
                // scrolled line is still covered, for 4.
                if (constraintRank == GridView.Rank.Column)
                {
                    cellCountX = constraint == GridView.Constraint.Fixed ? constraintCount : Mathf.Max(1, Mathf.FloorToInt((viewport_x - padding.horizontal + spaceHorizontal.value + 0.001f) / (cellSize.x + spaceHorizontal.value)));
                    cellCountY = Mathf.Max(1, Mathf.CeilToInt((viewport_y - padding.vertical + spaceVertical.value + 0.001f) / (cellSize.y + spaceVertical.value))) + 1;

                    #region 水平排放Space物体规则（水平方向上只需要显示当前行数的Space对象）
                    // Column gaps per row are columns minus one, plus one each for a begin or end
                    // spacer. With 4 columns and no begin/end spacers that is 3.
                    spaceHorizontal.spaceSet.cellCountMainAxis = Mathf.Max(0, cellCountX - 1 + (spaceHorizontal.isAddToBegin ? 1 : 0) + (spaceHorizontal.isAddToEnd ? 1 : 0));
                    // Full-height stripes do not scroll away vertically, so one row's worth of
                    // views is enough. The data count uses the full-grid this.cellCountX.
                    if (spaceHorizontal.isFullLine)
                    {
                        spaceHorizontal.spaceSet.cellCount = spaceHorizontal.spaceSet.cellCountMainAxis;//占满1行
                        spaceHorizontal.spaceSet.dataCount = Mathf.Max(0, this.cellCountX - 1 + (spaceHorizontal.isAddToBegin ? 1 : 0) + (spaceHorizontal.isAddToEnd ? 1 : 0));
                    }
                    else
                    {
                        // Gaps per row times rows on screen. The data count subtracts the empty
                        // slots of the last row, one fewer when there is no end spacer. Example: 3
                        // per row, 3 rows, 2 empty slots gives 9 - 1 = 8.
                        spaceHorizontal.spaceSet.cellCount = Mathf.Max(0, spaceHorizontal.spaceSet.cellCountMainAxis * cellCountY);
                        spaceHorizontal.spaceSet.dataCount = Mathf.Max(0, spaceHorizontal.spaceSet.cellCountMainAxis * this.cellCountY - (dataOverLastLineCellCount == 0 ? dataOverLastLineCellCount : (spaceHorizontal.isAddToEnd ? dataOverLastLineCellCount : dataOverLastLineCellCount - 1)));
                    }
                    #endregion
                    #region 垂直排放Space物体规则（垂直方向上只需要显示一列的Space对象）
                    // Full-width row stripes need a single view per row gap, so the per-line count
                    // is 1.
                    if (spaceVertical.isFullLine)
                    {
                        spaceVertical.spaceSet.cellCountMainAxis = 1;//占满一列
                        spaceVertical.spaceSet.cellCount = cellCountY;
                        spaceVertical.spaceSet.dataCount = Mathf.Max(0, this.cellCountY - 1 + (spaceVertical.isAddToBegin ? 1 : 0) + (spaceVertical.isAddToEnd ? 1 : 0));
                    }
                    else
                    {
                        // When all data fits in one partly filled line (3 items at 4 per row: 3 <=
                        // 4 - 1), only one stripe per item is needed and the empty-slot correction
                        // is dropped.
                        if (dataCount <= cellSet.cellCountMainAxis - dataOverLastLineCellCount)
                        {
                            dataOverLastLineCellCount = 0;
                            spaceVertical.spaceSet.cellCountMainAxis = Mathf.Max(0, dataCount);
                        }
                        else
                        {
                            spaceVertical.spaceSet.cellCountMainAxis = Mathf.Max(0, cellCountX);
                        }
                        spaceVertical.spaceSet.cellCount = Mathf.Max(0, spaceVertical.spaceSet.cellCountMainAxis * cellCountY);
                        // Row gaps are rows minus one plus begin/end spacers. Empty slots are
                        // subtracted only when an end spacer exists. Example: 4 per row, 3 rows,
                        // no begin/end gives 4 × 2 = 8.
                        int currentMainAxisCount = this.cellCountY - 1 + (spaceVertical.isAddToBegin ? 1 : 0) + (spaceVertical.isAddToEnd ? 1 : 0);
                        spaceVertical.spaceSet.dataCount = Mathf.Max(0, spaceVertical.spaceSet.cellCountMainAxis * currentMainAxisCount - (dataOverLastLineCellCount == 0 ? dataOverLastLineCellCount : (spaceVertical.isAddToEnd ? dataOverLastLineCellCount : 0)));
                    }
                    #endregion
                }
                else
                {
                    // Mirror of the Column branch with the axes swapped. Columns are counted with
                    // Ceil plus 1 extra because this direction scrolls, and rows are Floor-fitted
                    // or fixed.
                    cellCountX = Mathf.Max(1, Mathf.CeilToInt((viewport_x - padding.horizontal + spaceHorizontal.value + 0.001f) / (cellSize.x + spaceHorizontal.value))) + 1;
                    cellCountY = constraint == Constraint.Fixed ? constraintCount : Mathf.Max(1, Mathf.FloorToInt((viewport_y - padding.vertical + spaceVertical.value + 0.001f) / (cellSize.y + spaceVertical.value)));

                    #region 垂直排放Space物体规则（垂直方向上只需要显示当前行数的Space对象）
                    // In Row mode, row gaps per column play the role that column gaps per row play
                    // in Column mode.
                    spaceVertical.spaceSet.cellCountMainAxis = Mathf.Max(0, cellCountY - 1 + (spaceVertical.isAddToBegin ? 1 : 0) + (spaceVertical.isAddToEnd ? 1 : 0));
                    if (spaceVertical.isFullLine)
                    {
                        spaceVertical.spaceSet.cellCount = spaceVertical.spaceSet.cellCountMainAxis;//占满1行
                        spaceVertical.spaceSet.dataCount = Mathf.Max(0, this.cellCountY - 1 + (spaceVertical.isAddToBegin ? 1 : 0) + (spaceVertical.isAddToEnd ? 1 : 0));
                    }
                    else
                    {
                        spaceVertical.spaceSet.cellCount = Mathf.Max(0, spaceVertical.spaceSet.cellCountMainAxis * cellCountX);
                        spaceVertical.spaceSet.dataCount = Mathf.Max(0, spaceVertical.spaceSet.cellCountMainAxis * this.cellCountX - (dataOverLastLineCellCount == 0 ? dataOverLastLineCellCount : (spaceVertical.isAddToEnd ? dataOverLastLineCellCount : dataOverLastLineCellCount - 1)));
                    }
                    #endregion
                    #region 水平排放Space物体规则（水平方向上只需要显示一行的Space对象）
                    // Full-width stripes in a horizontally scrolling grid: one view per column gap
                    // suffices, mirroring the vertical case above.
                    if (spaceHorizontal.isFullLine)
                    {
                        spaceHorizontal.spaceSet.cellCountMainAxis = 1;//占满一行
                        spaceHorizontal.spaceSet.cellCount = cellCountX;
                        spaceHorizontal.spaceSet.dataCount = Mathf.Max(0, this.cellCountX - 1 + (spaceHorizontal.isAddToBegin ? 1 : 0) + (spaceHorizontal.isAddToEnd ? 1 : 0));
                    }
                    else
                    {
                        if (dataCount <= cellSet.cellCountMainAxis - dataOverLastLineCellCount)
                        {
                            dataOverLastLineCellCount = 0;
                            spaceHorizontal.spaceSet.cellCountMainAxis = Mathf.Max(0, dataCount);
                        }
                        else
                        {
                            spaceHorizontal.spaceSet.cellCountMainAxis = Mathf.Max(0, cellCountY);
                        }
                        spaceHorizontal.spaceSet.cellCount = Mathf.Max(0, spaceHorizontal.spaceSet.cellCountMainAxis * cellCountX);
                        int currentMainAxisCount = this.cellCountX - 1 + (spaceHorizontal.isAddToBegin ? 1 : 0) + (spaceHorizontal.isAddToEnd ? 1 : 0);
                        spaceHorizontal.spaceSet.dataCount = Mathf.Max(0, spaceHorizontal.spaceSet.cellCountMainAxis * currentMainAxisCount - (dataOverLastLineCellCount == 0 ? dataOverLastLineCellCount : (spaceHorizontal.isAddToEnd ? dataOverLastLineCellCount : 0)));
                    }
                    #endregion
                }
            }
            else
            {
                // With no data, no spacer views are requested on either axis.
                spaceHorizontal.spaceSet.cellCountMainAxis = 0;
                spaceHorizontal.spaceSet.cellCount = 0;
                spaceHorizontal.spaceSet.dataCount = 0;
                spaceVertical.spaceSet.cellCountMainAxis = 0;
                spaceVertical.spaceSet.cellCount = 0;
                spaceVertical.spaceSet.dataCount = 0;
            }
            // Live cells are viewport columns × rows, capped at the item count but never below 2.
            // Spacer counts are likewise capped at their data counts. Example: 4 × 4 = 16 with 10
            // items gives 10.
            cellSet.cellCount = cellCountX * cellCountY;
            if (cellSet.cellCount > cellSet.dataCount) cellSet.cellCount = cellSet.dataCount;
            if (cellSet.cellCount < 2) cellSet.cellCount = 2;
            if (spaceHorizontal.spaceSet.cellCount > spaceHorizontal.spaceSet.dataCount) spaceHorizontal.spaceSet.cellCount = spaceHorizontal.spaceSet.dataCount;
            if (spaceVertical.spaceSet.cellCount > spaceVertical.spaceSet.dataCount) spaceVertical.spaceSet.cellCount = spaceVertical.spaceSet.dataCount;
        }

        /// <summary>
        /// Computes the per-line count, the full grid size, the content rect and the start offsets.
        /// CalculateCellCount, GetIndex and every position helper depend on these. In Column mode,
        /// 10 items at 4 per row give viewport_vertical_cellCount = ceil(2.5 - 0.001) = 3.
        /// </summary>
        protected override void CalculateContentSize()
        {
            //约束行数列数，使不同状态数据填充渲染
            int viewport_horizontal_cellCount = 1;
            int viewport_vertical_cellCount = 1;
            float viewport_x = scroll.viewport.rect.size.x;
            float viewport_y = scroll.viewport.rect.size.y;
            if (constraintRank == GridView.Rank.Column)
            {
                viewport_horizontal_cellCount = constraint == GridView.Constraint.Fixed ? constraintCount : Mathf.Max(1, Mathf.FloorToInt((viewport_x - padding.horizontal + spaceHorizontal.value + 0.001f) / (cellSize.x + spaceHorizontal.value)));
                viewport_vertical_cellCount = Mathf.CeilToInt(dataCount / (float)viewport_horizontal_cellCount - 0.001f);
                cellSet.cellCountMainAxis = viewport_horizontal_cellCount;

                // The clamps keep the grid no wider than the item count. With 3 items and 4 per
                // row, cellCountX becomes 3.
                cellCountX = Mathf.Clamp(viewport_horizontal_cellCount, 1, dataCount);
                cellCountY = Mathf.Clamp(viewport_vertical_cellCount, 1, Mathf.CeilToInt(dataCount / (float)cellSet.cellCountMainAxis));
            }
            else if (constraintRank == GridView.Rank.Row)
            {
                viewport_vertical_cellCount = constraint == GridView.Constraint.Fixed ? constraintCount : Mathf.Max(1, Mathf.FloorToInt((viewport_y - padding.vertical + spaceVertical.value + 0.001f) / (cellSize.y + spaceVertical.value)));
                viewport_horizontal_cellCount = Mathf.CeilToInt(dataCount / (float)viewport_vertical_cellCount - 0.001f);
                cellSet.cellCountMainAxis = viewport_vertical_cellCount;

                cellCountY = Mathf.Clamp(viewport_vertical_cellCount, 1, dataCount);
                cellCountX = Mathf.Clamp(viewport_horizontal_cellCount, 1, Mathf.CeilToInt(dataCount / (float)cellSet.cellCountMainAxis));
            }
            
            // Cells plus the gaps between them, then begin/end spacing. With 4 cells of 100 and
            // gaps of 10: 110 × 4 - 10 = 430, plus begin and end spacing.
            m_requiredSpace.x = (cellSize.x + spaceHorizontal.value) * cellCountX - spaceHorizontal.value + spaceHorizontal.beginSpacing + spaceHorizontal.endSpacing;
            m_requiredSpace.y = (cellSize.y + spaceVertical.value) * cellCountY - spaceVertical.value + spaceVertical.beginSpacing + spaceVertical.endSpacing;

            Vector2 sizeDelta = new Vector2(m_requiredSpace.x + padding.horizontal, m_requiredSpace.y + padding.vertical);

            // Corner enum order is UpperLeft, UpperRight, LowerLeft, LowerRight, so % 2 picks the
            // side and / 2 picks top or bottom. LowerRight (3) gives cornerX 1, cornerY 1.
            this.cornerX = (int)cellStartCorner % 2;
            this.cornerY = (int)cellStartCorner / 2;

            // Marks the content's anchors, size and pivot as driven by this component, since they
            // are overwritten here on every layout.
            m_Tracker.Add(this, scroll.content, DrivenTransformProperties.Anchors | DrivenTransformProperties.SizeDelta | DrivenTransformProperties.Pivot);
            {
                int horizontal, vertical;
                // TextAnchor values run row by row in groups of three. GetAlignmentOnAxis maps
                // each to 0, 0.5 or 1. MiddleCenter (4) gives (0.5, 0.5).
                Vector2 alignmentOnAxis = new Vector2(GetAlignmentOnAxis(0), GetAlignmentOnAxis(1));
                horizontal = (int)this.contentAlignment % 3;
                vertical = (int)this.contentAlignment / 3;

                // Pivot and anchors both sit on the start corner, with y flipped because cornerY 0
                // means top (anchor y 1). Size changes then grow away from that corner.
                scroll.content.pivot = new Vector2(cornerX, 1 - cornerY);
                scroll.content.anchorMin = new Vector2(cornerX, 1 - cornerY);
                scroll.content.anchorMax = new Vector2(cornerX, 1 - cornerY);
                scroll.content.sizeDelta = sizeDelta;

                // One-shot placement by contentAlignment, cleared so later layouts keep the user's
                // scroll position. Viewport 500, content 430, centered, cornerX 0: x = 70 × 0.5 =
                // 35. With cornerX 1 the factor is 0.5 - 1, giving -35.
                if (isForceUpdatePosition && dataCount > 0)
                {
                    isForceUpdatePosition = false;
                    Vector2 pos = Vector2.zero;
                    pos.x = (scroll.viewport.rect.width - sizeDelta.x) * (cornerX == 0 ? alignmentOnAxis.x : (alignmentOnAxis.x - 1));
                    pos.y = (sizeDelta.y - scroll.viewport.rect.height) * (cornerY == 0 ? alignmentOnAxis.y : (alignmentOnAxis.y - 1));
                    scroll.content.anchoredPosition = pos;
                }
            }
            // Only the fill direction's axis scrolls: Row scrolls horizontally, Column vertically.
            scroll.horizontal = constraintRank == GridView.Rank.Row;
            scroll.vertical = constraintRank == GridView.Rank.Column;

            // Cells start after the padding and any begin spacing, measured inward from the start
            // corner.
            cellSet.startOffset.x = padding.left + spaceHorizontal.beginSpacing;
            cellSet.startOffset.y = padding.top + spaceVertical.beginSpacing;

            // Without a begin spacer, the first column gap sits after the first cell, so the
            // offset skips one cell width. Vertical spacers do the same with cell height.
            spaceHorizontal.spaceSet.startOffset.x = padding.left + (spaceHorizontal.isAddToBegin ? 0 : cellSize.x);
            spaceHorizontal.spaceSet.startOffset.y = cellSet.startOffset.y;

            spaceVertical.spaceSet.startOffset.x = cellSet.startOffset.x;
            spaceVertical.spaceSet.startOffset.y = padding.top + (spaceVertical.isAddToBegin ? 0 : cellSize.y);
        }

        /// <summary>
        /// Axis 0 uses the column of the TextAnchor, any other axis uses its row. Each gives 0, 0.5
        /// or 1.
        /// </summary>
        protected float GetAlignmentOnAxis(int axis)
        {
            if (axis == 0)
                return ((int)contentAlignment % 3) * 0.5f;
            return ((int)contentAlignment / 3) * 0.5f;
        }

        /// <summary>
        /// Re-runs the layout, then repositions each live cell from its id.
        /// </summary>
        private void SetCellsAlongAxis()
        {
            CalculateContentSize();
            for (int i = 0; i < cellSet.list.Count; ++i)
                SetCellAlongAxis(cellSet.list[i]);
        }

        /// <summary>
        /// Scroll callback. The argument is not read: positions come from scroll.content, so
        /// callers can pass Vector2.zero after moving the content themselves.
        /// </summary>
        public override void OnValueChange(Vector2 pos)
        {
            UpdateCells();
            UpdateSpaceGameObjects(0, spaceHorizontal);
            UpdateSpaceGameObjects(1, spaceVertical);
        }

        /// <summary>
        /// Refills the visible cells only when the first visible index changes. The window is ids
        /// from cellSet.index through index + cellCount - 1, limited to existing data.
        /// </summary>
        private void UpdateCells()
        {
            // With no data, Clamp's upper bound is -1, so the next line forces the index back to
            // 0.
            int newIndex = Mathf.Clamp(GetIndex(cellSet), 0, cellSet.dataCount - 1);
            if (newIndex < 0) newIndex = 0;
            Debug.Log("index:" + newIndex + "  currentIndex:" + cellSet.index);
            if (cellSet.index != newIndex && newIndex > -1)
            {
                cellSet.index = newIndex;
                // Walks backwards so removing from the list does not skip the following entry.
                // Removed cells are deactivated and queued for reuse.
                for (int i = cellSet.list.Count; i > 0; i--)
                {
                    BaseTableViewCell cell = cellSet.list[i-1];
                    if (cell.id < newIndex || cell.id >= newIndex)//不存在渲染范围内，加入回收队列
                    {
                        cell.SetActive(false);
                        cellSet.list.Remove(cell);
                        cellSet.freelQueue.Enqueue(cell);
                    }
                }
                // Only ids missing from the live list get a cell. Existing ones keep their view
                // and position.
                for (int i = cellSet.index; i < cellSet.index + cellSet.cellCount; ++i)
                {
                    //检测i在List中是否已经存在. 存在不做任何处理
                    if (i < 0) continue;
                    if (i > cellSet.dataCount - 1) continue;
                    bool isFind = false;
                    foreach (BaseTableViewCell cell in cellSet.list)
                    {
                        if (cell.id == i)
                        {
                            isFind = true;
                            break;
                        }
                    }
                    if (isFind) continue;
                    UpdateOrCreateCell(i);
                }
            }
        }

        private int GetIndex<T>(CellSet<T> sets)
        {
            switch (constraintRank)
            {
                case Rank.Column:
                    {
                        // Content anchored at the top moves up (positive y) when scrolling down.
                        // For a bottom start it moves the other way, hence the sign flip.
                        float y = cornerY == 0 ? scroll.content.anchoredPosition.y : -scroll.content.anchoredPosition.y;
                        y -= sets.startOffset.y;
                        int line = Mathf.FloorToInt(y / (cellSize.y + spaceVertical.value));
                        return line * sets.cellCountMainAxis;
                    }
                case Rank.Row:
                    {
                        // Left-anchored content moves to negative x when scrolled, so x is negated
                        // to get a positive distance.
                        float x = cornerX == 0 ? -scroll.content.anchoredPosition.x : scroll.content.anchoredPosition.x;
                        x -= sets.startOffset.x;
                        int line = Mathf.FloorToInt(x / (cellSize.x + spaceHorizontal.value));
                        return line * sets.cellCountMainAxis;
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts a linear id into grid coordinates. The per-line count is passed in because
        /// spacer sets use their own.
        /// </summary>
        protected void GetRankPosition(int index, int cellCountMainAxis, out int x, out int y)
        {
            if (constraintRank == Rank.Column)
            {
                //竖状排布Cell：同一列中的Cell具有相同X值
                x = index % cellCountMainAxis;
                // Column mode, id 9 at 4 per line: x = 1, y = 2. Row mode: x = 2, y = 1.
                y = index / cellCountMainAxis;
            }
            else
            {
                //横状排布Cell：同一行中的Cell具有相同Y值
                x = index / cellCountMainAxis;
                y = index % cellCountMainAxis;
            }
        }

        protected override void SetCellAlongAxis(BaseTableViewCell cell)
        {
            // Places a cell at the inset from the start corner given by its id.
            SetChildAlongCorner(cell.rectTransform, cornerX, cornerY, GetCellPosition(cell.id), cellSize);
        }

        /// <summary>
        /// Insets from the start-corner edges, not anchored coordinates. Id 9 at 4 per row, offset
        /// (10, 10), cell 100, gap 10 gives (120, 230).
        /// </summary>
        public Vector2 GetCellPosition(int index)
        {
            int x, y;
            GetRankPosition(index, cellSet.cellCountMainAxis, out x, out y);
            Vector2 pos;
            pos.x = cellSet.startOffset.x + (cellSize.x + spaceHorizontal.value) * x;
            pos.y = cellSet.startOffset.y + (cellSize.y + spaceVertical.value) * y;
            return pos;
        }

        /// <summary>
        /// Same windowed refill as UpdateCells but for one spacer set. Axis 0 is column-gap spacers
        /// and axis 1 is row-gap spacers. Nothing happens without a prefab or with a zero or
        /// negative gap.
        /// </summary>
        private void UpdateSpaceGameObjects(int axis, GridViewSpaceGameObject spaceObject)
        {
            if (spaceObject.prefab != null && spaceObject.value > 0)
            {
                int newIndex = Mathf.Clamp(GetIndex(spaceObject.spaceSet), 0, spaceObject.spaceSet.dataCount - 1);
                if (newIndex < 0) newIndex = 0;
                if (spaceObject.spaceSet.index != newIndex)
                {
                    spaceObject.spaceSet.index = newIndex;
                    // True unless the stripes are full-line and span the scroll direction: axis 0
                    // in Column mode, or axis 1 in Row mode. Those stripes are kept alive rather
                    // than recycled.
                    bool isDirectionNotOpposite = !spaceObject.isFullLine || (axis == 0 ? constraintRank != Rank.Column : (axis == 1 ? constraintRank != Rank.Row : true));
                    if (isDirectionNotOpposite)//满排且跟水平或垂直方向相反时，不移除渲染线顶部或左侧的Space对象（避免重复渲染）
                    {
                        for (int i = spaceObject.spaceSet.list.Count; i > 0; i--)
                        {
                            UIView cell = spaceObject.spaceSet.list[i-1];
                            if (cell.id < newIndex || cell.id >= newIndex)//不存在渲染范围内，加入回收队列
                            {
                                cell.SetActive(false);
                                spaceObject.spaceSet.list.Remove(cell);
                                spaceObject.spaceSet.freelQueue.Enqueue(cell);
                            }
                        }
                    }
                    // Creates spacers only for ids not already live, within the set's data count.
                    for (int i = spaceObject.spaceSet.index; i < spaceObject.spaceSet.index + spaceObject.spaceSet.cellCount; ++i)
                    {
                        //检测i在List中是否已经存在. 存在不做任何处理
                        if (i < 0) continue;
                        if (i > spaceObject.spaceSet.dataCount - 1) continue;
                        bool isFind = false;
                        foreach (UIView cell in spaceObject.spaceSet.list)
                        {
                            if (cell.id == i)
                            {
                                isFind = true;
                                break;
                            }
                        }
                        if (isFind) continue;
                        UpdateOrCreateSpaceGameObject(axis, spaceObject, i);
                    }
                }
            }
        }

        /// <summary>
        /// 或创建物体
        /// </summary>
        /// <param name="index"></param>
        protected void UpdateOrCreateSpaceGameObject(int axis, GridViewSpaceGameObject spaceObject, int index)
        {
            if (spaceObject.prefab != null)
            {
                UIView view;
                if (spaceObject.spaceSet.freelQueue.Count > 0)
                {
                    view = spaceObject.spaceSet.freelQueue.Dequeue();
                    view.gameObject.SetActive(true);
                }
                else
                {
                    view = this.CreateChild<UIView>(scroll.content, spaceObject.prefab);
                }
                view.id = index;
                view.name = string.Format("{0}Space{1}", axis == 0 ? "Horizontal" : "Vertical", index.ToString("D2"));
                spaceObject.spaceSet.list.Add(view);
                SetSpaceGameObjectAlongAxis(axis, spaceObject, view, index);
            }
        }

        /// <summary>
        /// Places a spacer in a gap. Its thickness along its own axis is the gap value. Across the
        /// other axis it spans one cell, or the whole content when full-line.
        /// </summary>
        protected void SetSpaceGameObjectAlongAxis(int axis, GridViewSpaceGameObject spaceObject, UIView space, int index)
        {
            int x, y;
            GetRankPosition(index, spaceObject.spaceSet.cellCountMainAxis, out x, out y);
            Vector2 pos, size;
            if (spaceObject.isFullLine)//占满全线
            {
                // Full-line stripes ignore the start offset on the spanning axis and start at the
                // content edge, so they cover the full width or height.
                pos.x = (axis == 0 ? spaceObject.spaceSet.startOffset.x : 0) + (cellSize.x + spaceHorizontal.value) * x;
                pos.y = (axis == 1 ? spaceObject.spaceSet.startOffset.y : 0) + (cellSize.y + spaceVertical.value) * y;
                size.x = axis == 0 ? spaceObject.value : scroll.content.rect.width;
                size.y = axis == 1 ? spaceObject.value : scroll.content.rect.height;
            }
            else
            {
                pos.x = spaceObject.spaceSet.startOffset.x + (cellSize.x + spaceHorizontal.value) * x;
                pos.y = spaceObject.spaceSet.startOffset.y + (cellSize.y + spaceVertical.value) * y;
                size.x = axis == 0 ? spaceObject.value : cellSize.x;
                size.y = axis == 1 ? spaceObject.value : cellSize.y;
            }
            // The pivot is copied from the content so the spacer uses the same start corner.
            space.rectTransform.pivot = scroll.content.pivot;
            SetChildAlongCorner(space.rectTransform, cornerX, cornerY, pos, size);
        }

        /// <summary>
        /// Anchors the rect to the start-corner edges. pos is the inset from the left/top edge, or
        /// from the right/bottom edge when the corner value is 1, and size sets the width and
        /// height. A null rect is ignored.
        /// </summary>
        protected void SetChildAlongCorner(RectTransform rect, int cornerX, int cornerY, Vector2 pos, Vector2 size)
        {
            if (rect == null)
                return;

            rect.SetInsetAndSizeFromParentEdge(
                cornerX == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Right,
                pos.x, size.x);
            rect.SetInsetAndSizeFromParentEdge(
                cornerY == 0 ? RectTransform.Edge.Top : RectTransform.Edge.Bottom,
                pos.y, size.y);
        }

        #region 选中处理
        /// <summary>
        /// Selection is deferred by a coroutine. The MonoBehaviour must be active for it to run.
        /// </summary>
        public void SelectFirstCell()
        {
            StartCoroutine(WaitSelectFirstCell());
        }

        /// <summary>
        /// Waits two frame ends before selecting. If the cell list is still empty then, SelectCell
        /// gets null and nothing changes.
        /// </summary>
        protected IEnumerator WaitSelectFirstCell()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            SelectCell(GetFirstCell());
        }

        /// <summary>
        /// Returns the first entry of the live list, which is not necessarily the lowest id.
        /// Returns null when there are no live cells.
        /// </summary>
        public BaseTableViewCell GetFirstCell()
        {
            if (cellSet.list != null && cellSet.list.Count > 0)
            {
                return cellSet.list.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Searches only live cells, so an id outside the current window yields null.
        /// </summary>
        protected BaseTableViewCell FindTableViewCell(int index)
        {
            if (cellSet.list != null && cellSet.list.Count > 0)
            {
                return cellSet.list.Where(x => x.id == index).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Null is ignored and the current selection is kept. Otherwise the previous cell is
        /// deselected first, even if it is the same cell, and then the new one is announced.
        /// </summary>
        public virtual void SelectCell(BaseTableViewCell cell)
        {
            if (cell == null) return;
            if (lastSelect != null)
            {
                if (onDeselectCell != null)
                {
                    onDeselectCell.Invoke(lastSelect);
                }
            }
            lastSelect = cell;
            if (onSelectCell != null)
            {
                onSelectCell.Invoke(lastSelect);
            }
        }

        /// <summary>
        /// Does nothing when nothing is selected.
        /// </summary>
        public virtual void DeselectCell()
        {
            if (lastSelect != null)
            {
                if (onDeselectCell != null)
                {
                    onDeselectCell.Invoke(lastSelect);
                }
                lastSelect = null;
            }
        }

        /// <summary>
        /// Finds the cell one step up from the selection. Column mode steps a whole row (cellCountX
        /// ids). Row mode steps one id, which must stay in the same column. With 3 per column, id 3
        /// to 2 crosses columns (3/3 ≠ 2/3), so it returns null. For a bottom start corner, up
        /// means a higher id.
        /// </summary>
        public virtual BaseTableViewCell FindTableViewCellOnUp()
        {
            if (lastSelect != null)
            {
                int stepCount = constraintRank != Rank.Column ? 1 : cellCountX;

                int index = lastSelect.id + (cornerY == 0 ? -stepCount : stepCount);
                if (index >= cellSet.dataCount) return null;
                if (index < 0 || index >= cellSet.dataCount || (constraintRank != Rank.Column && (lastSelect.id / cellCountY != index / cellCountY))) return null;

                // Only Column mode scrolls vertically. x is kept at the current value so only y
                // changes.
                if (constraintRank == Rank.Column)
                {
                    Vector2 pos = GetCellPosition(index);
                    pos.x = scroll.content.anchoredPosition.x;
                    if (cornerY == 0)
                    {
                        // The target's top inset is above the visible top, so the content is
                        // scrolled to put it at the top.
                        if (pos.y < scroll.content.anchoredPosition.y)
                        {
                            scroll.content.anchoredPosition = pos;
                            OnValueChange(Vector2.zero);
                        }
                    }
                    else if (scroll.viewport.rect.height - scroll.content.rect.height < 0)
                    {
                        // Bottom start with scrollable content: the content moves one line,
                        // clamped so it never passes the far end (viewport height minus content
                        // height).
                        if (pos.y + cellSize.y > -scroll.content.anchoredPosition.y + scroll.viewport.rect.height)
                        {
                            pos.y = scroll.content.anchoredPosition.y - cellSize.y - spaceVertical.value;
                            float adapt_y = scroll.viewport.rect.height - scroll.content.rect.height;
                            if (pos.y < adapt_y) pos.y = adapt_y;
                            scroll.content.anchoredPosition = pos;
                            OnValueChange(Vector2.zero);
                        }
                    }
                }
                // The lookup comes after OnValueChange so a cell just scrolled into view is
                // already live.
                return FindTableViewCell(index);
            }
            return null;
        }

        /// <summary>
        /// Finds the cell one step down. It mirrors FindTableViewCellOnUp: for a top start, down
        /// means a higher id.
        /// </summary>
        public virtual BaseTableViewCell FindTableViewCellOnDown()
        {
            if (lastSelect != null)
            {
                int stepCount = constraintRank != Rank.Column ? 1 : cellCountX;

                int index = lastSelect.id + (cornerY == 0 ? stepCount : -stepCount);
                if (index >= cellSet.dataCount) return null;
                if (index < 0 || index >= cellSet.dataCount || (constraintRank != Rank.Column && (lastSelect.id / cellCountY != index / cellCountY))) return null;

                if (constraintRank == Rank.Column)
                {
                    Vector2 pos = GetCellPosition(index);
                    pos.x = scroll.content.anchoredPosition.x;
                    if (cornerY == 0)
                    {
                        // Scrolls only when content is taller than the viewport and the target's
                        // bottom edge is below the visible area. The move is one line, capped at
                        // the maximum scroll (content height minus viewport height).
                        if (scroll.content.rect.height - scroll.viewport.rect.height > 0)
                        {
                            if (pos.y + cellSize.y > scroll.content.anchoredPosition.y + scroll.viewport.rect.height)
                            {
                                pos.y = scroll.content.anchoredPosition.y + cellSize.y + spaceVertical.value;
                                float adapt_y = scroll.content.rect.height - scroll.viewport.rect.height;
                                if (pos.y > adapt_y) pos.y = adapt_y;
                                scroll.content.anchoredPosition = pos;
                                OnValueChange(Vector2.zero);
                            }
                        }
                    }
                    else
                    {
                        // Bottom-start content scrolls with negative y, so the inset is negated
                        // and the top padding is folded in before comparing.
                        pos.y = -pos.y - padding.top;
                        if (pos.y > scroll.content.anchoredPosition.y)
                        {
                            scroll.content.anchoredPosition = pos;
                            OnValueChange(Vector2.zero);
                        }
                    }
                }
                return FindTableViewCell(index);
            }
            return null;
        }

        /// <summary>
        /// Finds the cell one step left. Row mode steps a whole column (cellCountY ids). Column
        /// mode steps one id within the same row, checked with id / cellCountX.
        /// </summary>
        public virtual BaseTableViewCell FindTableViewCellOnLeft()
        {
            if (lastSelect != null)
            {
                int stepCount = constraintRank == Rank.Column ? 1 : cellCountY;

                int index = lastSelect.id + (cornerX == 0 ? -stepCount : stepCount);
                if (index >= cellSet.dataCount) return null;
                if (index < 0 || index >= cellSet.dataCount || (constraintRank == Rank.Column && (lastSelect.id / cellCountX != index / cellCountX))) return null;

                // Only Row mode scrolls horizontally. y is kept at the current value so only x
                // changes.
                if (constraintRank != Rank.Column)
                {
                    Vector2 pos = GetCellPosition(index);
                    pos.y = scroll.content.anchoredPosition.y;
                    if (cornerX == 0)
                    {
                        // Left-start content scrolls to negative x, so the target's inset is
                        // turned into the matching anchored x. The content moves only if that
                        // reveals the cell.
                        pos.x = padding.left - pos.x;
                        if (pos.x > scroll.content.anchoredPosition.x)
                        {
                            scroll.content.anchoredPosition = pos;
                            OnValueChange(Vector2.zero);
                        }
                    }
                    else if (scroll.content.rect.width - scroll.viewport.rect.width > 0)
                    {
                        pos.y = scroll.content.anchoredPosition.y;
                        // Right-start content scrolls to positive x. The content moves one column
                        // when the target's far edge passes the viewport, capped at content width
                        // minus viewport width.
                        if (pos.x + cellSize.x > scroll.content.anchoredPosition.x + scroll.viewport.rect.width)
                        {
                            pos.x = scroll.content.anchoredPosition.x + cellSize.x + spaceHorizontal.value;
                            float adapt_x = scroll.content.rect.width - scroll.viewport.rect.width;
                            if (pos.x > adapt_x) pos.x = adapt_x;
                            scroll.content.anchoredPosition = pos;
                            OnValueChange(Vector2.zero);
                        }
                    }
                }
                return FindTableViewCell(index);
            }
            return null;
        }

        /// <summary>
        /// Finds the cell one step right. It mirrors FindTableViewCellOnLeft: for a left start,
        /// right means a higher id.
        /// </summary>
        public virtual BaseTableViewCell FindTableViewCellOnRight()
        {
            if (lastSelect != null)
            {
                int stepCount = constraintRank == Rank.Column ? 1 : cellCountY;

                int index = lastSelect.id + (cornerX == 0 ? stepCount : -stepCount);
                if (index >= cellSet.dataCount) return null;
                if (index < 0 || index >= cellSet.dataCount || (constraintRank == Rank.Column && (lastSelect.id / cellCountX != index / cellCountX))) return null;

                if (constraintRank != Rank.Column)
                {
                    Vector2 pos = GetCellPosition(index);
                    pos.y = scroll.content.anchoredPosition.y;
                    if (cornerX == 0)
                    {
                        // Scrolls one column when the target's right edge is past the visible
                        // area, capped at viewport width minus content width, which is the most
                        // negative x.
                        if (scroll.viewport.rect.width - scroll.content.rect.width < 0)
                        {
                            if (pos.x + cellSize.x > -scroll.content.anchoredPosition.x + scroll.viewport.rect.width)
                            {
                                pos.x = scroll.content.anchoredPosition.x - cellSize.x - spaceHorizontal.value;
                                float adapt_x = scroll.viewport.rect.width - scroll.content.rect.width;
                                if (pos.x < adapt_x) pos.x = adapt_x;
                                scroll.content.anchoredPosition = pos;
                                OnValueChange(Vector2.zero);
                            }
                        }
                    }
                    else if (pos.x < scroll.content.anchoredPosition.x)
                    {
                        scroll.content.anchoredPosition = pos;
                        OnValueChange(Vector2.zero);
                    }
                }
                return FindTableViewCell(index);
            }
            return null;
        }

        /// <summary>
        /// Moves the selection in the given direction. Returns false and keeps the current
        /// selection when there is no neighbour, the neighbour is not live, or the direction is
        /// None.
        /// </summary>
        public bool DoMoveSelectCell(MoveDirection moveDir)
        {
            BaseTableViewCell nextSelectable;
            switch (moveDir)
            {
                case MoveDirection.Left:
                    nextSelectable = FindTableViewCellOnLeft();
                    break;
                case MoveDirection.Right:
                    nextSelectable = FindTableViewCellOnRight();
                    break;
                case MoveDirection.Up:
                    nextSelectable = FindTableViewCellOnUp();
                    break;
                case MoveDirection.Down:
                    nextSelectable = FindTableViewCellOnDown();
                    break;
                default:
                    nextSelectable = null;
                    break;
            }
            if (nextSelectable != null) SelectCell(nextSelectable);
            return nextSelectable != null;
        }
        #endregion
    }
}
