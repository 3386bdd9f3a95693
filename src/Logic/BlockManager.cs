/*
 * Holds an 8 by 8 grid of paired blocks and the rules for matching them: two blocks with equal
 * ComparedValue match when a path with at most two turns joins them, running over blank cells or
 * along one line just outside the grid. Initialize deals the pairs and calls Shuffle.
 * m_BlockDictionary and m_ComparedValueList track the live cells by value, and every swap,
 * elimination and slide keeps them in step with the grid, because Shuffle and Deadlock pick pairs
 * and hints from them. IsLinkBlock stores the corner points of the path it finds, and GetLinkPath
 * expands them cell by cell. GetLinkPath must therefore be read after a successful IsLinkBlock and
 * before Deadlock, Shuffle or RefreshBlockAfterElimination, all of which run IsLinkBlock again. A
 * move is IsLinkBlock, then EliminateTwoBlock, then RefreshBlockAfterElimination, which slides
 * tiles and reshuffles until a pair links or the board is clear.
 */
using System;
using System.Collections.Generic;
using Microsoft.MSRA.MS2.LLK.UI;

namespace Microsoft.MSRA.MS2.LLK.Logic
{
    internal class BlockManager
    {        
        /// <summary>
        /// Side length of the square grid. The OneTermMove methods use it directly as the last
        /// index plus one, while the other methods read the array's lengths, which equal it.
        /// </summary>
        private const int BLOCK_SIZE = 8;
        
        /// <summary>
        /// Starts true, so the board reads as finished until Initialize runs. Deadlock sets it back
        /// to true once no values remain.
        /// </summary>
        private bool m_IsGameCompleted = true;

        /// <summary>
        /// Corner points of the last path IsLinkBlock found: two for a straight link, three for one
        /// turn, four for two turns. Every later IsLinkBlock call clears and refills it, including
        /// the calls Deadlock makes.
        /// </summary>
        private List<BlockPosition> m_pendingBlockLink = new List<BlockPosition>();

        /// <summary>
        /// A pair chosen by Deadlock or by Shuffle's two-value shortcut; both entries become null
        /// once the board is cleared.
        /// </summary>
        private BlockPosition[] m_HintBlockPair = new BlockPosition[2];

        /// <summary>
        /// Values that still have live blocks. After Initialize it holds 0 up to the image count
        /// minus one, and EliminateTwoBlock drops a value when its last pair goes. Its entries
        /// should match m_BlockDictionary's keys, because Shuffle and Deadlock index the map with
        /// them.
        /// </summary>
        private List<int> m_ComparedValueList = new List<int>();
        /// <summary>
        /// Maps each value to the positions of its live (ENTITY) blocks; blank cells are never
        /// listed. Blocks are dealt, removed and swapped in pairs, so each list's count stays even.
        /// </summary>
        private Dictionary<int, List<BlockPosition>> m_BlockDictionary = new Dictionary<int, List<BlockPosition>>();
        /// <summary>
        /// Indexed [Vertical, Horizon], that is [row, column]. Shuffle moves whole Block objects
        /// between cells, while sliding swaps their fields in place.
        /// </summary>
        private Block[,] m_BlockMatrix = new Block[BLOCK_SIZE, BLOCK_SIZE];

        public bool IsGameCompleted
        {
            get
            {
                return m_IsGameCompleted;
            }
        }

        /// <summary>
        /// Returns the live array, so callers see every later swap and slide without fetching it
        /// again.
        /// </summary>
        public Block[,] BlockMatrix
        {
            get
            {
                return m_BlockMatrix;
            }
        }

        /// <summary>
        /// Returns the live two-entry array that Deadlock and Shuffle overwrite, not a snapshot.
        /// </summary>
        public BlockPosition[] HintBlockPair
        {
            get
            {
                return m_HintBlockPair;
            }
        }

        /// <summary>
        /// Number of distinct images for a level; levels outside 1 to 4 fall back to 10. Every
        /// count is at most the grid's 32 pairs, so each value from 0 to the count minus one is
        /// dealt at least once.
        /// </summary>
        private int GetImageNumberByLevel(int level)
        {
            switch (level)
            {
                case 1:
                    return 10;
                case 2:
                    return 16;
                case 3: 
                    return 20;
                case 4:
                    return 24;
                default:
                    return 10;
            }
        }

