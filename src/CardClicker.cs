/*
 * Sends a click on a card as an EventCardClick carrying its CardView, after cancelling any active
 * hint.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalsaTo
{
	public class CardClicker : MonoBehaviourHavingNotifyEvent,IPointerClickHandler 
	{
		private GameBoardView m_gameBoardView;
		private CardView m_cardView;
		
		public CardClicker ()
		{
		}
		
		private void Start ()
		{
			m_gameBoardView = HelperFunctions.getGameBoardView ();
		}
		
		public void setCardView (CardView cardView)
		{
			m_cardView = cardView;
		}
		
		public void OnPointerClick (PointerEventData eventData)
		{
			// Because && binds tighter than ||, the drag test applies only when a CardView is set.
			// Releasing a drag is therefore not taken as a click, and neither is a click before
			// the board is resolved or during collection.
			if (m_gameBoardView == null
				|| !m_gameBoardView.resolved
				|| m_cardView != null && m_cardView.isDragging
				|| GameBoardManager.instance.collectionHandler.collecting) {
				return;
			}

            GameBoardManager.instance.hintHelper.cancelHint();
            notify<EventCardClick>(EventOneObject<EventCardClick, CardView>.acquire(m_cardView));
		}
    }
}
