/*
 * A reusable queue of card moves. reset rewinds it. addOperation writes moves in order, reusing
 * model objects left from earlier batches where they exist. getOperation reads them back from the
 * start until canGetOperation is false. reset must come before each new batch.
 */
using System.Collections.Generic;

namespace TalsaTo
{
public class CardOperations
{
    private const int DEFAULT_INDEX = -1;
    
    private const int STARTING_INDEX = 0;
    private int m_currentIndex;
    
    private List<CardOperationModel> m_operations = new List<CardOperationModel>();
    /// <summary>
    /// Index of the last written operation; -1 means nothing has been written.
    /// </summary>
    private int m_index = DEFAULT_INDEX;
    
    public void reset()
    {
        m_index = DEFAULT_INDEX;
        m_currentIndex = STARTING_INDEX;
    }
    
    public void addOperation(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel)
    {
        ++m_index;
        // Overwrites a slot from an earlier batch instead of allocating one. For example, after
        // reset the first add sets m_index to 0 and reuses m_operations[0] if it exists.
        if(m_operations.Count > m_index)
        {
            m_operations[m_index].set(from, to, cardModel);
            return;
        }
        
        m_operations.Add(CardOperationModel.create(from, to, cardModel));
    }
    
    public bool canGetOperation()
    {
        // True while reading has not passed the last written slot. With nothing added (m_index -1,
        // current index 0) it is false.
        return m_currentIndex <= m_index;
    }
    
    public CardOperationModel getOperation()
    {
        CardOperationModel model = m_operations[m_currentIndex];
        ++m_currentIndex;
        return model;
    }
}
}
