/*
 * Bottom-bar controller that turns the game, undo and hint button clicks into game events and
 * keeps the undo button's interactable state in step with whether undo is available. Start caches
 * the board view and then reports readiness to GameData. Every click is dropped until that board
 * view exists and is resolved, and also while cards are being collected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalsaTo
{
    public class BottomView : MonoBehaviourHavingEvent
    {
        public Button myUndoButton;

        private GameBoardView m_gameBoardView = null;

        public BottomView()
        {
        }

        protected override void Start()
        {
            base.Start();
            m_gameBoardView = HelperFunctions.getGameBoardView();
            // Signals that this receiver is ready only after the board view reference has been
            // cached.
            GameData.instance.onEventReceiverReady(GameData.EventReceiverReady.bottomView);
        }

        protected override void registerEvents()
        {
            this.registerEvent<EventUndoOperationsAvailable>(
                eventUndoOperationsAvailable, Constants.DEFAULT_EVENT_PRIORITY);
        }

        public void onGameButtonClick()
        {
            if (m_gameBoardView == null
                || !m_gameBoardView.resolved
                || GameBoardManager.instance.collectionHandler.collecting)
            {
                return;
            }

            // Game and undo clicks clear any hint in progress before raising their event; the hint
            // click does not.
            GameBoardManager.instance.hintHelper.cancelHint();
            notify<EventShowGamePauseDialog>(EventWithouParameters<EventShowGamePauseDialog>.acquire());
        }

        public void onUndoButtonClick()
        {
            if (m_gameBoardView == null
                || !m_gameBoardView.resolved
                || GameBoardManager.instance.collectionHandler.collecting)
            {
                return;
            }

            GameBoardManager.instance.hintHelper.cancelHint();
			notify<EventUndoButtonClicked> (EventWithouParameters<EventUndoButtonClicked>.acquire ());
        }

        public void onHintButtonClick()
        {
			// The hint click is also ignored while a hint is already running, so hints never
			// stack.
			if (m_gameBoardView == null
				|| !m_gameBoardView.resolved
				|| GameBoardManager.instance.hintHelper.hinting
				|| GameBoardManager.instance.collectionHandler.collecting)
			{
				return;
			}
			
			notify<EventHintButtonClicked> (EventWithouParameters<EventHintButtonClicked>.acquire ());
		}

        private void eventUndoOperationsAvailable(EventUndoOperationsAvailable anEvent)
        {
            if (myUndoButton != null)
            {
                myUndoButton.interactable = anEvent.available;
            }
        }
    }
}
