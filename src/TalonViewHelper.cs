/*
 * Base for the talon slot helpers. Every slot reads the one shared talon list from the board view,
 * while its offset from firstTalon picks its own panel and which card from the end of that list it
 * shows. The moves that do not apply to a talon slot are empty. A hint either halos the stock,
 * reuses the foundation hint code, or shows one ghost card. An undo from stock redeals the whole
 * list across the slots with staggered animations.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TalsaTo
{
    public abstract class TalonViewHelper : PositionViewHelper
    {
        /// <summary>
        /// Runs the stock hint chain: when the fade-in ends it waits hintOperationStableTime, then
        /// fades the halo out, then posts EventHintOperationCompleted. The three actions are built
        /// once and reused by every stock hint.
        /// </summary>
        private class HintToStockCallback : ObjectHavingNotifyEvent
        {
            private GameBoardView m_gameBoardView;
            private Action m_fadeOutCompleted;
            private Action m_delayedFaceInCompleted;
            private Action m_fadeInCompleted;

            public HintToStockCallback(GameBoardView gameBoardView)
            {
                m_gameBoardView = gameBoardView;

                m_fadeOutCompleted = () =>
                {
                    fadeOutCompleted();
                };
                m_delayedFaceInCompleted = () =>
                {
                    fadeInCompleted();
                };
                m_fadeInCompleted = () =>
                {
                    LeanTween.delayedCall(TableManager.instance.getClientParamsItem().hintOperationStableTime, m_delayedFaceInCompleted);
                };
            }

            /// <summary>
            /// result is the action passed to fadeIn, so it is the first link of the chain, not the
            /// last.
            /// </summary>
            public Action result
            {
                get
                {
                    return m_fadeInCompleted;
                }
            }

            private void fadeInCompleted()
            {
                m_gameBoardView.hintHaloView.fadeOut(m_fadeOutCompleted);
            }

            private void fadeOutCompleted()
            {
                ObjectHavingNotifyEvent.notify(EventWithouParameters<EventHintOperationCompleted>.acquire());
            }
        }

        private HintToStockCallback m_hintToStockCallback;

        //==============Variable
        private int m_index;

        private Action m_onUndoTalonCardFromStockCompleted;

        public TalonViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView)
        {
            m_hintToStockCallback = new HintToStockCallback(m_gameBoardView);

            // Gives a slot index from 0 upward, because the talon values are consecutive in the
            // enum.
            m_index = m_position - PositionInfo.Position.firstTalon;
            m_onUndoTalonCardFromStockCompleted = () =>
            {
                ObjectHavingNotifyEvent.notify(EventWithouParameters<EventGameBoardResolved>.acquire());
            };
        }

        public sealed override PositionPanel positionPanel
        {
            get
            {
                return m_gameBoardView.myTalon[m_index];
            }
        }

        public sealed override List<CardView> cardViewList
        {
            get
            {
                // Every slot returns the same shared list, so the list's order decides what each
                // slot shows.
                return m_gameBoardView.talon;
            }
        }

        /// <summary>
        /// The slot with index m_index shows the card that is
        /// GameBoardModel.NUMBER_OF_CARDS_IN_TALON - m_index from the end of the talon. It returns
        /// null when the talon is too short to reach this slot.
        /// </summary>
        public sealed override CardView lastCardView
        {
            get
            {
                // If the count were 3 with 5 cards, slot 0 would show index 2 and slot 2 index 4.
                // With 1 card, slot 0 would get null.
                if (cardViewList.Count >= GameBoardModel.NUMBER_OF_CARDS_IN_TALON - m_index)
                {
                    return cardViewList[cardViewList.Count - (GameBoardModel.NUMBER_OF_CARDS_IN_TALON - m_index)];
                }
                return null;
            }
        }

        /// <summary>
        /// For a talon slot these moves do nothing, and the overlap override below adds no entry.
        /// </summary>
        protected sealed override void moveThirdTalonCardTo(Action moveRestOfTalon)
        {
        }

        public sealed override void moveFoundationTo()
        {
        }

        protected sealed override void moveTableauCardTo(int cardViewsMovedCount, Action flipOverTableauCard)
        {
        }

        public sealed override void populateOverlappingPosition(CardView cardView, Dictionary<PositionInfo.Position, float> overlappingPosition)
        {
        }

        public sealed override void playHintOfOneOperation(PositionInfo.Position to, CardView cardView)
        {
            PositionViewHelper helper = PositionViewHelper.get(to);
            // A stock hint halos the stock panel in its own local rectangle, with no ghost card.
            if (helper.isPositionInStock)
            {
                Rect elementRect = m_gameBoardView.myStock.rectTransform.rect;
                m_gameBoardView.hintHaloView.fadeIn(m_gameBoardView.myStock.transform, elementRect, m_hintToStockCallback.result);
            }
            else if (helper.isPositionInFoundations)
            {
                playHintToFoundation(helper, cardView);
            }
            else
            {
                // Shows a single ghost copy of the card on top of it and lets the shared
                // tableau hint callback finish the sequence.
                CardView hintCardView = Utils.instance.cardPool.getHintCardView(cardView.model);
                GameBoardManager.instance.hintHelper.setHintCardViewList(hintCardView);
                hintCardView.setUpFaceUp(false, null);
                HelperFunctions.attachCard(hintCardView, cardView, 0.0f);
                // The halo comes from the subclass's getHaloRect, which some slot helpers leave at
                // Rect.zero.
                Rect haloRect = getHaloRect(cardView);
                m_hintToTableauCallback.setData(hintCardView, to);
                m_gameBoardView.hintHaloView.fadeIn(hintCardView.transform, haloRect, m_hintToTableauCallback.result);
            }
        }

        public void undoTalonCardFromStock()
        {
            // Each card starts one interval after the previous one, and all cards share one move
            // duration.
            float cardMoveInterval = TableManager.instance.getClientParamsItem().cardMoveIntervalFromTalonToStock;
            float cardMoveTime = TableManager.instance.getClientParamsItem().cardMoveTimeFromTalonToStock;
            for (int i = 0; i < cardViewList.Count; ++i)
            {
                CardView cardView = cardViewList[i];
                // Every card except the last GameBoardModel.NUMBER_OF_CARDS_IN_TALON goes to slot 0.
                // For example, with 5 cards and a count of 3, the slots are 0,0,0,1,2.
                int index = Mathf.Max(0, i - cardViewList.Count + GameBoardModel.NUMBER_OF_CARDS_IN_TALON);
                // The card's position is set to its target slot before its move is queued.
                cardView.setPosition(PositionInfo.Position.firstTalon + index);
                // Only the final card carries the completion action. Since the delays rise while
                // the duration stays the same, EventGameBoardResolved posts once, when the last
                // move ends.
                HelperFunctions.moveCard(
                                cardView,
                                m_gameBoardView.myTalon[index],
                                cardMoveTime,
                                0.0f,
                                i == cardViewList.Count - 1 ? m_onUndoTalonCardFromStockCompleted : null).setDelay(i * cardMoveInterval);
                // The face-up action uses the same delay as the move, so each card is turned when
                // its move begins.
                LeanTween.delayedCall(i * cardMoveInterval, PositionViewHelper.FaceUpAction.acquire(cardView).result);
            }
        }
    }
}
