/*
 * Turns a click or a drag on a card, or an input with no card view, into a board move. create
 * picks one of five shared static handlers by the card's position and re-initialises it. handle
 * then runs resolve, which asks the click or drag helper for a target among the matched
 * foundations and tableau piles, and sends tweening data. After that it either calls the
 * subclass's updateData to change the model or lets the helper handle the case with no target.
 * Because the handlers are static, m_cardView, m_targetPosition and m_resolved only describe the
 * most recent call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public abstract class InputHandler : ObjectHavingNotifyEvent {
        /// <summary>
        /// This is a per-input-type strategy: needResolve decides whether matching runs at all, and
        /// resolveTargetPosition returns null when no matched position suits.
        /// </summary>
        protected abstract class InputTypeHelper : ObjectHavingNotifyEvent {
            public abstract bool needResolve(CardView cardView);
            public abstract void handleWithoutTarget(CardView cardView);
            public abstract PositionInfo.Position? resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau);
        }

        protected class ClickHelper : InputTypeHelper {
            public ClickHelper() : base() {
            }

            public override bool needResolve(CardView cardView) {
                return true;
            }

            /// <summary>
            /// A click that finds no target only raises this event; the model is not changed.
            /// </summary>
            public override void handleWithoutTarget(CardView cardView) {
                notify(EventOneObject<EventNoMatchedPositionFound, CardView>.acquire(cardView));
            }

            public override PositionInfo.Position? resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau) {
                PositionInfo.Position? targetPosition = null;

                // Foundations take priority, and the first matched one is used. Among tableau
                // piles, one is drawn with getNextRandom over the match count, so repeated clicks
                // can choose different piles.
                if (matchedFoundations.Count > 0) {
                    targetPosition = matchedFoundations[0];
                } else if (matchedTableau.Count > 0) {
                    targetPosition = matchedTableau[SingletonBase<Utils>.instance.getNextRandom(matchedTableau.Count)];
                }

                return targetPosition;
            }
        }

        protected class DragHelper : InputTypeHelper {
            /// <summary>
            /// Holds the overlap area for each position. Listeners of
            /// EventPopulateOverlappingPosition refill it on every needResolve, and
            /// getPositionHavingMaxOverlappingArea reads it.
            /// </summary>
            Dictionary<PositionInfo.Position, float> m_overlappingPosition = new Dictionary<PositionInfo.Position, float>();

            public DragHelper() : base() {
            }

            public override bool needResolve(CardView cardView) {
                // The map is cleared first so that areas from an earlier drag do not leak into
                // this one. A drag that overlaps nothing skips matching, keeps a null target and
                // ends in handleWithoutTarget, which raises EventMoveCardBack.
                m_overlappingPosition.Clear();
                notify(EventTwoObjects<EventPopulateOverlappingPosition, CardView, Dictionary<PositionInfo.Position, float>>.acquire(cardView, m_overlappingPosition));

                return m_overlappingPosition.Count > 0;
            }

            public override void handleWithoutTarget(CardView cardView) {
                notify(EventOneObject<EventMoveCardBack, CardView>.acquire(cardView));
            }

            public override PositionInfo.Position? resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau) {

                // Foundations are tried on their own first; tableau piles count only when no
                // matched foundation has any recorded overlap.
                List<List<PositionInfo.Position>> positionInfoLists = new List<List<PositionInfo.Position>> { matchedFoundations };
                PositionInfo.Position? maxArePosition;
                if ((maxArePosition = getPositionHavingMaxOverlappingArea(positionInfoLists)) != null) {
                    return maxArePosition;
                }

                positionInfoLists = new List<List<PositionInfo.Position>> { matchedTableau };
                return getPositionHavingMaxOverlappingArea(positionInfoLists);
            }

            /// <summary>
            /// Scans the lists in order and keeps only a strictly larger area. Ties therefore go to
            /// the earlier position, and a position with zero area, or absent from the map, is
            /// never chosen. For example, matched positions A with 0.3 and B with 0.5 return B;
            /// when nothing qualifies the result is null.
            /// </summary>
            protected PositionInfo.Position? getPositionHavingMaxOverlappingArea(List<List<PositionInfo.Position>> positionsList) {
                PositionInfo.Position? targetPosition = null;
                float maxArea = 0f;
                for (int i = 0; i < positionsList.Count; ++i) {
                    List<PositionInfo.Position> positions = positionsList[i];
                    for (int j = 0; j < positions.Count; ++j) {
                        PositionInfo.Position position = positions[j];
                        if (m_overlappingPosition.ContainsKey(position) && m_overlappingPosition[position] > maxArea) {
                            maxArea = m_overlappingPosition[position];
                            targetPosition = position;
                        }
                    }
                }

                return targetPosition;
            }
        }

        public enum InputType {
            click, drag
        }

        protected CardView m_cardView;
        /// <summary>
        /// Null means no target, and handle then calls handleWithoutTarget instead of updateData.
        /// </summary>
        protected PositionInfo.Position? m_targetPosition;
        protected InputTypeHelper m_inputTypeHelper;
        protected ClickHelper m_clickHelper;
        protected DragHelper m_dragHelper;

        /// <summary>
        /// Set true on every use so that handlers whose resolve never sets it still go on to handle.
        /// </summary>
        protected bool m_resolved = true;

        /// <summary>
        /// These match buffers are reused and cleared in resolve before each getMatchedPositions
        /// call.
        /// </summary>
        List<PositionInfo.Position> m_matchedFoundations = new List<PositionInfo.Position>();
        List<PositionInfo.Position> m_matchedTableau = new List<PositionInfo.Position>();

        /// <summary>
        /// Applies the move to the model; it is only called when m_targetPosition has a value.
        /// </summary>
        protected abstract void updateData();

        protected InputHandler() {
        }

        public CardView cardView {
            get {
                return m_cardView;
            }
        }

        /// <summary>
        /// The handlers are shared statics, so the card, target and resolved flag must be reset on every use.
        /// </summary>
        void initialize(InputType inputType, CardView aCardView) {
            m_cardView = aCardView;
            m_targetPosition = null;
            m_resolved = true;

            setInputType(inputType);
        }

        void setInputType(InputType inputType) {
            switch (inputType) {
            case InputType.click:
                m_inputTypeHelper = m_clickHelper;
                break;
            case InputType.drag:
                m_inputTypeHelper = m_dragHelper;
                break;
            default:
                m_inputTypeHelper = null;
                break;
            }
        }

        /// <summary>
        /// A refused resolve, such as a face-down tableau card or a talon card outside the third
        /// slot, ends handling silently: no tweening event is sent and no fallback runs.
        /// </summary>
        public void handle() {
            resolve();
            if (!m_resolved) {
                return;
            }

            // Tweening data goes out before the model changes. The target is null when there is no
            // target, and the flag is false here, while the undo handlers pass true.
            notify(EventOneNullableAndOneBool<EventSetTweeningData, PositionInfo.Position>.acquire(m_targetPosition, false));

            if (m_targetPosition == null) {
                m_inputTypeHelper.handleWithoutTarget(m_cardView);
            } else {
                updateData();
            }
        }

        protected virtual void resolve() {
            // Matching runs only when the helper asks for it: always for a click, and for a drag
            // only when something overlaps. canResolve lets a subclass refuse by source position
            // before any matching happens.
            if (m_inputTypeHelper.needResolve(m_cardView)) {
                PositionInfo.Position from = m_cardView.positionInfo.position;
                m_resolved = canResolve(from);
                if (!m_resolved) {
                    return;
                }

                CardModel cardModel = m_cardView.model;
                m_matchedFoundations.Clear();
                m_matchedTableau.Clear();
                HelperFunctions.getMatchedPositions(cardModel, m_matchedFoundations, m_matchedTableau);

                resolveTargetPosition(m_matchedFoundations, m_matchedTableau);
            }
        }

        protected virtual bool canResolve(PositionInfo.Position position) {
            return true;
        }

        protected void resolveTargetPosition(List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau) {
            m_targetPosition = m_inputTypeHelper.resolveTargetPosition(matchedFoundations, matchedTableau);
        }

        public static InputHandler createForClick(CardView cardView) {
            return create(InputType.click, cardView);
        }

        public static InputHandler createForDrag(CardView cardView) {
            return create(InputType.drag, cardView);
        }

        /// <summary>
        /// A null aCardView is treated as the stock position and gets the stock panel handler.
        /// Positions without a handler return null, and nothing is initialised for them.
        /// </summary>
        static InputHandler create(InputType inputType, CardView aCardView) {
            InputHandler inputHandler = null;

            PositionInfo.Position position = PositionInfo.Position.stock;
            if (aCardView != null) {
                position = aCardView.positionInfo.position;
            }

            switch (position) {
            case PositionInfo.Position.firstFoundation:
            case PositionInfo.Position.secondFoundation:
            case PositionInfo.Position.thirdFoundation:
            case PositionInfo.Position.fourthFoundation:
                inputHandler = m_foundationCardInputHandler;
                break;
            case PositionInfo.Position.stock:
                if (aCardView == null) {
                    inputHandler = m_stockPanelInputHandler;
                } else {
                    inputHandler = m_stockCardInputHandler;
                }
                break;
            case PositionInfo.Position.firstTalon:
            case PositionInfo.Position.secondTalon:
            case PositionInfo.Position.thirdTalon:
                inputHandler = m_talonCardInputHandler;
                break;
            case PositionInfo.Position.firstPileInTableau:
            case PositionInfo.Position.secondPileInTableau:
            case PositionInfo.Position.thirdPileInTableau:
            case PositionInfo.Position.fourthPileInTableau:
            case PositionInfo.Position.fifthPileInTableau:
            case PositionInfo.Position.sixthPileInTableau:
            case PositionInfo.Position.seventhPileInTableau:
                inputHandler = m_tableauCardInputHandler;
                break;
            default:
                inputHandler = null;
                break;
            }

            // Only a handler that was found is re-initialised, so callers must check the result
            // for null.
            if (inputHandler != null) {
                inputHandler.initialize(inputType, aCardView);
            }

            return inputHandler;
        }

        /// <summary>
        /// There is one shared instance for each kind of handler, created once by the static field
        /// initialisers. Each create call overwrites its per-input state.
        /// </summary>
        static FoundationCardInputHandler m_foundationCardInputHandler = new FoundationCardInputHandler();
        static StockPanelInputHandler m_stockPanelInputHandler = new StockPanelInputHandler();
        static StockCardInputHandler m_stockCardInputHandler = new StockCardInputHandler();
        static TalonCardInputHandler m_talonCardInputHandler = new TalonCardInputHandler();
        static TableauCardInputHandler m_tableauCardInputHandler = new TableauCardInputHandler();
    }
}
