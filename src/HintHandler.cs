/*
 * Base class for hint handlers, with one shared static instance each for foundation, talon,
 * tableau, stock card and stock panel. The factory methods pick an instance by where the card
 * lies, store the card and its position on it, and return it. Subclasses implement
 * collectOperations and can call addOperations to record a hint move with the board's hint helper.
 * Instances are shared, so each factory call overwrites the card stored by the previous call for
 * the same kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
public abstract class HintHandler
{
    //---------------- Static member variables ---------
    private static FoundationCardHintHandler m_foundationCardHintHandler = new FoundationCardHintHandler();
    private static StockPanelHintHandler m_stockPanelHintHandler = new StockPanelHintHandler();
    private static StockCardHintHandler m_stockCardHintHandler = new StockCardHintHandler();
    private static TalonCardHintHandler m_talonCardHintHandler = new TalonCardHintHandler();
    private static TableauCardHintHandler m_tableauCardHintHandler = new TableauCardHintHandler();
    
    //---------------- Member variables ---------
    protected CardView m_cardView;
    protected PositionInfo.Position m_from;
    /// <summary>
    /// Candidate target positions that a subclass can pass to addOperations.
    /// </summary>
    protected List<PositionInfo.Position> m_matchedFoundations = new List<PositionInfo.Position>();
    protected List<PositionInfo.Position> m_matchedTableau = new List<PositionInfo.Position>();
    
    //---------------- Private methods ---------
    private void initialize(CardView cardView, PositionInfo.Position from)
    {
        m_cardView = cardView;
        m_from = from;
    }
    
    //---------------- Protected Methods ---------------
    public abstract void collectOperations();
    
    protected void addOperations(List<PositionInfo.Position> matchedPositions)
    {
        HintHelper hintHelper = SingletonBase<GameBoardManager>.instance.hintHelper;
        // One match records that target. Several matches record one chosen by
        // getNextRandom(Count). With no matches, nothing is recorded.
        if(matchedPositions.Count == 1)
        {
            hintHelper.addOperation(m_from, matchedPositions[0], m_cardView.model);
        }
        else if(matchedPositions.Count > 1)
        {
            hintHelper.addOperation(m_from, matchedPositions[SingletonBase<Utils>.instance.getNextRandom(matchedPositions.Count)], m_cardView.model);
        }
    }
    
    //---------------- Static Methods ---------------
    public static HintHandler createStockHandler(bool isPanel)
    {
        HintHandler handler = null;
        if(isPanel)
        {
            handler = m_stockPanelHintHandler;
        }
        else
        {
            handler = m_stockCardHintHandler;
        }
        // Stock hints start from the stock position and have no card view.
        handler.initialize(null, PositionInfo.Position.stock);
        return handler;
    }
    
    public static HintHandler createNonStockHandler(CardView cardView)
    {
        HintHandler handler = null;
        PositionInfo.Position from = cardView.positionInfo.position;
        switch(from)
        {
            case PositionInfo.Position.firstFoundation:
            case PositionInfo.Position.secondFoundation:
            case PositionInfo.Position.thirdFoundation:
            case PositionInfo.Position.fourthFoundation:
                handler = m_foundationCardHintHandler;
                break;
            
            case PositionInfo.Position.firstTalon:
            case PositionInfo.Position.secondTalon:
            case PositionInfo.Position.thirdTalon:
                handler = m_talonCardHintHandler;
                break;
            
            case PositionInfo.Position.firstPileInTableau:
            case PositionInfo.Position.secondPileInTableau:
            case PositionInfo.Position.thirdPileInTableau:
            case PositionInfo.Position.fourthPileInTableau:
            case PositionInfo.Position.fifthPileInTableau:
            case PositionInfo.Position.sixthPileInTableau:
            case PositionInfo.Position.seventhPileInTableau:
                handler = m_tableauCardHintHandler;
                break;
        }
        
        // Positions not listed above give null, which the caller has to handle.
        if(handler != null)
        {
            handler.initialize(cardView, from);
        }
        
        return handler;
    }
}
}