        /// <summary>
        /// Turns the stored corner points into one entry for each cell the connecting line crosses,
        /// leaving out the two matched blocks. Straight cells are typed Vertical or Horizon, and
        /// each corner gets a turn type. Positions can be -1 or 8 when the path runs outside the
        /// grid. Example: the points (2,0), (2,-1), (5,-1), (5,0) give Horizon cells (4,-1) and
        /// (3,-1), then TopLeft at (2,-1), then TopRight at (5,-1). The adjacent first and last
        /// legs add nothing.
        /// </summary>
        public List<LinkPath> GetLinkPath()
        {
            List<LinkPath> list = new List<LinkPath>();
            LinkPath path = new LinkPath();

            // Each consecutive pair of points is one straight leg, so at most one of the two
            // differences is non-zero.
            for (int i = 0; i < m_pendingBlockLink.Count - 1; ++i)
            {
                int horDiff = m_pendingBlockLink[i + 1].Horizon - m_pendingBlockLink[i].Horizon;
                int verDiff = m_pendingBlockLink[i + 1].Vertical - m_pendingBlockLink[i].Vertical;
                
                path.Type = (horDiff == 0 ? LinkPathType.Vertical : LinkPathType.Horizon);
                // Moves each difference one step toward zero so the far point of the leg is
                // skipped: 3 becomes 2, -3 becomes -2, and 1 or -1 becomes 0, which leaves
                // adjacent points with no cells.
                horDiff = (horDiff == 0 ? 0 : horDiff - horDiff / Math.Abs(horDiff));
                verDiff = (verDiff == 0 ? 0 : verDiff - verDiff / Math.Abs(verDiff));

                // Walks back from the far end toward point i, emitting one cell per step and
                // stopping before point i itself.
                while (horDiff != 0 || verDiff != 0)
                {
                    path.Position.Horizon = m_pendingBlockLink[i].Horizon + horDiff;
                    path.Position.Vertical = m_pendingBlockLink[i].Vertical + verDiff;
                    list.Add(new LinkPath(path));

                    horDiff = (horDiff == 0 ? 0 : horDiff - horDiff / Math.Abs(horDiff));
                    verDiff = (verDiff == 0 ? 0 : verDiff - verDiff / Math.Abs(verDiff));
                }

                // add turn path
                if ((i == 1 && m_pendingBlockLink.Count > 2) || (i == 2 && m_pendingBlockLink.Count > 3))
                {
                    // Only points 1 and 2 can be corners, and only when a later point exists. Each
                    // direction sum adds the offsets to both neighbours; one neighbour differs
                    // only in Horizon and the other only in Vertical. The sign of each sum
                    // therefore shows where the path leaves the corner: a negative sum means
                    // toward a larger Horizon or Vertical.
                    int horDirection = m_pendingBlockLink[i].Horizon - m_pendingBlockLink[i + 1].Horizon + m_pendingBlockLink[i].Horizon - m_pendingBlockLink[i - 1].Horizon;
                    int verDirection = m_pendingBlockLink[i].Vertical - m_pendingBlockLink[i + 1].Vertical + m_pendingBlockLink[i].Vertical - m_pendingBlockLink[i - 1].Vertical;
                    if (horDirection > 0 && verDirection < 0)
                    {
                        path.Type = LinkPathType.TopRight;
                    }
                    else if (horDirection < 0 && verDirection < 0)
                    {
                        path.Type = LinkPathType.TopLeft;
                    }
                    else if (horDirection < 0 && verDirection > 0)
                    {
                        path.Type = LinkPathType.BottomLeft;
                    }
                    else
                    {
                        // Reached when both sums are positive, and also when either sum is zero.
                        path.Type = LinkPathType.BottomRight;
                    }

                    path.Position.Horizon = m_pendingBlockLink[i].Horizon;
                    path.Position.Vertical = m_pendingBlockLink[i].Vertical;
                    list.Add(new LinkPath(path));
                }            
            }

            return list;
        }

        /// <summary>
        /// Resets the value list and the map, deals the grid and shuffles it, then returns the
        /// image count for the level. Blocks are dealt in horizontal pairs cycling through the
        /// values. With 10 images, the 32 pairs give values 0 and 1 four pairs each and values 2 to
        /// 9 three pairs each.
        /// </summary>
        public int Initialize(int level)
        {
            m_ComparedValueList.Clear();
            m_BlockDictionary.Clear();

            int imageNumber = GetImageNumberByLevel(level);
            for (int i = 0; i < imageNumber; ++i)
            {
                m_ComparedValueList.Add(i);
            }

            int blockCount = 0;
            for (int i = 0; i < m_BlockMatrix.GetLength(0); ++i)
            {
                // j takes 0, 2, 4 and 6, and both cells of a pair get the same value. This keeps
                // each value's count even, as Shuffle's two-at-a-time draw needs.
                for (int j = 0; j < m_BlockMatrix.GetLength(1) - 1; j += 2)
                {
                    m_BlockMatrix[i, j] = new Block();
                    m_BlockMatrix[i, j].ImageID = blockCount % imageNumber;
                    m_BlockMatrix[i, j].ComparedValue = m_BlockMatrix[i, j].ImageID;
                    m_BlockMatrix[i, j].BlockStatus = Status.ENTITY;
                    m_BlockMatrix[i, j + 1] = new Block();
                    m_BlockMatrix[i, j + 1].ImageID = blockCount % imageNumber;
                    m_BlockMatrix[i, j + 1].ComparedValue = m_BlockMatrix[i, j + 1].ImageID;
                    m_BlockMatrix[i, j + 1].BlockStatus = Status.ENTITY;
                    // Only the left cell's key is checked, because the right cell has the same
                    // value and so reuses the list added here.
                    if (!m_BlockDictionary.ContainsKey(m_BlockMatrix[i, j].ComparedValue))
                    {
                        m_BlockDictionary.Add(m_BlockMatrix[i, j].ComparedValue, new List<BlockPosition>());
                    }
                    // Positions are built as (column, row), the reverse of the matrix index order.
                    m_BlockDictionary[m_BlockMatrix[i, j].ComparedValue].Add(new BlockPosition(j, i));
                    m_BlockDictionary[m_BlockMatrix[i, j + 1].ComparedValue].Add(new BlockPosition(j + 1, i));
                    ++blockCount;
                }
            }

            // Shuffle also sets HintBlockPair, either through Deadlock or through its two-value
            // shortcut.
            Shuffle();

            m_IsGameCompleted = false;

            return imageNumber;     
        }

