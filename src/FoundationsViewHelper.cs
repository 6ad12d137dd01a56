/*
 * Animates cards onto one foundation pile, chosen by casting the position to an index into the
 * board view's foundation panels and card lists. Each move animates the last card view into the
 * panel with zero offsets and fires an event on completion. Card-back, foundation and undo moves
 * report the board resolved; talon and tableau moves report a completed step. Talon and tableau
 * moves also schedule a follow-up action after the move time scaled by a configured coefficient.
 * Hint, collection and position-change hooks do nothing for foundations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {

  public abstract class FoundationsViewHelper : PositionViewHelper {
    private const int CARD_VIEWS_MOVED_COUNT_FOR_LAST_ONE = 1;

    private int m_index;
    private Action m_moveCardBackCompleted;
    private Action m_moveThirdTalonCardToCompleted;
    private Action m_moveFoundationToCompleted;
    private Action m_moveTableauCardToCompleted;
    private Action m_undoFoundationCardFromCompleted;

    public FoundationsViewHelper(PositionInfo.Position position, GameBoardView gameBoardView) : base(position, gameBoardView) {
      // The enum's numeric value serves as the index, so foundation positions must number in the
      // same order as both board view arrays.
      m_index = (int)m_position;

      // Completion callbacks are built once here, so every move reuses the same delegate instead
      // of creating a new closure each time.
      m_moveCardBackCompleted = () =>
        ObjectHavingNotifyEvent.notify<EventGameBoardResolved>(EventWithouParameters<EventGameBoardResolved>.acquire());

      m_moveThirdTalonCardToCompleted = () => {
        EventMoveThirdTalonCardToCompleted.Step step = EventMoveThirdTalonCardToCompleted.Step.moveThirdTalonCardCompleted;
        ObjectHavingNotifyEvent.notify<EventMoveThirdTalonCardToCompleted>(EventOneEnum<EventMoveThirdTalonCardToCompleted, EventMoveThirdTalonCardToCompleted.Step>.acquire(step));
      };

      m_moveFoundationToCompleted = () =>
        ObjectHavingNotifyEvent.notify<EventGameBoardResolved>(EventWithouParameters<EventGameBoardResolved>.acquire());

      m_moveTableauCardToCompleted = () => {
        EventMoveTableauCardToCompleted.Step step = EventMoveTableauCardToCompleted.Step.moveTableauCardCompleted;
        ObjectHavingNotifyEvent.notify<EventMoveTableauCardToCompleted>(EventOneEnum<EventMoveTableauCardToCompleted, EventMoveTableauCardToCompleted.Step>.acquire(step));
      };

      m_undoFoundationCardFromCompleted = () =>
        ObjectHavingNotifyEvent.notify<EventGameBoardResolved>(EventWithouParameters<EventGameBoardResolved>.acquire());
    }

    public sealed override PositionPanel positionPanel {
      get {
        return m_gameBoardView.myFoundations[m_index];
      }
    }

    public sealed override List<CardView> cardViewList {
      get {
        return m_gameBoardView.foundations[m_index];
      }
    }

    public sealed override void moveCardBack(CardView cardView) {
      moveCardTo(CARD_VIEWS_MOVED_COUNT_FOR_LAST_ONE, m_moveCardBackCompleted);
    }

    protected sealed override void moveThirdTalonCardTo(Action moveRestOfTalon) {
      // The follow-up starts after the move time multiplied by the coefficient; a 0.4 s move with
      // coefficient 0.5 starts the rest of the talon at 0.2 s, while this card is still moving.
      float time = moveCardTo(CARD_VIEWS_MOVED_COUNT_FOR_LAST_ONE, m_moveThirdTalonCardToCompleted);
      if (moveRestOfTalon != null) {
        LeanTween.delayedCall(time * SingletonBase<TableManager>.instance.getClientParamsItem().timeCoefficientTalonMove, moveRestOfTalon);
      }
    }

    public sealed override void moveFoundationTo() {
      moveCardTo(CARD_VIEWS_MOVED_COUNT_FOR_LAST_ONE, m_moveFoundationToCompleted);
    }

    protected sealed override void moveTableauCardTo(int cardViewsMovedCount, Action flipOverTableauCard) {
      float time = moveCardTo(cardViewsMovedCount, m_moveTableauCardToCompleted);
      if (flipOverTableauCard != null) {
        LeanTween.delayedCall(time * SingletonBase<TableManager>.instance.getClientParamsItem().timeCoefficientTableauFlipOver, flipOverTableauCard);
      }
    }

    public sealed override void cardPositionChanged(CardView cardView) { }

    public sealed override void populateOverlappingPosition(CardView cardView, Dictionary<PositionInfo.Position, float> overlappingPosition) {
      // Only a card for which isLastCardView holds is measured; any other card leaves the
      // dictionary unchanged.
      if (!isLastCardView(cardView)) {
        return;
      }

      Rect cardViewRect = HelperFunctions.getRectInWorldSpace(cardView.rectTransform);
      Rect foundationRect = HelperFunctions.getRectInWorldSpace(positionPanel.rectTransform);
      // The recorded value is the area of the intersection of the two world-space rects: a card
      // spanning x 0..2, y 0..3 against a panel spanning 1..4, 1..4 overlaps 1 by 2, giving 2.
      if (cardViewRect.Overlaps(foundationRect)) {
        Rect overlap = new Rect();
        overlap.xMin = Mathf.Max(cardViewRect.xMin, foundationRect.xMin);
        overlap.xMax = Mathf.Min(cardViewRect.xMax, foundationRect.xMax);
        overlap.yMin = Mathf.Max(cardViewRect.yMin, foundationRect.yMin);
        overlap.yMax = Mathf.Min(cardViewRect.yMax, foundationRect.yMax);

        overlappingPosition[m_position] = Mathf.Abs(overlap.width * overlap.height);
      }
    }

    public sealed override void playHintOfOneOperation(PositionInfo.Position to, CardView cardView) { }
    protected sealed override void playCollectionOfOneOperation(PositionPanel to, CardView cardView) { }

    /// <summary>
    /// Sends the last card view back into this panel and reports the board resolved once the
    /// animation finishes.
    /// </summary>
    public void undoFoundationCardFrom() {
      moveCard(lastCardView, positionPanel, 0, 0, 0, m_undoFoundationCardFromCompleted);
    }

    float moveCardTo(int cardViewsMovedCount, Action onMoveCompleted) {
      return moveCard(lastCardView, positionPanel, 0, 0, 0, onMoveCompleted);
    }
  }

}
