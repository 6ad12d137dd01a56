/*
 * Helper for the third talon slot. It enables input on real cards placed here, moves the talon
 * list's last card into this slot face up, and shifts the list's last two cards one slot forward
 * or backward. Each movement ends with one prebuilt action that posts a step event or
 * EventGameBoardResolved. In the shift loops, only the last card carries that action.
 */
using System;

using UnityEngine;

namespace TalsaTo
{
    public class ThirdTalonViewHelper : TalonViewHelper
    {
        private Action m_onMoveCardBackCompleted;
        private Action m_onMoveTalonCardCompleted;
        private Action m_onMoveRestOfTalonCompleted;
        private Action m_onMoveStockCardCompleted;
        private Action m_onUndoTalonCardFromNonStockCompleted;

        public ThirdTalonViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView)
        {
            m_onMoveCardBackCompleted = () =>
            {
                ObjectHavingNotifyEvent.notify(EventWithouParameters<EventGameBoardResolved>.acquire());
            };
            m_onMoveTalonCardCompleted = () =>
            {
                EventMoveCardFromStockToTalonCompleted.Step step = EventMoveCardFromStockToTalonCompleted.Step.moveTalonCardCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveCardFromStockToTalonCompleted, EventMoveCardFromStockToTalonCompleted.Step>.acquire(step));
            };
            m_onMoveRestOfTalonCompleted = () =>
            {
                EventMoveThirdTalonCardToCompleted.Step step = EventMoveThirdTalonCardToCompleted.Step.moveRestOfTalonCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveThirdTalonCardToCompleted, EventMoveThirdTalonCardToCompleted.Step>.acquire(step));
            };
            m_onMoveStockCardCompleted = () =>
            {
                EventMoveCardFromStockToTalonCompleted.Step step = EventMoveCardFromStockToTalonCompleted.Step.moveStockCardCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveCardFromStockToTalonCompleted, EventMoveCardFromStockToTalonCompleted.Step>.acquire(step));
            };
            m_onUndoTalonCardFromNonStockCompleted = () =>
            {
                EventMoveThirdTalonCardToCompleted.Step step = EventMoveThirdTalonCardToCompleted.Step.moveThirdTalonCardCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveThirdTalonCardToCompleted, EventMoveThirdTalonCardToCompleted.Step>.acquire(step));
            };
        }

        /// <summary>
        /// Returns the card to this slot, using the card's own panelSizeAdjuster.deltaY as the
        /// offset.
        /// </summary>
        public override void moveCardBack(CardView cardView)
        {
            PositionViewHelper.moveCard(
									cardView,
									positionPanel,
									cardView.panelSizeAdjuster.deltaY,
									0.0f,
									0.0f,
									m_onMoveCardBackCompleted);
        }

        public override void cardPositionChanged(CardView cardView)
        {
            // Hint ghosts are skipped, so they keep their current input state.
            if (!cardView.isForHint)
            {
                cardView.cardDragger.enabled = true;
                cardView.cardPointerDownUp.enabled = true;
            }
        }

        /// <summary>
        /// Both backward shifts use one routine and differ only in the step they post. This one
        /// posts moveTalonCardCompleted of the stock-to-talon event, and the undo posts
        /// moveRestOfTalonCompleted of the third-talon event.
        /// </summary>
        public void moveLastTwoCardsBackwards()
        {
            moveLastTwoCardsBackwards(m_onMoveTalonCardCompleted);
        }

        public void undoLastTwoCardsBackwards()
        {
            moveLastTwoCardsBackwards(m_onMoveRestOfTalonCompleted);
        }

        public void moveStockCardTo()
        {
            // Takes the list's last card. An empty list gives index -1, and the lookup throws.
            CardView stockCardView = cardViewList[cardViewList.Count - 1];
            float duration = TableManager.instance.getClientParamsItem().cardStockToTalonTime;
            stockCardView.setUpFaceUp(true, null);
            HelperFunctions.moveCard(
							stockCardView,
							positionPanel,
							duration,
							0.0f,
							m_onMoveStockCardCompleted);
        }

        public void moveLastTwoCardsForwards(Action onMoveCardsCompleted)
        {
            // With nothing to move, the callback runs at once so the caller's sequence still
            // continues.
            if (cardViewList.Count == 0)
            {
                onMoveCardsCompleted.Invoke();
                return;
            }
            // Starting i at Count - 2 covers only the last two cards. The i >= 0 check skips the
            // missing one when the list holds a single card.
            for (int i = cardViewList.Count - 2; i < cardViewList.Count; ++i)
            {
                if (i >= 0)
                {
                    CardView cardView = cardViewList[i];
                    // Each position value rises by one, which relies on the talon values being
                    // consecutive.
                    cardView.setPosition((PositionInfo.Position)((int)cardView.positionInfo.position + 1));
                    // If the count were 3 and Count were 5, i = 3 would go to slot 1 and i = 4 to
                    // slot 2.
                    PositionPanel target = m_gameBoardView.myTalon[GameBoardModel.NUMBER_OF_CARDS_IN_TALON - (cardViewList.Count - i)];
                    float duration = TableManager.instance.getClientParamsItem().cardMoveTalonTime;
                    Action onMoveCardCompleted = i == cardViewList.Count - 1 ? onMoveCardsCompleted : null;
                    HelperFunctions.moveCard(cardView, target, duration, 0.0f, onMoveCardCompleted);
                }
            }
        }

        public void undoTalonCardFromNonStock()
        {
            // lastCardView is null when the list is too short to reach this slot.
            PositionViewHelper.moveCard(lastCardView, positionPanel, 0.0f, TableManager.instance.getClientParamsItem().cardMoveTalonTime, 0.0f, m_onUndoTalonCardFromNonStockCompleted);
        }

        private void moveLastTwoCardsBackwards(Action onMoveCardsCompleted)
        {
            for (int i = cardViewList.Count - 2; i < cardViewList.Count; ++i)
            {
                if (i >= 0)
                {
                    CardView cardView = cardViewList[i];
                    cardView.setPosition((PositionInfo.Position)((int)cardView.positionInfo.position - 1));
                    // Targets one slot lower than the forward shift. With a count of 3 and Count
                    // of 5, i = 3 goes to slot 0 and i = 4 to slot 1.
                    PositionPanel target = m_gameBoardView.myTalon[GameBoardModel.NUMBER_OF_CARDS_IN_TALON - (cardViewList.Count - i) - 1];
                    float duration = TableManager.instance.getClientParamsItem().cardMoveTalonTime;
                    HelperFunctions.moveCard(cardView, target, duration, 0.0f, i == cardViewList.Count - 1 ? onMoveCardsCompleted : null);
                }
            }
            // The empty check follows the loop here, unlike the forward shift. With an empty list
            // the loop body never runs, because i takes only -2 and -1, so the result is the same.
            if (cardViewList.Count == 0)
            {
                onMoveCardsCompleted.Invoke();
            }
        }
    }
}
