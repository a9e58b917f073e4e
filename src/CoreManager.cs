/*
 * Finds runs of exactly three same-type cells on a grid of GenerateBackBoard cells indexed
 * [height, width], in four directions, and picks the cells those runs flank. The three Init
 * methods must run first, because PropertyType, the seven-argument CheckTarget and CheckMatch look
 * up their offset tables by direction. Each scan builds a candidate run, VerificationCell rejects
 * it if a same-type cell extends either end, and the gain step picks neighbors that are neither
 * the run's type nor NONE. PropertyType queues those cells for the caller to drain with
 * GetDequeueCell and records each handled run so it is queued once until ClearTargetCheckList; the
 * other scans only report.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of grid offsets: width[i] and height[i] together form the i-th (column, row) offset, so
/// both arrays must have the same length.
/// </summary>
public class TribioRuleVertical
{
  public int[] width;
  public int[] height;
}
/// <summary>
/// An offset pair tagged with its direction; with the scanned cell, its two offsets make a
/// three-cell line.
/// </summary>
public class DirectionLine : TribioRuleVertical
{
  public DIRECTION_TYPE type;
}
public class CoreManager
{
  /// <summary>
  /// Grid bounds read by CheckCell and CheckGainCell; they are set only by the three public scan
  /// methods, so those helpers use the bounds of the latest scan.
  /// </summary>
  private int m_maxWidth;
  private int m_maxHeight;
  /// <summary>
  /// Called from PropertyType once for each three-cell run that fails VerificationCell, when a
  /// same-type cell lies past one of its ends.
  /// </summary>
  public ActionDelegate overMatch;
	/// <summary>
	/// Per direction, three offset pairs placing the scanned cell at the middle, one end or the
	/// other end of a three-cell run.
	/// </summary>
	Dictionary<DIRECTION_TYPE, List<DirectionLine>> diretionDic = new Dictionary<DIRECTION_TYPE, List<DirectionLine>>();
	/// <summary>
	/// Per direction, index 0 is the cell beyond the first (lowest-named) end of a run and index 1
	/// the cell beyond the last end.
	/// </summary>
	Dictionary<DIRECTION_TYPE, TribioRuleVertical> vertificationDic = new Dictionary<DIRECTION_TYPE, TribioRuleVertical>();
	/// <summary>
	/// Horizontal and vertical use the two beyond-the-end offsets; both diagonals use the four
	/// orthogonal neighbors of the middle cell.
	/// </summary>
	Dictionary<DIRECTION_TYPE, TribioRuleVertical> gainCellDic = new Dictionary<DIRECTION_TYPE, TribioRuleVertical>();

  /// <summary>
  /// Every cell passed to EnQueueCell, kept until ResetGainCellList, while the queue below is
  /// drained one cell at a time.
  /// </summary>
  List<GenerateBackBoard> backBoardList = new List<GenerateBackBoard>();
  Queue<GenerateBackBoard> backBoardQueue = new Queue<GenerateBackBoard>();

  List<GenerateBackBoard> itemBackBoardList = new List<GenerateBackBoard>();

  /// <summary>
  /// Copy of the latest run found by PropertyType, read by CheckTarget.
  /// </summary>
  List<GenerateBackBoard> targetList = new List<GenerateBackBoard>();
  /// <summary>
  /// Sorted name lists of runs already handled; CheckTarget compares against these and appends new
  /// ones.
  /// </summary>
  List<List<string>> targetCheckList = new List<List<string>>();

	/// <summary>
	/// Must run once before any scan; a second call throws because Dictionary.Add rejects a
	/// duplicate key. Example for DIAGONAL_2: the sorted run (1,1),(2,2),(3,3) as (row, column) is
	/// checked at (0,0) and (4,4).
	/// </summary>
	public void InitVerification()
	{
		TribioRuleVertical temp = new TribioRuleVertical();
		temp.width = new int[] { -1, 1};
		temp.height = new int[] { 0, 0 };
		vertificationDic.Add (DIRECTION_TYPE.HORIZONATAL, temp);

		temp = new TribioRuleVertical ();
		temp.width = new int[] { 0, 0 };
		temp.height = new int[] { -1, 1};
		vertificationDic.Add (DIRECTION_TYPE.VERTICAL, temp);

		temp = new TribioRuleVertical ();
		// Anti-diagonal: the lowest-named end has the smallest row and largest column, so the
		// outward step there is column +1, row -1.
		temp.width = new int[] { 1, -1};
		temp.height = new int[] { -1, 1};
		vertificationDic.Add (DIRECTION_TYPE.DIAGONAL_1, temp);

		temp = new TribioRuleVertical ();
		temp.width = new int[] { -1, 1};
		temp.height = new int[] { -1, 1};
		vertificationDic.Add (DIRECTION_TYPE.DIAGONAL_2, temp);
	}
	/// <summary>
	/// Must run once before BoardGain or CheckGain is reached; a second call throws on the
	/// duplicate key.
	/// </summary>
	public void InitGainCell()
	{
		TribioRuleVertical temp = new TribioRuleVertical();
		temp.width = new int[] { -1, 1 };
		temp.height = new int[] { 0, 0 };
		gainCellDic.Add(DIRECTION_TYPE.HORIZONATAL, temp);

		temp = new TribioRuleVertical();
		temp.width = new int[] { 0, 0 };
		temp.height = new int[] { -1, 1 };
		gainCellDic.Add(DIRECTION_TYPE.VERTICAL, temp);

    temp = new TribioRuleVertical();
    // Diagonal runs use the four cells orthogonal to the middle cell, e.g. middle (2,2) gives
    // (1,2), (2,1), (2,3), (3,2) as (row, column).
    temp.width = new int[] { 0, -1, 1, 0 };
    temp.height = new int[] { -1, 0, 0, 1 };
    gainCellDic.Add(DIRECTION_TYPE.DIAGONAL_1, temp);
    
    temp = new TribioRuleVertical();
		temp.width = new int[] { 0, -1, 1, 0 };
		temp.height = new int[] { -1, 0, 0, 1 };
		gainCellDic.Add(DIRECTION_TYPE.DIAGONAL_2, temp);
	}
	/// <summary>
	/// Builds the three placements per direction. For horizontal at column 5: columns 4 and 6
	/// (scanned cell in the middle), 6 and 7 (scanned cell at the left end), 4 and 3 (scanned cell
	/// at the right end).
	/// </summary>
	public void InitDirection()
	{
		List<DirectionLine> temp = new List<DirectionLine>();
    DirectionLine dLine = new DirectionLine();
    dLine.width = new int[] { -1, 1};
    dLine.height = new int[] { 0, 0};
    dLine.type = DIRECTION_TYPE.HORIZONATAL;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { 1, 2};
    dLine.height = new int[] { 0, 0 };
    dLine.type = DIRECTION_TYPE.HORIZONATAL;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { -1, -2 };
    dLine.height = new int[] { 0, 0 };
    dLine.type = DIRECTION_TYPE.HORIZONATAL;
    temp.Add(dLine);
    dLine = new DirectionLine();
    // The list is copied because temp is cleared and refilled for the next direction; storing temp
    // itself would leave every key sharing one list.
    diretionDic.Add (DIRECTION_TYPE.HORIZONATAL, new List<DirectionLine>(temp));
		
    temp.Clear();
    // Reuses the DirectionLine created just before the Add, which no stored list references.
    dLine.width = new int[] { 0, 0 };
    dLine.height = new int[] { -1, 1};
    dLine.type = DIRECTION_TYPE.VERTICAL;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { 0, 0 };
    dLine.height = new int[] { 1, 2};
    dLine.type = DIRECTION_TYPE.VERTICAL;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { 0, 0};
    dLine.height = new int[] { -1, -2 };
    dLine.type = DIRECTION_TYPE.VERTICAL;
    temp.Add(dLine);
    dLine = new DirectionLine();
    diretionDic.Add(DIRECTION_TYPE.VERTICAL, new List<DirectionLine>(temp));

    temp.Clear();
    dLine.width = new int[] { -1, 1};
    dLine.height = new int[] { 1, -1};
    dLine.type = DIRECTION_TYPE.DIAGONAL_1;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { 1, 2};
    dLine.height = new int[] { -1, -2 };
    dLine.type = DIRECTION_TYPE.DIAGONAL_1;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { -1, -2 };
    dLine.height = new int[] { 1, 2 };
    dLine.type = DIRECTION_TYPE.DIAGONAL_1;
    temp.Add(dLine);
    dLine = new DirectionLine();

    diretionDic.Add(DIRECTION_TYPE.DIAGONAL_1, new List<DirectionLine>(temp));

    temp.Clear();
    dLine.width = new int[] { 1, -1};
    dLine.height = new int[] {1, -1 };
    dLine.type = DIRECTION_TYPE.DIAGONAL_2;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { 1, 2};
    dLine.height = new int[] { 1, 2};
    dLine.type = DIRECTION_TYPE.DIAGONAL_2;
    temp.Add(dLine);
    dLine = new DirectionLine();
    dLine.width = new int[] { -2, -1};
    dLine.height = new int[] {-2, -1};
    dLine.type = DIRECTION_TYPE.DIAGONAL_2;
    temp.Add(dLine);
    diretionDic.Add(DIRECTION_TYPE.DIAGONAL_2, new List<DirectionLine>(temp));

	}
	/// <summary>
	/// Acts only when the cell at (height, width) is MINE, looking for two prtType cells that
	/// complete a run with it. For each placement where both cells qualify, the run is stored via
	/// SetTargetCell, then BoardGain queues its gain cells, or overMatch fires if the run extends
	/// further. Sets the bounds the helpers read.
	/// </summary>
	public void PropertyType(int width, int height, PROPERTY_TYPE prtType, DIRECTION_TYPE dirType, GenerateBackBoard[,] board, int maxWidth, int maxHeight )
	{
    if (board[height, width].CurrType != PROPERTY_TYPE.MINE)
	  	return;

    int currentWidth = 0;
		int currentHeight = 0;
    m_maxWidth = maxWidth;
    m_maxHeight = maxHeight;
    List<GenerateBackBoard> currentLine = new List<GenerateBackBoard>();
		foreach (DirectionLine line in diretionDic[dirType])
		{
      // Out-of-bounds or wrong-type cells are skipped, so Count reaches 2 only when both offset
      // cells qualify.
      currentLine.Clear();
			for(int i = 0; i < line.width.Length; i++)
			{
        currentWidth = width + line.width[i];
        currentHeight = height + line.height[i];
        if (currentWidth < 0 || currentWidth >= maxWidth)
          continue;
        if (currentHeight < 0 || currentHeight >= maxHeight)
          continue;
        if (board[currentHeight, currentWidth].CurrType != prtType)
          continue;
        currentLine.Add(board[currentHeight, currentWidth]);
			}
      if (currentLine.Count < 2)
      {
        currentLine.Clear();
        continue;
      }
      // The scanned cell goes in last; VerificationCell and BoardGain sort the list by name, so
      // the order here does not matter.
      currentLine.Add(board[height, width]);
      // SetTargetCell copies the list, since currentLine is cleared for the next placement while
      // targetList must keep this run for CheckTarget.
      SetTargetCell(currentLine);
			if (VerificationCell (board, currentLine, dirType, prtType))
      {
        BoardGain (board, currentLine, dirType, prtType);
      }
      else
      {
        if (overMatch != null)
          overMatch();
      }
		}
	}
  public void ClearTargetList()
  {
    targetList.Clear();
  }
  void SetTargetCell(List<GenerateBackBoard> list)
  {
    targetList = new List<GenerateBackBoard>(list);
  }
  /// <summary>
  /// Forgets every recorded run, so a run already handled by BoardGain will queue its cells again.
  /// </summary>
  public void ClearTargetCheckList()
  {
    targetCheckList.Clear();
  }
  /// <summary>
  /// Returns true if the current run was recorded before; otherwise it records the run and returns
  /// false, so for each run only the first BoardGain queues cells. An empty targetList returns
  /// false without recording.
  /// </summary>
  public bool CheckTarget()
  {
    if (targetList.Count == 0)
    {
      return false;
    }
    List<string> temp = new List<string>();
    GenerateBackBoard[] targetArray = GetTargetCell();
    for(int i = 0; i < targetArray.Length; i++)
    {
      temp.Add(targetArray[i].name);
    }
    int count = 0;
    // Walks each recorded list and advances count whenever a name equals the next target name in
    // sorted order. E.g. recorded [a,b,c] against target [a,b,c] gives 3, which passes count > 2;
    // target [a,b,d] gives 2.
    foreach (List<string> list in targetCheckList)
    {
      count = 0;
      foreach(string str in list)
      {
        if (count >= targetArray.Length)
          continue;
        if (str.Equals(targetArray[count].name))
        {
          count++;
        }
        else
        {
          continue;
        }
      }
      if (count > 2)
      {
        temp.Clear();
        return true;
      }
    }
    // Reached only when no recorded list matched three names; temp holds this run's sorted names.
    targetCheckList.Add(temp);
    return false;
  }
  /// <summary>
  /// Sorts targetList in place by name before copying it out.
  /// </summary>
  public GenerateBackBoard[] GetTargetCell()
  {
    targetList.Sort(delegate (GenerateBackBoard A, GenerateBackBoard B)
    {
      return A.name.CompareTo(B.name);
    });
    return targetList.ToArray();
  }
	/// <summary>
	/// Returns true only for a run of exactly three: false if the cell beyond the first or third
	/// name-sorted entry has prtType. Sorts the caller's list in place and reads indexes 0 and 2,
	/// so it needs three cells. E.g. a horizontal run in row 4, columns 2 to 4, checks columns 1
	/// and 5.
	/// </summary>
	bool VerificationCell(GenerateBackBoard[,] board, List<GenerateBackBoard> currectLine, DIRECTION_TYPE dirType, PROPERTY_TYPE prtType)
	{
    currectLine.Sort(delegate (GenerateBackBoard A, GenerateBackBoard B)
    {
      return A.name.CompareTo(B.name);
    });

    int height = 0;
    int width = 0;
		TribioRuleVertical tempVertical = vertificationDic [dirType];
    PositionExtraction(currectLine[0].name, out height, out width);

    if (CheckCell(board, tempVertical, 0, prtType, width, height))
      return false;

    PositionExtraction(currectLine[2].name, out height, out width);
    if (CheckCell(board, tempVertical, 1, prtType, width, height))
      return false;

    return true;
  }
  /// <summary>
  /// Out-of-bounds offsets count as not matching, so a run touching the grid edge is not rejected
  /// there.
  /// </summary>
  bool CheckCell(GenerateBackBoard[,] board, TribioRuleVertical line, int index, PROPERTY_TYPE prtType, int _width, int _height)
  {
    int width = _width + line.width[index];
    int height = _height + line.height[index];
    if (width >= 0 && width < m_maxWidth)
    {
      if (height >= 0 && height < m_maxHeight)
      {
     	  if (board[height, width].CurrType.Equals(prtType))
        {
         return true;
        }
      }
    }
    return false;
  }
  /// <summary>
  /// Expects a name of the form prefix_row_column; Convert.ToInt32 throws on a non-numeric part,
  /// and fewer than three parts throws IndexOutOfRangeException.
  /// </summary>
  void PositionExtraction(string name, out int height, out int width)
  {
    string[] position = name.Split ('_');
    height = System.Convert.ToInt32(position [1]);
    width = System.Convert.ToInt32(position [2]);
  }
	/// <summary>
	/// Skips the run if CheckTarget finds it recorded. Otherwise horizontal and vertical runs queue
	/// the cell beyond each end, and diagonal runs queue the four orthogonal neighbors of the
	/// middle cell; null results are dropped by EnQueueCell.
	/// </summary>
	void BoardGain(GenerateBackBoard[,] board, List<GenerateBackBoard> currectLine, DIRECTION_TYPE dirType, PROPERTY_TYPE prtType)
	{
    currectLine.Sort(delegate (GenerateBackBoard A, GenerateBackBoard B)
    {
      return A.name.CompareTo(B.name);
    });

    if (CheckTarget())
    {
      return;
    }
    int height = 0;
    int width = 0;
    TribioRuleVertical tempVertical = gainCellDic[dirType];
    switch (dirType)
    {
      case DIRECTION_TYPE.DIAGONAL_1:
      case DIRECTION_TYPE.DIAGONAL_2:
        PositionExtraction (currectLine [1].name, out height, out width);
        GenerateBackBoard gainBoard;
        for (int i = 0; i < tempVertical.width.Length; i++)
        {
          gainBoard = CheckGainCell (board, tempVertical, i, prtType, width, height);
          EnQueueCell (ref gainBoard);
        }
        
        break;
      case DIRECTION_TYPE.HORIZONATAL:
        PositionExtraction (currectLine [0].name, out height, out width);
        GenerateBackBoard newBoard = CheckGainCell (board, tempVertical, 0, prtType, width, height);
        EnQueueCell (ref newBoard);
        PositionExtraction (currectLine [2].name, out height, out width);
        newBoard = CheckGainCell (board, tempVertical, 1, prtType, width, height);
        EnQueueCell (ref newBoard);
        break;
      case DIRECTION_TYPE.VERTICAL:
        PositionExtraction (currectLine [0].name, out height, out width);
        newBoard = CheckGainCell (board, tempVertical, 0, prtType, width, height);
        EnQueueCell (ref newBoard);
        PositionExtraction (currectLine [2].name, out height, out width);
        newBoard = CheckGainCell (board, tempVertical, 1, prtType, width, height);
        EnQueueCell (ref newBoard);
        break;
    }
	}
  /// <summary>
  /// Returns the offset cell only if it is in bounds and its type is neither prtType nor NONE;
  /// otherwise returns null.
  /// </summary>
  GenerateBackBoard CheckGainCell(GenerateBackBoard[,] board, TribioRuleVertical line, int index, PROPERTY_TYPE prtType, int _width, int _height)
  {
    int width = _width + line.width[index];
    int height = _height + line.height[index];
    if (width >= 0 && width < m_maxWidth)
    {
      if (height >= 0 && height < m_maxHeight)
      {
        if (!board[height, width].CurrType.Equals(prtType))
        {
          if (!board[height, width].CurrType.Equals(PROPERTY_TYPE.NONE))
          {
            return board[height, width];
          }
        }
      }
    }
    return null;
  }
  /// <summary>
  /// Adds a non-null cell to both the queue and the list, then nulls the caller's variable through
  /// ref. There is no duplicate check, so a cell reached from two runs appears twice.
  /// </summary>
  void EnQueueCell(ref GenerateBackBoard board)
  {
    if (board != null)
    {
      backBoardQueue.Enqueue(board);
      backBoardList.Add(board);
      board = null;
    }
  }
  public GenerateBackBoard[] GetGainCellArray()
  {
    return backBoardList.ToArray();
  }
  public void ResetGainCellList()
  {
    backBoardList.Clear();
  }
  /// <summary>
  /// Queue.Dequeue throws InvalidOperationException when empty, so check GetQueueCount first.
  /// </summary>
  public GenerateBackBoard GetDequeueCell()
  {
    return backBoardQueue.Dequeue();
  }
  public int GetQueueCount()
  {
    return backBoardQueue.Count;
  }
  public int GetListCount()
  {
    return backBoardList.Count;
  }
  public void ClearQueue()
  {
    backBoardQueue.Clear();
  }

  /// <summary>
  /// Works like PropertyType but accepts a cell whose CurrData is MINE, MINE_TRASH, ENEMY or DUMMY.
  /// It only reports whether a verified run has a gain cell and leaves targetList, the queue and
  /// overMatch untouched.
  /// </summary>
  public bool CheckTarget(int width, int height, PROPERTY_TYPE prtType, DIRECTION_TYPE dirType, GenerateBackBoard[,] board, int maxWidth, int maxHeight)
  {
    bool isTarget = false;
    if (board[height, width].CurrData != MAP_DATA.MINE 
      && board[height, width].CurrData != MAP_DATA.MINE_TRASH 
      && board[height, width].CurrData != MAP_DATA.ENEMY 
      && board[height, width].CurrData != MAP_DATA.DUMMY)
      return isTarget;

    int currentWidth = 0;
    int currentHeight = 0;
    m_maxWidth = maxWidth;
    m_maxHeight = maxHeight;
    List<GenerateBackBoard> currentLine = new List<GenerateBackBoard>();
    foreach (DirectionLine line in diretionDic[dirType])
    {
      currentLine.Clear();
      for (int i = 0; i < line.width.Length; i++)
      {
        currentWidth = width + line.width[i];
        currentHeight = height + line.height[i];
        if (currentWidth < 0 || currentWidth >= maxWidth)
          continue;
        if (currentHeight < 0 || currentHeight >= maxHeight)
          continue;
        if (board[currentHeight, currentWidth].CurrType != prtType)
          continue;
        currentLine.Add(board[currentHeight, currentWidth]);
      }
      if (currentLine.Count < 2)
      {
        currentLine.Clear();
        continue;
      }
      currentLine.Add(board[height, width]);
      if (VerificationCell(board, currentLine, dirType, prtType))
      {
        // Each verified placement overwrites isTarget, so the returned value is that of the last
        // placement that passed VerificationCell.
        isTarget = CheckGain(board, currentLine, dirType, prtType);
      }
    }
    return isTarget;
  }
  /// <summary>
  /// Uses the same offsets and anchor cells as BoardGain but only reports whether any CheckGainCell
  /// result is non-null; it neither queues cells nor consults recorded runs.
  /// </summary>
  bool CheckGain(GenerateBackBoard[,] board, List<GenerateBackBoard> currectLine, DIRECTION_TYPE dirType, PROPERTY_TYPE prtType)
  {
    bool isGain = false;
    currectLine.Sort(delegate (GenerateBackBoard A, GenerateBackBoard B)
    {
      return A.name.CompareTo(B.name);
    });
    int height = 0;
    int width = 0;
    TribioRuleVertical tempVertical = gainCellDic[dirType];
    switch (dirType)
    {
      case DIRECTION_TYPE.DIAGONAL_1:
      case DIRECTION_TYPE.DIAGONAL_2:
        PositionExtraction(currectLine[1].name, out height, out width);
        GenerateBackBoard gainBoard;
        for (int i = 0; i < tempVertical.width.Length; i++)
        {
          gainBoard = CheckGainCell(board, tempVertical, i, prtType, width, height);
          if (gainBoard != null)
            isGain = true;
        }
        break;
      case DIRECTION_TYPE.HORIZONATAL:
        PositionExtraction(currectLine[0].name, out height, out width);
        gainBoard = CheckGainCell(board, tempVertical, 0, prtType, width, height);
        if (gainBoard != null)
          isGain = true;
        PositionExtraction(currectLine[2].name, out height, out width);
        gainBoard = CheckGainCell(board, tempVertical, 1, prtType, width, height);
        if (gainBoard != null)
          isGain = true;
        break;
      case DIRECTION_TYPE.VERTICAL:
        PositionExtraction(currectLine[0].name, out height, out width);
        gainBoard = CheckGainCell(board, tempVertical, 0, prtType, width, height);
        if (gainBoard != null)
          isGain = true;
        PositionExtraction(currectLine[2].name, out height, out width);
        gainBoard = CheckGainCell(board, tempVertical, 1, prtType, width, height);
        if (gainBoard != null)
          isGain = true;
        break;
    }
    return isGain;
  }
  /// <summary>
  /// Adds to matchBorad each cell whose CurrData is NONE or CORRECT that, with two MINE-type cells
  /// in some placement, forms a run passing VerificationCell and CheckGain. A cell already in the
  /// list is not added again.
  /// </summary>
  public void CheckMatch(ref List<GenerateBackBoard> matchBorad, GenerateBackBoard[,] board, int maxWidth, int maxHeight)
  {
    GenerateBackBoard currentBoard;
    
    int boardHeight = 0;
    int boardWidth = 0;

    for (int height = 0; height < board.GetLength(0); height++)
    {
      for (int width = 0; width < board.GetLength(1); width++)
      {
        GenerateBackBoard tempBoard = board[height, width];
        currentBoard = tempBoard;
        // Coordinates come from the cell's own Height and Width, not from the loop indices.
        boardHeight = tempBoard.Height;
        boardWidth = tempBoard.Width;
        // Covers every enum value numerically from HORIZONATAL to DIAGONAL_2, and each of them
        // needs an entry in diretionDic.
        for (DIRECTION_TYPE dirType = DIRECTION_TYPE.HORIZONATAL; dirType <= DIRECTION_TYPE.DIAGONAL_2; dirType++)
        {
          // The scanned cell's own type is not checked; only its CurrData must be NONE or CORRECT.
          if (board[boardHeight, boardWidth].CurrData != MAP_DATA.NONE 
            && board[boardHeight, boardWidth].CurrData != MAP_DATA.CORRECT)
            continue;

          int currentWidth = 0;
          int currentHeight = 0;
          m_maxWidth = maxWidth;
          m_maxHeight = maxHeight;
          if (boardWidth >= maxWidth || boardWidth < 0)
            continue;
          if (boardHeight >= maxHeight || boardWidth < 0)
            continue;
          List<GenerateBackBoard> currentLine = new List<GenerateBackBoard>();
          foreach (DirectionLine line in diretionDic[dirType])
          {
            currentLine.Clear();
            for (int i = 0; i < line.width.Length; i++)
            {
              currentWidth = boardWidth + line.width[i];
              currentHeight = boardHeight + line.height[i];
              if (currentWidth < 0 || currentWidth >= maxWidth)
                continue;
              if (currentHeight < 0 || currentHeight >= maxHeight)
                continue;
              if (board[currentHeight, currentWidth].CurrType != PROPERTY_TYPE.MINE)
                continue;
              currentLine.Add(board[currentHeight, currentWidth]);
            }
            if (currentLine.Count < 2)
            {
              currentLine.Clear();
              continue;
            }
            currentLine.Add(board[boardHeight, boardWidth]);
            // CheckGain runs only after verification passes, because && short-circuits.
            if (VerificationCell(board, currentLine, dirType, PROPERTY_TYPE.MINE) && CheckGain(board, currentLine, dirType, PROPERTY_TYPE.MINE))
            {
              if (!matchBorad.Contains(currentBoard))
                matchBorad.Add(currentBoard);
            }
          }
        }
      }
    }
  }
}
