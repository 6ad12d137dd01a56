/*
 * Gives each board position a helper that animates the CardViews held there. It moves cards
 * between positions for collection operations and plays hints in which a copy of a card gets a
 * halo, slides to its target, rests, and is then hidden. A static registry filled by
 * create(GameBoardView) holds one helper per PositionInfo.Position value, and get only works after
 * that call. The nested callback classes build their delegates once and take per-use data just
 * before each animation, so starting a second animation of the same kind overwrites the data of
 * the first. Progress is reported as events through notify.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    public abstract class PositionViewHelper : PositionHelperBase
    {
        /// <summary>
        /// Panel that cards at this position are laid out on; other helpers use it as a move
        /// target.
        /// </summary>
        public abstract PositionPanel positionPanel { get; }

        /// <summary>
        /// Live list of the card views at this position. playCollectionOfOneOperation adds to and
        /// removes from it directly, so an override must return the board's own list.
        /// </summary>
        public abstract List<CardView> cardViewList { get; }

        /// <summary>
        /// Each helper owns its own hint, flip and talon callback objects, all bound to the same
        /// board view.
        /// </summary>
        protected PositionViewHelper(PositionInfo.Position position, GameBoardView gameBoardView)
            : base(position)
        {
            m_gameBoardView = gameBoardView;
            m_hintToFoundationCallback = new HintToFoundationCallback(m_gameBoardView);
            m_hintToTableauCallback = new HintToTableauCallback(m_gameBoardView);
            m_flipOverTableauCard = new FlipOverTableauCard(gameBoardView);
            m_moveRestOfTalon = new MoveRestOfTalon(gameBoardView);
        }

        /// <summary>
        /// Top card of this position, or null when the list is empty.
        /// </summary>
        public virtual CardView lastCardView
        {
            get
            {
                return (cardViewList.Count == 0) ? null : cardViewList[cardViewList.Count - 1];
            }
        }

        /// <summary>
        /// By default the halo covers the card's own rect; StockViewHelper overrides this to return
        /// Rect.zero.
        /// </summary>
        public virtual Rect getHaloRect(CardView cardView)
        {
            return cardView.rectTransform.rect;
        }

        public abstract void moveCardBack(CardView cardView);

        /// <summary>
        /// Hands the subclass an action that shifts the third talon's last two cards forward and
        /// then notifies moveRestOfTalonCompleted.
        /// </summary>
        public void moveThirdTalonCardTo()
        {
            moveThirdTalonCardTo(m_moveRestOfTalon.result());
        }

        protected abstract void moveThirdTalonCardTo(Action moveRestOfTalon);

        public abstract void moveFoundationTo();

        /// <summary>
        /// Records the pile whose new last card gets flipped face up when the passed action runs.
        /// If that pile is empty at that point, the completion step is notified at once.
        /// </summary>
        public void moveTableauCardTo(PositionInfo.Position oneTableau, int cardViewsMovedCount)
        {
            m_flipOverTableauCard.setPosition(oneTableau);
            moveTableauCardTo(cardViewsMovedCount, m_flipOverTableauCard.result);
        }

        protected abstract void moveTableauCardTo(int cardViewsMovedCount, Action flipOverTableauCard);

        public abstract void cardPositionChanged(CardView cardView);

        public abstract void populateOverlappingPosition(CardView cardView, Dictionary<PositionInfo.Position, float> overlappingPosition);

        /// <summary>
        /// Updates both positions' lists before the animation starts, so during the move the card
        /// already counts as part of its destination. List.Remove does nothing if the card is not
        /// in this position's list.
        /// </summary>
        public void playCollectionOfOneOperation(CardOperationModel cardOperation)
        {
            CardView cardView = SingletonBase<Utils>.instance.cardPool.getCardView(cardOperation.cardModel);
            cardViewList.Remove(cardView);
            var positionViewHelper = get(cardOperation.to);
            positionViewHelper.cardViewList.Add(cardView);

            playCollectionOfOneOperation(positionViewHelper.positionPanel, cardView);
        }

        /// <summary>
        /// Default move: the duration comes from distance and speed, with no offset, minimum time
        /// or delay. When the move finishes, EventCollectionOperationCompleted is broadcast.
        /// </summary>
        protected virtual void playCollectionOfOneOperation(PositionPanel to, CardView cardView)
        {
            moveCard(cardView, to, 0, 0, 0, m_sendEventCollectionOperationCompleted);
        }

        public abstract void playHintOfOneOperation(PositionInfo.Position to, CardView cardView);

        /// <summary>
        /// Hint toward a foundation: a hint copy of the card is registered with hintHelper and
        /// placed over the real card. The halo fades in there, and then the copy slides to the
        /// foundation panel of positionViewHelper.
        /// </summary>
        protected void playHintToFoundation(PositionViewHelper positionViewHelper, CardView cardView)
        {
            CardView hintCardView = SingletonBase<Utils>.instance.cardPool.getHintCardView(cardView.model);

            SingletonBase<GameBoardManager>.instance.hintHelper.setHintCardViewList(hintCardView);

            hintCardView.setUpFaceUp(false);
            // The hint copy is attached over the real card, so the halo and the move
            // start from the card's current spot.
            HelperFunctions.attachCard(hintCardView, cardView);
            // The halo size comes from this helper's override applied to the real card, not to the
            // copy.
            Rect haloRect = getHaloRect(cardView);
            
            m_hintToFoundationCallback.setData(hintCardView, positionViewHelper.positionPanel);
            // When the fade-in ends, fadeIn invokes the callback's result, which starts the move.
            m_gameBoardView.hintHaloView.fadeIn(hintCardView.transform, haloRect, m_hintToFoundationCallback.result);
        }

        /// <summary>
        /// Drives a hint in fixed steps. When the fade-in completes, fadeInCompleted runs, and the
        /// subclass starts a move that ends in m_moveCompleted. Then the hint waits
        /// hintOperationStableTime, fades the halo out, hides the copies and sends
        /// EventHintOperationCompleted. The delegates are built once, so the same Action instances
        /// are passed every time.
        /// </summary>
        protected abstract class HintCallbackBase : ObjectHavingNotifyEvent
        {
            protected GameBoardView m_gameBoardView;

            public HintCallbackBase(GameBoardView gameBoardView)
            {
                m_gameBoardView = gameBoardView;
                m_fadeOutCompleted = delegate() {
                    fadeOutCompleted();
                } ;

                m_delayedMoveCompleted = delegate() {
                    moveCompleted();
                } ;

                m_moveCompleted = delegate() {
                    // The wait uses LeanTween.delayedCall, so the hint copy stays at its target
                    // for the configured time before the halo fades out.
                    LeanTween.delayedCall(SingletonBase<TableManager>.instance.getClientParamsItem().hintOperationStableTime, m_delayedMoveCompleted);
                } ;

                m_fadeInCompleted = delegate() {
                    fadeInCompleted();
                } ;
            }

            public Action result
            {
                get
                {
                    return m_fadeInCompleted;
                }
            }

            /// <summary>
            /// Subclasses must pass this as the completion of their move, or the rest of the chain
            /// never runs.
            /// </summary>
            protected Action m_moveCompleted;
            private Action m_fadeOutCompleted;
            private Action m_delayedMoveCompleted;
            private Action m_fadeInCompleted;

            /// <summary>
            /// setData fills exactly one of these two fields and clears the other; disposal handles
            /// either case.
            /// </summary>
            protected CardView m_hintCardView;
            protected List<CardView> m_hintCardViewList;
            
            private void moveCompleted()
            {
                m_gameBoardView.hintHaloView.fadeOut(m_fadeOutCompleted);
            }

            private void fadeOutCompleted()
            {
                disposeHintCardViews();
                notify(EventWithouParameters<EventHintOperationCompleted>.acquire());
            }

            private void disposeHintCardViews()
            {
                if (m_hintCardView != null)
                {
                    disposeHintCardView(m_hintCardView);
                }

                if (m_hintCardViewList != null)
                {
                    for (int i = 0; i < m_hintCardViewList.Count; i++)
                    {
                        disposeHintCardView(m_hintCardViewList[i]);
                    }
                }
            }

            /// <summary>
            /// Hint copies are detached and deactivated rather than destroyed.
            /// </summary>
            private void disposeHintCardView(CardView hintCardView)
            {
                HelperFunctions.detachCard(hintCardView);
                hintCardView.gameObject.SetActive(false);
            }

            protected abstract void fadeInCompleted();
        }

        protected class HintToFoundationCallback : HintCallbackBase
        {
            private PositionPanel m_target;

            public HintToFoundationCallback(GameBoardView gameBoardView)
                : base(gameBoardView)
            {
            }

            /// <summary>
            /// Sets up a single-card hint whose target is a foundation panel; call it before
            /// starting the fade-in.
            /// </summary>
            public void setData(CardView hintCardView, PositionPanel target)
            {
                m_hintCardView = hintCardView;
                m_hintCardViewList = null;
                m_target = target;
            }

            /// <summary>
            /// Moves the hint copy to the foundation panel at a speed-based duration.
            /// </summary>
            protected override void fadeInCompleted()
            {
                moveCard(m_hintCardView, m_target, 0, 0, 0, m_moveCompleted);
            }
        }

        protected class HintToTableauCallback : HintCallbackBase
        {
            private PositionInfo.Position m_to;

            public HintToTableauCallback(GameBoardView gameBoardView)
                : base(gameBoardView)
            {
            }

            /// <summary>
            /// List overload for a hint that moves several cards; clears the single-card field.
            /// </summary>
            public void setData(List<CardView> hintCardViewList, PositionInfo.Position to)
            {
                m_hintCardView = null;
                m_hintCardViewList = hintCardViewList;
                m_to = to;
            }

            public void setData(CardView hintCardView, PositionInfo.Position to)
            {
                m_hintCardView = hintCardView;
                m_hintCardViewList = null;
                m_to = to;
            }

            /// <summary>
            /// Picks the drop point in the target pile when the fade-in ends, so it reflects the
            /// pile as it is at that moment.
            /// </summary>
            protected override void fadeInCompleted()
            {
                PositionPanel target = null;
                float deltaY = 0;

                // Index is the pile's enum value minus firstPileInTableau, so the tableau
                // positions must be consecutive enum values; for example, firstPileInTableau maps
                // to index 0.
                var tableauList = m_gameBoardView.tableau[(int)m_to - (int)PositionInfo.Position.firstPileInTableau];
                // An empty pile's target is its panel with no offset. Otherwise the target is the
                // pile's last element, offset by the face-up card spacing so the copy lands as the
                // next card.
                if (tableauList.Count == 0)
                {
                    target = m_gameBoardView.myTableau[(int)m_to - (int)PositionInfo.Position.firstPileInTableau];
                }
                else
                {
                    target = tableauList[tableauList.Count - 1];
                    deltaY = SingletonBase<Utils>.instance.cardPool.cardTheme.intervalBetweenFacedUpCards;
                }

                CardView cardView = null;
                if (m_hintCardView != null)
                {
                    cardView = m_hintCardView;
                }
                else
                {
                    // In the list case only the first copy is passed to moveCard.
                    cardView = m_hintCardViewList[0];
                }

                moveCard(cardView, target, deltaY, 0, 0, m_moveCompleted);
            }
        }

        /// <summary>
        /// Pooled action that flips one card face up. acquire pops a released instance or creates a
        /// new one, then binds the card. When the flip completes, the instance pushes itself back
        /// onto the pool, which is static and shared by every helper.
        /// </summary>
        protected class FaceUpAction
        {
            private static Stack<FaceUpAction> m_data = new Stack<FaceUpAction>();

            private CardView m_cardView;

            private Action m_faceUp;
            private Action m_onFlipOverCompleted;

            public FaceUpAction()
            {
                m_faceUp = delegate()
                {
                    faceUp();
                };

                m_onFlipOverCompleted = delegate()
                {
                    release();
                };
            }

            public Action result
            {
                get
                {
                    return m_faceUp;
                }
            }

            private void setCardView(CardView cardView)
            {
                m_cardView = cardView;
            }
            
            private void faceUp()
            {
                m_cardView.setUpFaceUp(true, m_onFlipOverCompleted);
            }

            /// <summary>
            /// If the pool is empty a new instance is built; otherwise the most recently released
            /// one is reused.
            /// </summary>
            public static FaceUpAction acquire(CardView cardView)
            {
                FaceUpAction result = null;
                if (m_data.Count == 0)
                {
                    result = new FaceUpAction();
                }
                else
                {
                    result = m_data.Pop();
                }

                result.setCardView(cardView);

                return result;
            }

            public void release()
            {
                m_data.Push(this);
            }
        }

        /// <summary>
        /// Flips the last card of a recorded tableau pile face up and reports
        /// flipOverTableauCardCompleted. If no position is set, it returns without flipping or
        /// notifying anything.
        /// </summary>
        protected class FlipOverTableauCard : ObjectHavingNotifyEvent
        {
            public FlipOverTableauCard(GameBoardView gameBoardView)
            {
                m_gameBoardView = gameBoardView;

                m_onFlipOverCompleted = delegate() {
                    var step = EventMoveTableauCardToCompleted.Step.flipOverTableauCardCompleted;
                    notify(EventOneEnum<EventMoveTableauCardToCompleted, EventMoveTableauCardToCompleted.Step>.acquire(step));
                };

                m_flipOverTableauCard = delegate()
                {
                    flipOverTableauCard();
                };
            }

            public void setPosition(PositionInfo.Position? position)
            {
                m_position = position;
            }

            public Action result
            {
                get
                {
                    return m_flipOverTableauCard;
                }
            }

            private void flipOverTableauCard()
            {
                if (m_position == null)
                {
                    return;
                }

                // Reads the pile when the action runs, not when the position was set.
                CardView cardView = m_gameBoardView.getLastCardViewAtPosition(m_position.Value);
                // An empty pile has nothing to flip, so completion is reported right away and
                // listeners still get the step.
                if (cardView == null)
                {
                    m_onFlipOverCompleted();
                }
                else
                {
                    cardView.setUpFaceUp(true, m_onFlipOverCompleted);
                }
            }

            private GameBoardView m_gameBoardView;
            private Action m_onFlipOverCompleted;
            private Action m_flipOverTableauCard;
            /// <summary>
            /// Nullable only through setPosition's signature; moveTableauCardTo always passes a
            /// value.
            /// </summary>
            private PositionInfo.Position? m_position;
        }

        /// <summary>
        /// Wraps the third talon's moveLastTwoCardsForwards as a reusable action that notifies
        /// moveRestOfTalonCompleted when done.
        /// </summary>
        protected class MoveRestOfTalon : ObjectHavingNotifyEvent
        {
            public MoveRestOfTalon(GameBoardView gameBoardView)
            {
                m_gameBoardView = gameBoardView;

                m_onMoveRestOfTalonCompleted = delegate() {
                    var step = EventMoveThirdTalonCardToCompleted.Step.moveRestOfTalonCompleted;
                    notify(EventOneEnum<EventMoveThirdTalonCardToCompleted, EventMoveThirdTalonCardToCompleted.Step>.acquire(step));
                };

                m_moveRestOfTalon = delegate()
                {
                    // The helper registered for thirdTalon is expected to be a
                    // ThirdTalonViewHelper; create always registers one there.
                    ThirdTalonViewHelper thirdTalonViewHelper = m_gameBoardView.getPositionViewHelper(PositionInfo.Position.thirdTalon) as ThirdTalonViewHelper;
                    thirdTalonViewHelper.moveLastTwoCardsForwards(m_onMoveRestOfTalonCompleted);
                };
            }

            public Action result()
            {
                return m_moveRestOfTalon;
            }

            private GameBoardView m_gameBoardView;
            private Action m_onMoveRestOfTalonCompleted;
            private Action m_moveRestOfTalon;
        }

        /// <summary>
        /// Builds a helper for every PositionInfo.Position value and stores each one under its
        /// position. Calling this again replaces all entries with helpers bound to the new board
        /// view.
        /// </summary>
        public static void create(GameBoardView gameBoardView)
        {
            var enumValues = Enum.GetValues(typeof(PositionInfo.Position));
            for (int i = 0; i < enumValues.Length; i ++)
            {
                var position = HelperFunctions.toEnum<PositionInfo.Position>(enumValues.GetValue(i));
                m_fromPositionToViewHelper[position] = create(position, gameBoardView);
            }
        }

        public static PositionViewHelper get(PositionInfo.Position position)
        {
            // The Dictionary indexer throws KeyNotFoundException for a position that was never
            // added, such as when create has not run.
            return m_fromPositionToViewHelper[position];
        }

        /// <summary>
        /// Static registry shared by all helpers; it holds one entry per position after create.
        /// </summary>
        private static Dictionary<PositionInfo.Position, PositionViewHelper> m_fromPositionToViewHelper = new Dictionary<PositionInfo.Position, PositionViewHelper>();
        
        private static PositionViewHelper create(PositionInfo.Position position, GameBoardView gameBoardView)
        {
            PositionViewHelper result = null;

            // Any enum value not listed below falls to the default case and is stored as null.
            switch (position)
            {
                case PositionInfo.Position.firstFoundation:
                {
                    result = new FirstFoundationViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.secondFoundation:
                {
                    result = new SecondFoundationViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.thirdFoundation:
                {
                    result = new ThirdFoundationViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.fourthFoundation:
                {
                    result = new FourthFoundationViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.firstTalon:
                {
                    result = new FirstTalonViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.secondTalon:
                {
                    result = new SecondTalonViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.thirdTalon:
                {
                    result = new ThirdTalonViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.stock:
                {
                    result = new StockViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.firstPileInTableau:
                {
                    result = new FirstPileInTableauViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.secondPileInTableau:
                {
                    result = new SecondPileInTableauViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.thirdPileInTableau:
                {
                    result = new ThirdPileInTableauViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.fourthPileInTableau:
                {
                    result = new FourthPileInTableauViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.fifthPileInTableau:
                {
                    result = new FifthPileInTableauViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.sixthPileInTableau:
                {
                    result = new SixthPileInTableauViewHelper(position, gameBoardView);
                    break;
                }

                case PositionInfo.Position.seventhPileInTableau:
                {
                    result = new SeventhPileInTableauViewHelper(position, gameBoardView);
                    break;
                }

                default:
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the total time the move takes. The duration is the distance from the card's
        /// current position to the target point of positionPanel plus deltaY, divided by
        /// cardMoveSpeed, and it is raised to minMoveTime if shorter. For example, a distance of 6
        /// at speed 12 gives 0.5, and with minMoveTime 0.8 it becomes 0.8. A delay of 0.2 then
        /// makes the return value 1.0.
        /// </summary>
        protected static float moveCard(CardView cardView, PositionPanel positionPanel, float deltaY, float minMoveTime, float delayTime, Action onMoveCompleted)
        {
            var distance = Vector2.Distance(HelperFunctions.getCardPosition(positionPanel, deltaY), cardView.transform.position);
            float moveTime = distance / SingletonBase<TableManager>.instance.getClientParamsItem().cardMoveSpeed;
            moveTime = Mathf.Max(moveTime, minMoveTime);
            var lt = HelperFunctions.moveCard(cardView, positionPanel, moveTime, deltaY, onMoveCompleted);
            // A delay is only applied when it is non-zero, and it is added to the returned time so
            // callers can chain after the full move.
            if (Mathf.Abs(delayTime) > float.Epsilon)
            {
                lt.setDelay(delayTime);
                moveTime += delayTime;
            }

            return moveTime;
        }

        /// <summary>
        /// Shared completion action that broadcasts EventCollectionOperationCompleted; it is used
        /// by the default collection move and by the stock's flip-then-move.
        /// </summary>
        protected static Action m_sendEventCollectionOperationCompleted = delegate()
        {
            ObjectHavingNotifyEvent.notify(EventWithouParameters<EventCollectionOperationCompleted>.acquire());
        };

        /// <summary>
        /// True when the card is the top card of the position recorded on the card itself.
        /// </summary>
        protected static bool isLastCardView(CardView cardView)
        {
            return getLastCardView(cardView) == cardView;
        }

        protected static CardView getLastCardView(CardView cardView)
        {
            PositionViewHelper positionViewHelper = get(cardView.positionInfo.position);
            return positionViewHelper.lastCardView;
        }

        protected GameBoardView m_gameBoardView;

        protected HintToFoundationCallback m_hintToFoundationCallback;
        protected HintToTableauCallback m_hintToTableauCallback;

        /// <summary>
        /// Private because only moveTableauCardTo and moveThirdTalonCardTo set up and pass these.
        /// </summary>
        private FlipOverTableauCard m_flipOverTableauCard;
        private MoveRestOfTalon m_moveRestOfTalon;
    }
}
