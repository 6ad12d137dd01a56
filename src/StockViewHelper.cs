/*
 * Animates the stock pile. Cards dropped here get dragging and pointer handling turned off, the
 * halo is empty, and the talon, foundation and tableau move requests do nothing. A collection move
 * from the stock flips the card face up before moving it. moveCardFromTalonTo returns the cards
 * now listed in the stock with staggered moves and flips. undoStockCardFrom moves the stock's top
 * card to the stock panel while the third talon's last two cards shift forward. A stock hint
 * slides a card copy from the stock to the third talon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    public class StockViewHelper : PositionViewHelper
    {
        /// <summary>
        /// Undoing a deal runs two animations at once; each one reports its own step of
        /// EventMoveCardFromStockToTalonCompleted so listeners can wait for both.
        /// </summary>
        public StockViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position, gameBoardView)
        {
            m_moveCardFromTalonToCompleted = delegate() {
                ObjectHavingNotifyEvent.notify(EventWithouParameters<EventGameBoardResolved>.acquire());
            };

            m_onMoveStockCardCompletedWhenUndoStockCardFrom = delegate()
            {
                var step = EventMoveCardFromStockToTalonCompleted.Step.moveStockCardCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveCardFromStockToTalonCompleted, EventMoveCardFromStockToTalonCompleted.Step>.acquire(step));
            };

            m_onMoveRestOfTalonCompletedWhenUndoStockCardFrom = delegate()
            {
                var step = EventMoveCardFromStockToTalonCompleted.Step.moveTalonCardCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveCardFromStockToTalonCompleted, EventMoveCardFromStockToTalonCompleted.Step>.acquire(step));
            };

            m_hintCallback = new HintCallback(m_gameBoardView);
        }

        public override PositionPanel positionPanel
        {
            get
            {
                return m_gameBoardView.myStock;
            }
        }

        public override List<CardView> cardViewList
        {
            get
            {
                return m_gameBoardView.stock;
            }
        }

        public override void moveCardBack(CardView cardView)
        {
        }

        protected override void moveThirdTalonCardTo(Action moveRestOfTalon)
        {
        }

        public override void moveFoundationTo()
        {
        }

        protected override void moveTableauCardTo(int cardViewsMovedCount, Action flipOverTableauCard)
        {
        }

        public override void cardPositionChanged(CardView cardView)
        {
            // Turning off both the dragger and the pointer handler makes stock cards ignore drag
            // and tap input.
            cardView.cardDragger.enabled = false;
            cardView.cardPointerDownUp.enabled = false;
        }

        public override Rect getHaloRect(CardView cardView)
        {
            return Rect.zero;
        }

        public override void populateOverlappingPosition(CardView cardView, Dictionary<PositionInfo.Position, float> overlappingPosition)
        {
        }

        public override void playHintOfOneOperation(PositionInfo.Position to, CardView cardView)
        {
            CardView hintCardView = SingletonBase<Utils>.instance.cardPool.getHintCardView(cardView.model);

            SingletonBase<GameBoardManager>.instance.hintHelper.setHintCardViewList(hintCardView);

            hintCardView.setUpFaceUp(false);
            // The copy is attached to the stock panel instead of to a card, so the halo and the
            // move start from the stock.
            HelperFunctions.attachCard(hintCardView, m_gameBoardView.myStock);
            // The override returns Rect.zero, so the base version is used to size the halo to the
            // hint copy.
            Rect haloRect = base.getHaloRect(hintCardView);

            m_hintCallback.setHintCardView(hintCardView);
            m_gameBoardView.hintHaloView.fadeIn(hintCardView.transform, haloRect, m_hintCallback.result);
        }

        private class HintCallback : HintCallbackBase
        {
            public HintCallback(GameBoardView gameBoardView)
                : base(gameBoardView)
            {
            }

            public void setHintCardView(CardView hintCardView)
            {
                m_hintCardView = hintCardView;
                m_hintCardViewList = null;
            }

            /// <summary>
            /// Uses the fixed cardStockToTalonTime instead of a speed-based time, and always
            /// targets the third talon panel, whatever the to argument was.
            /// </summary>
            protected override void fadeInCompleted()
            {
                var duration = SingletonBase<TableManager>.instance.getClientParamsItem().cardStockToTalonTime;
                ThirdTalonViewHelper thirdTalonViewHelper = PositionViewHelper.get(PositionInfo.Position.thirdTalon) as ThirdTalonViewHelper;
                HelperFunctions.moveCard(m_hintCardView, thirdTalonViewHelper.positionPanel, duration, 0, m_moveCompleted);
            }
        }

        /// <summary>
        /// Detaches the card and flips it face up first; the move to the destination starts only
        /// once the flip completes, through SetUpFaceUpCallback.
        /// </summary>
        protected override void playCollectionOfOneOperation(PositionPanel to, CardView cardView)
        {
            HelperFunctions.detachCard(cardView);
            m_setUpFaceUpCallback.setData(cardView, to);
            cardView.setUpFaceUp(true, m_setUpFaceUpCallback.result);
        }

        /// <summary>
        /// A single instance per stock helper; each setData replaces the previous card and target.
        /// </summary>
        private class SetUpFaceUpCallback
        {
            public SetUpFaceUpCallback()
            {
                m_moveCard = delegate()
                {
                    moveCard(m_cardView, m_to, 0, 0, 0, m_sendEventCollectionOperationCompleted);
                };
            }

            public Action result
            {
                get
                {
                    return m_moveCard;
                }
            }

            public void setData(CardView cardView, PositionPanel to)
            {
                m_cardView = cardView;
                m_to = to;
            }

            private CardView m_cardView;
            private PositionPanel m_to;
            private Action m_moveCard;
        }

        private SetUpFaceUpCallback m_setUpFaceUpCallback = new SetUpFaceUpCallback();

        /// <summary>
        /// Moves every card currently in the stock list to the stock panel. Card i starts after i
        /// times interval, so with interval 0.05 three cards start at 0, 0.05 and 0.1. Each card is
        /// flipped face up on the same schedule through a pooled FaceUpAction.
        /// </summary>
        public void moveCardFromTalonTo()
        {
            float interval = SingletonBase<TableManager>.instance.getClientParamsItem().cardMoveIntervalFromTalonToStock;
            float duration = SingletonBase<TableManager>.instance.getClientParamsItem().cardMoveTimeFromTalonToStock;
            for (int i = 0; i < cardViewList.Count; i++)
            {
                CardView cardView = cardViewList[i];
                cardView.setPosition(PositionInfo.Position.stock);
                // Only the last card's move carries the callback that sends
                // EventGameBoardResolved, so an empty stock list sends no event.
                HelperFunctions.moveCard(cardView, m_gameBoardView.myStock, duration, 0, i == (cardViewList.Count - 1) ? m_moveCardFromTalonToCompleted : null).setDelay(i * interval);
                LeanTween.delayedCall(i * interval, FaceUpAction.acquire(cardView).result);
            }
        }

        /// <summary>
        /// Requires a non-empty stock, since lastCardView is null otherwise and the calls on it
        /// would throw.
        /// </summary>
        public void undoStockCardFrom()
        {
            float cardStockToTalonTime = SingletonBase<TableManager>.instance.getClientParamsItem().cardStockToTalonTime;
            // The top card is flipped face up and moved to the stock panel over
            // cardStockToTalonTime. The third talon's shift starts right after without waiting for
            // it.
            lastCardView.setUpFaceUp(true);
            HelperFunctions.moveCard(lastCardView, positionPanel, cardStockToTalonTime, 0, m_onMoveStockCardCompletedWhenUndoStockCardFrom);

            ThirdTalonViewHelper thirdTalonViewHelper = m_gameBoardView.getPositionViewHelper(PositionInfo.Position.thirdTalon) as ThirdTalonViewHelper;
            thirdTalonViewHelper.moveLastTwoCardsForwards(m_onMoveRestOfTalonCompletedWhenUndoStockCardFrom);
        }

        private Action m_moveCardFromTalonToCompleted;
        private Action m_onMoveStockCardCompletedWhenUndoStockCardFrom;
        private Action m_onMoveRestOfTalonCompletedWhenUndoStockCardFrom;
        private HintCallback m_hintCallback;
    }
}
