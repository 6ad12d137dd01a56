/*
 * Animates cards onto, within and back onto one tableau pile, and computes the rectangles used for
 * hint halos and drop overlap. The pile is addressed by its offset from firstPileInTableau, which
 * selects both its panel and its card list from the board view. Every move method goes through
 * moveCardTo. That method takes the last N cards, sends the first of them onto the card above the
 * run or onto the empty panel, and then fires a prebuilt completion action that posts the matching
 * event. Hints build ghost copies of the run and fade a halo in around them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TalsaTo
{
    public abstract class TableauViewHelper : PositionViewHelper
    {
        //==============Constant
        private const int CARD_VIEWS_MOVED_COUNT_FOR_LAST_ONE = 1;

        //==============Variable
        private int m_index;

        /// <summary>
        /// The completion actions are built once in the constructor and reused on every move, so no
        /// new delegate is created per move.
        /// </summary>
        private Action m_onMoveCardBackCompleted;
        private Action m_onMoveThirdTalonCardToCompleted;
        private Action m_onMoveFoundationToCompleted;
        private Action m_onMoveTableauCardToCompleted;
        private Action m_onUndoTableauCardFromCompleted;

        public TableauViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView)
        {
            // Gives a pile index from 0 to 6, because the tableau values are consecutive in the
            // enum. For example, thirdPileInTableau minus firstPileInTableau is 2.
            m_index = m_position - PositionInfo.Position.firstPileInTableau;
            m_onMoveCardBackCompleted = () =>
            {
                ObjectHavingNotifyEvent.notify(EventWithouParameters<EventGameBoardResolved>.acquire());
            };
            // Moves of a talon or tableau card post a step event that names which part finished.
            // Card-back, foundation and undo moves post EventGameBoardResolved instead.
            m_onMoveThirdTalonCardToCompleted = () =>
            {
                EventMoveThirdTalonCardToCompleted.Step step = EventMoveThirdTalonCardToCompleted.Step.moveThirdTalonCardCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveThirdTalonCardToCompleted, EventMoveThirdTalonCardToCompleted.Step>.acquire(step));
            };
            m_onMoveFoundationToCompleted = () =>
            {
                ObjectHavingNotifyEvent.notify(EventWithouParameters<EventGameBoardResolved>.acquire());
            };
            m_onMoveTableauCardToCompleted = () =>
            {
                EventMoveTableauCardToCompleted.Step step = EventMoveTableauCardToCompleted.Step.moveTableauCardCompleted;
                ObjectHavingNotifyEvent.notify(EventOneEnum<EventMoveTableauCardToCompleted, EventMoveTableauCardToCompleted.Step>.acquire(step));
            };
            m_onUndoTableauCardFromCompleted = () =>
            {
                ObjectHavingNotifyEvent.notify(EventWithouParameters<EventGameBoardResolved>.acquire());
            };
        }

        public sealed override PositionPanel positionPanel
        {
            get
            {
                return m_gameBoardView.myTableau[m_index];
            }
        }

        public sealed override List<CardView> cardViewList
        {
            get
            {
                return m_gameBoardView.tableau[m_index];
            }
        }

        /// <summary>
        /// Builds a rectangle in the local space of cardView. It runs from cardView's top-left
        /// corner to the bottom-right corner of the pile's last card, so the halo covers the whole
        /// run from cardView down.
        /// </summary>
        public sealed override Rect getHaloRect(CardView cardView)
        {
            RectTransform firstRectTransform = cardView.rectTransform;
            RectTransform lastRectTransform = lastCardView.rectTransform;

            Vector2 blPoint = new Vector2(firstRectTransform.rect.xMin, firstRectTransform.rect.yMax);
            // The last card's bottom-right corner is taken into world space and back into
            // cardView's space, so both corners are in one frame.
            Vector2 trPoint = firstRectTransform.InverseTransformPoint(lastRectTransform.TransformPoint(new Vector2(lastRectTransform.rect.xMax, lastRectTransform.rect.yMin)));
            // The height is top minus bottom. For example, corners at y 50 and y -150 give a
            // rectangle at y -150 with height 200.
            return new Rect(blPoint.x, trPoint.y, trPoint.x - blPoint.x, blPoint.y - trPoint.y);
        }

        public sealed override void moveCardBack(CardView cardView)
        {
            // Count minus the index is the length of the run from cardView to the end. For
            // example, cardView at index 3 in a 7-card pile moves 4 cards.
            int index = cardViewList.IndexOf(cardView);
            moveCardTo(cardViewList.Count - index, m_onMoveCardBackCompleted, null);
        }

        protected sealed override void moveThirdTalonCardTo(Action moveRestOfTalon)
        {
            // moveRestOfTalon starts after this move's returned time multiplied by
            // timeCoefficientTalonMove. Its start is therefore tied to how long this card takes to
            // move.
            float time = moveCardTo(CARD_VIEWS_MOVED_COUNT_FOR_LAST_ONE, m_onMoveThirdTalonCardToCompleted, null);
            if (moveRestOfTalon != null)
            {
                LeanTween.delayedCall(time * TableManager.instance.getClientParamsItem().timeCoefficientTalonMove, moveRestOfTalon);
            }
        }

        public sealed override void moveFoundationTo()
        {
            moveCardTo(CARD_VIEWS_MOVED_COUNT_FOR_LAST_ONE, m_onMoveFoundationToCompleted, null);
        }

        protected sealed override void moveTableauCardTo(int cardViewsMovedCount, Action flipOverTableauCard)
        {
            float time = moveCardTo(cardViewsMovedCount, m_onMoveTableauCardToCompleted, null);
            if (flipOverTableauCard != null)
            {
                // The flip callback is scheduled the same way, scaled by
                // timeCoefficientTableauFlipOver.
                LeanTween.delayedCall(time * TableManager.instance.getClientParamsItem().timeCoefficientTableauFlipOver, flipOverTableauCard);
            }
        }

        public sealed override void cardPositionChanged(CardView cardView)
        {

        }

        public sealed override void populateOverlappingPosition(CardView cardView, Dictionary<PositionInfo.Position, float> overlappingPosition)
        {
            // Compares the dragged run, from cardView to its last card, against this pile's
            // rectangle. If they overlap, it records the overlapping area under this pile's
            // position. A pile with no overlap leaves the dictionary untouched.
            CardView lastCardOfOneCardAssembly = PositionViewHelper.getLastCardView(cardView);
            Rect totalRect = getTotalRect(cardView.rectTransform, lastCardOfOneCardAssembly.rectTransform);
            Rect positionRect = getPositionRect(cardView);
            if (totalRect.Overlaps(positionRect))
            {
                // The intersection takes the larger minimums and the smaller maximums. For
                // example, x ranges 0..100 and 60..160 give 60..100, a width of 40.
                Rect intersectRect = new Rect();
                intersectRect.xMin = Mathf.Max(totalRect.xMin, positionRect.xMin);
                intersectRect.xMax = Mathf.Min(totalRect.xMax, positionRect.xMax);
                intersectRect.yMin = Mathf.Max(totalRect.yMin, positionRect.yMin);
                intersectRect.yMax = Mathf.Min(totalRect.yMax, positionRect.yMax);
                overlappingPosition[m_position] = Mathf.Abs(intersectRect.width * intersectRect.height);
            }
        }

        public sealed override void playHintOfOneOperation(PositionInfo.Position to, CardView cardView)
        {
            PositionViewHelper helper = PositionViewHelper.get(to);
            // A hint to a foundation is handed to the shared foundation code. Any other
            // destination gets a ghost copy of the whole run.
            if (helper.isPositionInFoundations)
            {
                playHintToFoundation(helper, cardView);
            }
            else
            {
                // Builds a ghost copy of each card from the hinted card to the bottom of
                // the pile. Each copy is chained under the previous one at face-up spacing to
                // mirror the real run.
                int index = cardViewList.IndexOf(cardView);
                List<CardView> hintCardViewList = new List<CardView>();
                for (int i = index; i < cardViewList.Count; ++i)
                {
                    CardView tableauCardView = cardViewList[i];
                    CardView hintCardView = Utils.instance.cardPool.getHintCardView(tableauCardView.model);
                    hintCardViewList.Add(hintCardView);
                    hintCardView.setUpFaceUp(false, null);
                    // The first ghost sits on the real card with zero offset. Each later ghost
                    // hangs off the previous ghost, which is at list entry i - index - 1. For
                    // example, with index 4, i = 6 attaches to entry 1.
                    if (i == index)
                    {
                        HelperFunctions.attachCard(hintCardView, cardView, 0.0f);
                    }
                    else
                    {
                        HelperFunctions.attachCard(hintCardView, hintCardViewList[i - index - 1], Utils.instance.cardPool.cardTheme.intervalBetweenFacedUpCards);
                    }
                }
                GameBoardManager.instance.hintHelper.setHintCardViewList(hintCardViewList);

                // The halo is measured on the real run and placed relative to the first ghost.
                // That works because the first ghost was attached to the real card with zero
                // offset.
                Rect haloRect = getHaloRect(cardView);
                m_hintToTableauCallback.setData(hintCardViewList, to);
                m_gameBoardView.hintHaloView.fadeIn(hintCardViewList[0].transform, haloRect, m_hintToTableauCallback.result);
            }
        }

        /// <summary>
        /// Unlike the forward moves, an undo passes a card to flip. moveCardTo calls
        /// setUpFaceUp(true) on that card and delays the move by the full flip time.
        /// </summary>
        public void undoTableauCardFrom(int cardViewsMovedCount, CardView flipOverTableauCard)
        {
            moveCardTo(cardViewsMovedCount, m_onUndoTableauCardFromCompleted, flipOverTableauCard);
        }

        private float moveCardTo(int cardViewsMovedCount, Action onMoveCompleted, CardView flipOverTableauCard)
        {
            // The moved run is the last cardViewsMovedCount cards, and the count must be from 1 to
            // Count. A larger count makes GetRange throw, and zero gives an empty run whose [0]
            // throws.
            List<CardView> moveCardViewList = cardViewList.GetRange(cardViewList.Count - cardViewsMovedCount, cardViewsMovedCount);
            CardView movedCardView = moveCardViewList[0];

            PositionPanel target = null;
            float intervalBetweenFacedDownCards = Utils.instance.cardPool.cardTheme.intervalBetweenFacedDownCards;
            float intervalBetweenFacedUpCards = Utils.instance.cardPool.cardTheme.intervalBetweenFacedUpCards;
            float deltaY = 0.0f;
            // When the whole pile moves, the target is the empty panel with no offset. Otherwise
            // the target is the card just above the run, offset by face-up or face-down spacing
            // depending on that card's state. For example, moving 2 of 5 cards targets index 2.
            if (cardViewList.Count == cardViewsMovedCount)
            {
                target = positionPanel;
            }
            else
            {
                CardView card = cardViewList[cardViewList.Count - cardViewsMovedCount - 1];
                target = card;
                deltaY = card.model.faceUp ? intervalBetweenFacedUpCards : intervalBetweenFacedDownCards;
            }

            float delayTime = 0.0f;
            if (flipOverTableauCard != null)
            {
                flipOverTableauCard.setUpFaceUp(true, null);
                // The delay is the front flip time plus the back flip time, and it is passed to
                // moveCard as the delay.
                delayTime = TableManager.instance.getClientParamsItem().cardFrontFlipOverTime + TableManager.instance.getClientParamsItem().cardBackFlipOverTime;
            }

            // Returns moveCard's time, which callers multiply to schedule their follow-up actions.
            return PositionViewHelper.moveCard(movedCardView, target, deltaY, 0.0f, delayTime, onMoveCompleted);
        }

        /// <summary>
        /// Returns this pile's drop rectangle in world space. The empty panel's rectangle is used
        /// when the pile is empty and the card comes from elsewhere, or when the card is this
        /// pile's only card.
        /// </summary>
        private Rect getPositionRect(CardView cardView)
        {
            PositionInfo positionInfo = cardView.positionInfo;
            PositionInfo.Position position = positionInfo.position;
            if ((position != m_position && cardViewList.Count == 0) || (position == m_position && cardViewList.Count == 1))
            {
                return HelperFunctions.getRectInWorldSpace(positionPanel.rectTransform);
            }
            CardView firstCardView = cardViewList[0];
            RectTransform firstRectTransform = firstCardView.rectTransform;
            // When the card's position is this pile, the second-to-last card is the bottom of the
            // rectangle, so the last card is left out. For example, a 6-card pile ends the
            // rectangle at index 4.
            CardView lastCardView = position == m_position ? cardViewList[cardViewList.Count - 2] : this.lastCardView;
            RectTransform lastRectTransform = lastCardView.rectTransform;
            return getTotalRect(firstRectTransform, lastRectTransform);
        }

        /// <summary>
        /// Both corners go into world space. The minimum takes x from the top card's left edge and
        /// y from the bottom card's bottom edge, and the maximum takes the reverse, so the
        /// rectangle spans the whole vertical stack.
        /// </summary>
        private Rect getTotalRect(RectTransform topRectTransform, RectTransform bottomRectTransform)
        {
            Vector2 blPoint = topRectTransform.TransformPoint(new Vector2(topRectTransform.rect.xMin, topRectTransform.rect.yMax));
            Vector2 trPoint = bottomRectTransform.TransformPoint(new Vector2(bottomRectTransform.rect.xMax, bottomRectTransform.rect.yMin));
            return new Rect()
            {
                min = new Vector2(blPoint.x, trPoint.y),
                max = new Vector2(trPoint.x, blPoint.y)
            };
        }
    }
}
