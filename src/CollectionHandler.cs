/*
 * Plays the collection sequence one card move at a time. collect() clears the queue, has
 * GameBoardManager fill it through addOperation, and plays the first move. Each later call of
 * playCollection plays the next move. Once the queue is empty, it clears collecting and asks the
 * model to advance the stage.
 */
using UnityEngine;

namespace TalsaTo
{
public class CollectionHandler : ObjectHavingNotifyEvent
{
    //---------------- Primitive Properties ---------
    private bool m_collecting;
    public bool collecting { get { return m_collecting; } }
    
    //---------------- Member variables ---------
    private CardOperations m_cardOperations = new CardOperations();

    //---------------- Public Methods ---------------
    
    public void collect()
    {
        // Without this reset, the new moves would follow on after those of the last collection.
        m_cardOperations.reset();
        SingletonBase<GameBoardManager>.instance.populateCollectionOperations();
        
        m_collecting = true;
        
        playCollection();
    }
    
    public void addOperation(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel)
    {
        m_cardOperations.addOperation(from, to, cardModel);
    }

    
    public void playCollection()
    {
        // Also reached on the first call if populating added no moves.
        if(m_cardOperations.canGetOperation() == false)
        {
            m_collecting = false;
            SingletonBase<GameBoardManager>.instance.model.nextStageIfPossible();
            return;
        }

        CardOperationModel operation = m_cardOperations.getOperation();
        SingletonBase<GameBoardManager>.instance.model.playCollectionOfOneOperation(operation);
    }


}
}