        /// <summary>
        /// Randomly pairs up all live cells, swaps each pair's blocks and rebuilds the value map
        /// from the swaps. It repeats whole rounds until Deadlock finds a linkable pair, which also
        /// sets the hint. Blank cells are not in the map, so they never move.
        /// </summary>
        public void Shuffle()
        {
            // make sure not deadshuffle
            do
            {
                // Draw candidates for this round, copied fresh because the draws below remove
                // values from it as they empty.
                List<int> curValueList = new List<int>();
                for (int i = 0; i < m_ComparedValueList.Count; ++i)
                {
                    curValueList.Add(m_ComparedValueList[i]);
                }
                // Same keys with empty lists. It is filled as swaps happen and replaces the old
                // map, which the draws consume.
                Dictionary<int, List<BlockPosition>> newBlockDictionary = new Dictionary<int, List<BlockPosition>>();

                foreach (KeyValuePair<int, List<BlockPosition>> item in m_BlockDictionary)
                {
                    newBlockDictionary.Add(item.Key, item.Value);
                    newBlockDictionary[item.Key] = new List<BlockPosition>();
                }

                Random random = new Random();

                // Each pass removes two positions. The total count is even, so the second draw of
                // a pass always finds a value left.
                while (m_BlockDictionary.Count > 0)
                {
                    // With only two values left, two cells each, one cell of each is swapped and
                    // the method returns at once. This bypasses the deadlock loop, and the first
                    // value's two cells become the hint. It is only tried while nothing has been
                    // drawn yet, when the map still holds every cell.
                    if (m_ComparedValueList.Count == 2 && newBlockDictionary[m_ComparedValueList[0]].Count + newBlockDictionary[m_ComparedValueList[1]].Count == 0)
                    {
                        List<BlockPosition> firTypeList = m_BlockDictionary[m_ComparedValueList[0]];
                        List<BlockPosition> secTypeList = m_BlockDictionary[m_ComparedValueList[1]];
                        if (firTypeList.Count == 2 && secTypeList.Count == 2)
                        {
                            Block tempBlock = m_BlockMatrix[firTypeList[0].Vertical, firTypeList[0].Horizon];
                            m_BlockMatrix[firTypeList[0].Vertical, firTypeList[0].Horizon] = m_BlockMatrix[secTypeList[0].Vertical, secTypeList[0].Horizon];
                            m_BlockMatrix[secTypeList[0].Vertical, secTypeList[0].Horizon] = tempBlock;
                            // The position lists are swapped to match the grid. This keeps the old
                            // map correct without the rebuild that the early return skips.
                            BlockPosition tempPos = firTypeList[0];
                            firTypeList[0] = secTypeList[0];
                            secTypeList[0] = tempPos;
                            m_HintBlockPair[0] = firTypeList[0];
                            m_HintBlockPair[1] = firTypeList[1];
                            return;
                        }
                    }

                    BlockPosition[] tmpPos = new BlockPosition[2];
                    int[] values = new int[2];

                    for (int i = 0; i < 2; ++i)
                    {
                        // Picks a value and then one of its cells. Both draws can land on the same
                        // value, which just swaps two blocks of equal value.
                        int index = random.Next(0, curValueList.Count);
                        values[i] = curValueList[index];
                        List<BlockPosition> positionList = m_BlockDictionary[values[i]];
                        int posIndex = random.Next(0, positionList.Count);
                        tmpPos[i] = positionList[posIndex];
                        positionList.RemoveAt(posIndex);
                        // A value whose cells are all drawn leaves both the old map and this
                        // round's candidates, so it can't be picked again; m_ComparedValueList is
                        // untouched.
                        if (positionList.Count == 0)
                        {
                            m_BlockDictionary.Remove(values[i]);
                            curValueList.Remove(values[i]);
                        }
                    }
                    // After the swap, the cell drawn for values[0] holds values[1]'s block, and the
                    // reverse, so positions are filed crosswise.
                    newBlockDictionary[values[0]].Add(tmpPos[1]);
                    newBlockDictionary[values[1]].Add(tmpPos[0]);
                    // Swaps the Block objects themselves, so each one carries its ImageID,
                    // ComparedValue and status to the new cell.
                    Block tmpBlock = m_BlockMatrix[tmpPos[0].Vertical, tmpPos[0].Horizon];
                    m_BlockMatrix[tmpPos[0].Vertical, tmpPos[0].Horizon] = m_BlockMatrix[tmpPos[1].Vertical, tmpPos[1].Horizon];
                    m_BlockMatrix[tmpPos[1].Vertical, tmpPos[1].Horizon] = tmpBlock;
                }

                // The old map is empty by now, and the rebuilt one becomes current before Deadlock
                // reads it.
                m_BlockDictionary = newBlockDictionary;
            } while (Deadlock());        
        }

        /// <summary>
        /// True when two distinct cells share a row or column and every cell strictly between them
        /// is blank; adjacent cells have nothing between them and pass. Cells outside the grid are
        /// skipped, so a line along row -1, row 8, column -1 or column 8 always passes, which lets
        /// paths go around the board. The endpoints themselves are not checked.
        /// </summary>
        private bool IsLinkByLine(BlockPosition firPosition, BlockPosition secPosition)
        {
            int firX = firPosition.Horizon;
            int firY = firPosition.Vertical;
            int secX = secPosition.Horizon;
            int secY = secPosition.Vertical;
            int endX = m_BlockMatrix.GetLength(1);
            int endY = m_BlockMatrix.GetLength(0);

            if (firX == secX && firY == secY)
            {
                return false;
            }

            if (firX == secX)
            {
                int begY = (firY > secY ? secY + 1 : firY + 1);
                int finY = (firY > secY ? firY - 1 : secY - 1);

                for (int i = begY; i <= finY; ++i)
                {
                    if (i >= 0 && i < endY && secX >= 0 && secX < endX)
                    {
                        if (m_BlockMatrix[i, secX].BlockStatus != Status.BLANK)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (firY == secY)
            {
                int begX = (firX > secX ? secX + 1 : firX + 1);
                int finX = (firX > secX ? firX - 1 : secX - 1);

                for (int i = begX; i <= finX; ++i)
                {
                    if (secY >= 0 && secY < endY && i >= 0 && i < endX)
                    {
                        if (m_BlockMatrix[secY, i].BlockStatus != Status.BLANK)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            // Cells that share neither a row nor a column need a turn, which the callers try next.
            return false;
        }

        /// <summary>
        /// Tries the two L-shaped paths through the corners (firX, secY) and (secX, firY), in that
        /// order. The corner must be blank and both legs clear; on success it appends start, corner
        /// and end to BlockLink. The corner lookups have no bounds check, so both positions must
        /// lie inside the grid. When the cells share a row or column, each corner is one of the
        /// endpoints, so live endpoints fail here.
        /// </summary>
        private bool IsLinkByOneTurn(BlockPosition firPosition, BlockPosition secPosition, List<BlockPosition> BlockLink)
        {
            int firX = firPosition.Horizon;
            int firY = firPosition.Vertical;
            int secX = secPosition.Horizon;
            int secY = secPosition.Vertical;

            BlockPosition L = new BlockPosition(firX, secY);
            BlockPosition R = new BlockPosition(secX, firY);

            if (m_BlockMatrix[secY, firX].BlockStatus == Status.BLANK)
            {
                if (IsLinkByLine(firPosition, L) && IsLinkByLine(L, secPosition))
                {
                    BlockLink.Add(firPosition);
                    BlockLink.Add(L);                    
                    BlockLink.Add(secPosition);
                    return true;
                }
            }

            if (m_BlockMatrix[firY, secX].BlockStatus == Status.BLANK)
            {
                if (IsLinkByLine(firPosition, R) && IsLinkByLine(R, secPosition))
                {
                    BlockLink.Add(firPosition);
                    BlockLink.Add(R);                    
                    BlockLink.Add(secPosition);
                    return true;
                }
                return false;
            }
            return false;
        }


        /// <summary>
        /// Looks for a two-turn path through corners L and R. L shares a column or row with the
        /// first cell, R shares one with the second, and L to R is straight. Lines strictly between
        /// the cells are tried first. Then lines spreading outward from them are tried one step at
        /// a time above, below, left and right, out to one line beyond the grid. Corners inside the
        /// grid must be blank, while corners outside count as empty. On success it appends start,
        /// L, R and end to BlockLink.
        /// </summary>
        private bool IsLinkByTwoTurn(BlockPosition firPosition, BlockPosition secPosition, List<BlockPosition> BlockLink)
        {
            int firX = firPosition.Horizon;
            int firY = firPosition.Vertical;
            int secX = secPosition.Horizon;
            int secY = secPosition.Vertical;
            int endX = m_BlockMatrix.GetLength(1);
            int endY = m_BlockMatrix.GetLength(0);

            // Rows strictly between the two cells. The range is empty when they share a row: rows
            // 0 and 0 give begY 1 and finY -1.
            int begY = (firY < secY ? firY + 1 : secY + 1);
            int finY = (firY < secY ? secY - 1 : firY - 1);
            for (int i = begY; i <= finY; ++i)
            {
                int L1x = firX;
                int L1y = i;
                int L2x = secX;
                int L2y = i;

                BlockPosition L = new BlockPosition(L1x, L1y);
                BlockPosition R = new BlockPosition(L2x, L2y);

                if (i != secY && i != firY)
                {
                    // A corner that is a non-blank cell inside the grid rules this row out before
                    // the three line checks.
                    if ((L1y >= 0 && L1y < endY && L1x >= 0 && L1x < endX && m_BlockMatrix[L1y, L1x].BlockStatus != Status.BLANK)||
                        (L2y >= 0 && L2y < endY && L2x >= 0 && L2x < endX && m_BlockMatrix[L2y, L2x].BlockStatus != Status.BLANK))
                    {
                        continue;
                    }

                    if (IsLinkByLine(firPosition, L) && 
                        IsLinkByLine(L, R) &&
                        IsLinkByLine(R, secPosition))
                    {
                        BlockLink.Add(firPosition);
                        BlockLink.Add(L);
                        BlockLink.Add(R);
                        BlockLink.Add(secPosition);
                        return true;
                    }
                }
            }

            // The same search over the columns strictly between the cells, with corners (i, firY)
            // and (i, secY).
            int begX = (firX < secX ? firX + 1 : secX + 1);
            int finX = (firX < secX ? secX - 1 : firX - 1);
            for (int i = begX; i <= finX; ++i)
            {
                int L1x = i;
                int L1y = firY;
                int L2x = i;
                int L2y = secY;

                BlockPosition L = new BlockPosition(L1x, L1y);
                BlockPosition R = new BlockPosition(L2x, L2y);

                if (i != secX && i != firX)
                {
                    if ((L1y >= 0 && L1y < endY && L1x >= 0 && L1x < endX && m_BlockMatrix[L1y, L1x].BlockStatus != Status.BLANK) ||
                        (L2y >= 0 && L2y < endY && L2x >= 0 && L2x < endX && m_BlockMatrix[L2y, L2x].BlockStatus != Status.BLANK))
                    {
                        continue;
                    }

                    if (IsLinkByLine(firPosition, L) &&
                        IsLinkByLine(L, R) &&
                        IsLinkByLine(R, secPosition))
                    {
                        BlockLink.Add(firPosition);
                        BlockLink.Add(L);
                        BlockLink.Add(R);
                        BlockLink.Add(secPosition);
                        return true;
                    }
                }
            }

            // Outward scan. begMinY runs from the smaller row down to -1 and finMinY from the
            // larger row up to endY. begPlusX and finPlusX do the same for columns. The first
            // value of each equals an endpoint's own line and is skipped.
            int begPlusX = begX - 1;
            int finPlusX = finX + 1;
            while (begPlusX >= -1 || finPlusX <= endX)
            {
                int begMinY = begY - 1;
                int finMinY = finY + 1;
                begPlusX = begX - 1;
                finPlusX = finX + 1;
                // Continues until all four lines have gone past the grid edge. Example: for (2,0)
                // and (5,0) with the cells between them filled, round one hits rows 0 and columns
                // 2 and 5, which are all skipped. In round two, begMinY -1 gives corners (2,-1)
                // and (5,-1); all three lines pass, so the path goes over the top edge.
                while (begMinY >= -1 || finMinY <= endY || begPlusX >= -1 || finPlusX <= endX)
                {
                    if (begMinY >= -1)
                    {
                        int L1x = firX;
                        int L1y = begMinY;
                        int L2x = secX;
                        int L2y = begMinY;

                        BlockPosition L = new BlockPosition(L1x, L1y);
                        BlockPosition R = new BlockPosition(L2x, L2y);

                        // The endpoint's own row would make the corners equal to the endpoints, so
                        // it is skipped.
                        if (begMinY != secY && begMinY != firY)
                        {
                            if ((L1y >= 0 && L1y < endY && L1x >= 0 && L1x < endX && m_BlockMatrix[L1y, L1x].BlockStatus != Status.BLANK) ||
                                (L2y >= 0 && L2y < endY && L2x >= 0 && L2x < endX && m_BlockMatrix[L2y, L2x].BlockStatus != Status.BLANK))
                            {
                                // do nothing
                            }
                            else if (IsLinkByLine(firPosition, L) &&
                                IsLinkByLine(L, R) &&
                                IsLinkByLine(R, secPosition))
                            {
                                BlockLink.Add(firPosition);
                                BlockLink.Add(L);
                                BlockLink.Add(R);
                                BlockLink.Add(secPosition);
                                return true;
                            }
                        }
                    }

                    // The matching row on the far side, reaching row endY, one past the last row.
                    if (finMinY <= endY)
                    {
                        int L1x = firX;
                        int L1y = finMinY;
                        int L2x = secX;
                        int L2y = finMinY;

                        BlockPosition L = new BlockPosition(L1x, L1y);
                        BlockPosition R = new BlockPosition(L2x, L2y);

                        if (finMinY != secY && finMinY != firY)
                        {
                            if ((L1y >= 0 && L1y < endY && L1x >= 0 && L1x < endX && m_BlockMatrix[L1y, L1x].BlockStatus != Status.BLANK) ||
                                (L2y >= 0 && L2y < endY && L2x >= 0 && L2x < endX && m_BlockMatrix[L2y, L2x].BlockStatus != Status.BLANK))
                            {
                                // do nothing
                            }
                            else if (IsLinkByLine(firPosition, L) &&
                                IsLinkByLine(L, R) &&
                                IsLinkByLine(R, secPosition))
                            {
                                BlockLink.Add(firPosition);
                                BlockLink.Add(L);
                                BlockLink.Add(R);
                                BlockLink.Add(secPosition);
                                return true;
                            }
                        }
                    }

                    // Column on the near side, down to column -1, with corners (begPlusX, firY)
                    // and (begPlusX, secY).
                    if (begPlusX >= -1)
                    {
                        int L1x = begPlusX;
                        int L1y = firY;
                        int L2x = begPlusX;
                        int L2y = secY;

                        BlockPosition L = new BlockPosition(L1x, L1y);
                        BlockPosition R = new BlockPosition(L2x, L2y);

                        if (begPlusX != secX && begPlusX != firX)
                        {
                            if ((L1y >= 0 && L1y < endY && L1x >= 0 && L1x < endX && m_BlockMatrix[L1y, L1x].BlockStatus != Status.BLANK) ||
                                (L2y >= 0 && L2y < endY && L2x >= 0 && L2x < endX && m_BlockMatrix[L2y, L2x].BlockStatus != Status.BLANK))
                            {
                                // do nothing
                            }
                            else if (IsLinkByLine(firPosition, L) &&
                                IsLinkByLine(L, R) &&
                                IsLinkByLine(R, secPosition))
                            {
                                BlockLink.Add(firPosition);
                                BlockLink.Add(L);
                                BlockLink.Add(R);
                                BlockLink.Add(secPosition);
                                return true;
                            }
                        }
                    }

                    // Column on the far side, up to column endX, one past the last column.
                    if (finPlusX <= endX)
                    {
                        int L1x = finPlusX;
                        int L1y = firY;
                        int L2x = finPlusX;
                        int L2y = secY;

                        BlockPosition L = new BlockPosition(L1x, L1y);
                        BlockPosition R = new BlockPosition(L2x, L2y);

                        if (finPlusX != secX && finPlusX != firX)
                        {
                            if ((L1y >= 0 && L1y < endY && L1x >= 0 && L1x < endX && m_BlockMatrix[L1y, L1x].BlockStatus != Status.BLANK) ||
                                (L2y >= 0 && L2y < endY && L2x >= 0 && L2x < endX && m_BlockMatrix[L2y, L2x].BlockStatus != Status.BLANK))
                            {
                                // do nothing
                            }
                            else if (IsLinkByLine(firPosition, L) &&
                                IsLinkByLine(L, R) &&
                                IsLinkByLine(R, secPosition))
                            {
                                BlockLink.Add(firPosition);
                                BlockLink.Add(L);
                                BlockLink.Add(R);
                                BlockLink.Add(secPosition);
                                return true;
                            }
                        }
                    }

                    // All four lines move one step further out together, so each round tests lines
                    // at equal distance from the pair and nearer detours win.
                    --begMinY;
                    ++finMinY;
                    --begPlusX;
                    ++finPlusX;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the two cells hold equal ComparedValue and are joined straight, with one turn
        /// or with two. These are tried in that order, so the stored path has the fewest turns
        /// found. Cell status is not read, so callers pass live cells.
        /// </summary>
        public bool IsLinkBlock(BlockPosition firPosition, BlockPosition secPosition)
        {
            // Cleared first, so a failed check leaves an empty path instead of an old one.
            m_pendingBlockLink.Clear();
            if (m_BlockMatrix[firPosition.Vertical, firPosition.Horizon].ComparedValue != m_BlockMatrix[secPosition.Vertical, secPosition.Horizon].ComparedValue)
            {
                return false;
            }

            if (IsLinkByLine(firPosition, secPosition))
            {
                m_pendingBlockLink.Add(firPosition);
                m_pendingBlockLink.Add(secPosition);
                return true;
            }

            if (IsLinkByOneTurn(firPosition, secPosition, m_pendingBlockLink))
            {
                return true;
            }

            if (IsLinkByTwoTurn(firPosition, secPosition, m_pendingBlockLink))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Blanks both cells and removes their positions from the value's list, reading the value
        /// from the first cell only. When the list empties, the value leaves both the map and the
        /// value list, and Deadlock reports completion once none remain. No link check is made
        /// here.
        /// </summary>
        public void EliminateTwoBlock(BlockPosition firPosition, BlockPosition secPosition)
        {
            m_BlockMatrix[firPosition.Vertical, firPosition.Horizon].BlockStatus = Status.BLANK;
            m_BlockMatrix[secPosition.Vertical, secPosition.Horizon].BlockStatus = Status.BLANK;

            // Blanking leaves ComparedValue untouched, so it can still be read after the status
            // change.
            int type = m_BlockMatrix[firPosition.Vertical, firPosition.Horizon].ComparedValue;
            List<BlockPosition> positionList = m_BlockDictionary[type];
            positionList.Remove(firPosition);
            positionList.Remove(secPosition);
            if (positionList.Count == 0)
            {
                m_BlockDictionary.Remove(type);
                m_ComparedValueList.Remove(type);
            }
        }

        /// <summary>
        /// Returns true when no two cells of any value link; otherwise it sets the hint to the
        /// first pair that does and returns false. An empty value list means the board is clear: it
        /// marks the game completed, nulls the hint and returns false, so loops on Deadlock stop.
        /// Each IsLinkBlock call rewrites m_pendingBlockLink, so afterwards it holds the hint's
        /// path, or is empty when no pair links.
        /// </summary>
        public bool Deadlock()
        {
            if (m_ComparedValueList.Count == 0)
            {
                m_IsGameCompleted = true;
                m_HintBlockPair[0] = null;
                m_HintBlockPair[1] = null;
                return false;
            }

            // Pairs are tried in value-list order, and within a value in list order; a value with
            // 8 cells gives 28 pairs to test.
            for (int i = 0; i < m_ComparedValueList.Count; ++i)
            {
                int key = m_ComparedValueList[i];
                List<BlockPosition> list = m_BlockDictionary[key];
                for (int j = 0; j < list.Count - 1; ++j)
                {
                    for (int k = j + 1; k < list.Count; ++k)
                    {
                        BlockPosition firPosition = list[j];
                        BlockPosition secPosition = list[k];
                        if (IsLinkBlock(firPosition, secPosition))
                        {
                            m_HintBlockPair[0] = firPosition;
                            m_HintBlockPair[1] = secPosition;
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Slides tiles into the cleared cells by direction: 1 leaves them in place, 2 to 6 are up,
        /// down, left, right and center, and anything else is treated as left. It then reshuffles,
        /// playing the shuffle sound each time, until a move exists.
        /// </summary>
        public void RefreshBlockAfterElimination(int nDirection, BlockPosition firPosition, BlockPosition secPosition)
        {
            switch (nDirection)
            {
                case 1:
                    MoveAround(firPosition, secPosition);
                    break;
                case 2:
                    MoveUp(firPosition, secPosition);
                    break;
                case 3:
                    MoveDown(firPosition, secPosition);
                    break;
                case 4:
                    MoveLeft(firPosition, secPosition);
                    break;
                case 5:
                    MoveRight(firPosition, secPosition);
                    break;
                case 6:
                    MoveCenter(firPosition, secPosition);
                    break;
                default:
                    MoveLeft(firPosition, secPosition);
                    break;
            }

            // Shuffle's two-value shortcut returns without its own Deadlock check, so the result
            // is tested again here. The shuffle sound is requested after each Shuffle call.
            while (Deadlock())
            {
                Shuffle();
                Sounder.GetSounder().Play(SoundeDataDefinition.SOUND_SHUFFLE);
            }
        }

        /// <summary>
        /// Closes the gaps upward: each cleared cell is carried to the last row, and the blocks
        /// below it shift up one row. The lower cell (larger Vertical) goes first. When both cells
        /// share a column, moving the upper one first would shift the lower gap up one row, and the
        /// second move would then start from the wrong cell.
        /// </summary>
        private void MoveUp(BlockPosition firPosition, BlockPosition secPosition)
        {
            InvalidParams(firPosition, secPosition);

            if (firPosition.Vertical > secPosition.Vertical)
            {
                OneTermMoveUp(firPosition);
                OneTermMoveUp(secPosition);
            }
            else
            {
                OneTermMoveUp(secPosition);
                OneTermMoveUp(firPosition);
            }
        }

        /// <summary>
        /// Mirror of MoveUp: gaps are carried to row 0 and the blocks above them shift down. The
        /// upper cell (smaller Vertical) goes first for the same reason.
        /// </summary>
        private void MoveDown(BlockPosition firPosition, BlockPosition secPosition)
        {
            InvalidParams(firPosition, secPosition);

            if (firPosition.Vertical < secPosition.Vertical)
            {
                OneTermMoveDown(firPosition);
                OneTermMoveDown(secPosition);
            }
            else
            {
                OneTermMoveDown(secPosition);
                OneTermMoveDown(firPosition);
            }
        }

        /// <summary>
        /// Gaps are carried to the last column and the blocks to their right shift left. The cell
        /// with the larger Horizon goes first, so the other cell's position stays valid.
        /// </summary>
        private void MoveLeft(BlockPosition firPosition, BlockPosition secPosition)
        {
            InvalidParams(firPosition, secPosition);

            if (firPosition.Horizon > secPosition.Horizon)
            {
                OneTermMoveLeft(firPosition);
                OneTermMoveLeft(secPosition);
            }
            else
            {
                OneTermMoveLeft(secPosition);
                OneTermMoveLeft(firPosition);
            }        
        }

        /// <summary>
        /// Gaps are carried to column 0 and the blocks to their left shift right. The cell with the
        /// smaller Horizon goes first, so the other cell's position stays valid.
        /// </summary>
        private void MoveRight(BlockPosition firPosition, BlockPosition secPosition)
        {
            InvalidParams(firPosition, secPosition);

            if (firPosition.Horizon < secPosition.Horizon)
            {
                OneTermMoveRight(firPosition);
                OneTermMoveRight(secPosition);
            }
            else
            {
                OneTermMoveRight(secPosition);
                OneTermMoveRight(firPosition);
            }
        }

        /// <summary>
        /// Closes each side of the shared line toward the middle. In a shared column, the upper gap
        /// goes to row 0 and the lower gap to the last row. In a shared row, the left gap goes to
        /// column 0 and the right gap to the last column. The two moves touch separate ranges, so
        /// their order does not matter. Cells that share neither a row nor a column stay as they
        /// are.
        /// </summary>
        private void MoveCenter(BlockPosition firPosition, BlockPosition secPosition)
        {
            InvalidParams(firPosition, secPosition);

            if (firPosition.Horizon == secPosition.Horizon)
            {
                if (firPosition.Vertical < secPosition.Vertical)
                {
                    OneTermMoveDown(firPosition);
                    OneTermMoveUp(secPosition);
                }
                else
                {
                    OneTermMoveUp(firPosition);
                    OneTermMoveDown(secPosition);
                }
            }
            else if (firPosition.Vertical == secPosition.Vertical)
            {
                if (firPosition.Horizon > secPosition.Horizon)
                {
                    OneTermMoveLeft(firPosition);
                    OneTermMoveRight(secPosition);
                }
                else
                {
                    OneTermMoveRight(firPosition);
                    OneTermMoveLeft(secPosition);
                }
            }
        }

        private void MoveAround(BlockPosition firPosition, BlockPosition secPosition)
        {
        }

        private void InvalidParams(BlockPosition firPosition, BlockPosition secPosition)
        {
            // do nothing currently
        }

        /// <summary>
        /// Exchanges the contents of two cells while each Block object stays where it is. The map
        /// is updated first because UpdateBlockDictionary reads each cell's current status and
        /// value; after the exchange, it would file the wrong value.
        /// </summary>
        private void Swap2BlockAtPosition(BlockPosition firPosition, BlockPosition secPosition)
        {
            UpdateBlockDictionary(firPosition, secPosition);
            UpdateBlockDictionary(secPosition, firPosition);

            Block firBlock = m_BlockMatrix[firPosition.Vertical, firPosition.Horizon];
            Block secBlock = m_BlockMatrix[secPosition.Vertical, secPosition.Horizon];
            Status status = firBlock.BlockStatus;
            int val = firBlock.ComparedValue;
            int id = firBlock.ImageID;

            firBlock.BlockStatus = secBlock.BlockStatus;
            firBlock.ComparedValue = secBlock.ComparedValue;
            firBlock.ImageID = secBlock.ImageID;

            secBlock.BlockStatus = status;
            secBlock.ComparedValue = val;
            secBlock.ImageID = id;
        }

        /// <summary>
        /// Bubbles the cell at position down to the last row by neighbour swaps, shifting each cell
        /// below it up one row. From the last row, nothing moves.
        /// </summary>
        private void OneTermMoveUp(BlockPosition position)
        {
            for (int i = position.Vertical; i < BLOCK_SIZE - 1; ++i)
            {
                Swap2BlockAtPosition(new BlockPosition(position.Horizon, i), new BlockPosition(position.Horizon, i + 1));
            }
        }

        /// <summary>
        /// Bubbles the cell at position to row 0, shifting each cell above it down one row.
        /// </summary>
        private void OneTermMoveDown(BlockPosition position)
        {
            for (int i = position.Vertical; i > 0; --i)
            {
                Swap2BlockAtPosition(new BlockPosition(position.Horizon, i), new BlockPosition(position.Horizon, i - 1));
            }
        }

        /// <summary>
        /// Bubbles the cell at position to the last column, shifting each cell to its right one
        /// column left.
        /// </summary>
        private void OneTermMoveLeft(BlockPosition position)
        {
            for (int i = position.Horizon; i < BLOCK_SIZE - 1; ++i)
            {
                Swap2BlockAtPosition(new BlockPosition(i, position.Vertical), new BlockPosition(i + 1, position.Vertical));
            }
        }

        /// <summary>
        /// Bubbles the cell at position to column 0, shifting each cell to its left one column
        /// right.
        /// </summary>
        private void OneTermMoveRight(BlockPosition position)
        {
            for (int i = position.Horizon; i > 0; --i)
            {
                Swap2BlockAtPosition(new BlockPosition(i, position.Vertical), new BlockPosition(i - 1, position.Vertical));
            }
        }

        /// <summary>
        /// Refiles the block at position under newPosition in its value's list. Blank cells are not
        /// in the map, so they are skipped. It is called for both sides of a swap before the swap
        /// happens.
        /// </summary>
        private void UpdateBlockDictionary(BlockPosition position, BlockPosition newPosition)
        {
            if (m_BlockMatrix[position.Vertical, position.Horizon].BlockStatus != Status.ENTITY)
            {
                return;
            }

            int type = m_BlockMatrix[position.Vertical, position.Horizon].ComparedValue;
            List<BlockPosition> positionList = m_BlockDictionary[type];
            positionList.Remove(position);
            positionList.Add(newPosition);
        }

    }
}
