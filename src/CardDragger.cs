/*
 * Drags a card with the pointer. A begin-drag that arrives before the board is resolved, or during
 * collection, only sets m_isTweening; that makes the rest of the gesture's drag calls do nothing,
 * and the flag is cleared at the end-drag. An accepted drag notifies begin, detaches the card,
 * follows the pointer at its grab offset, and then notifies end with the CardView.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalsaTo
{
    public class CardDragger : MonoBehaviourHavingNotifyEvent,
       IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool m_isTweening = false;
        private Vector3 m_deltaPosiion = Vector3.zero;

        private GameBoardView m_gameBoardView;
        private CardView m_cardView;
        private bool m_isDragging = false;
		private Camera m_mainCamera;
		
        public bool isTweening
        {
            get { return m_isTweening; }
        }

        public bool isDragging
        {
            get { return m_isDragging; }
        }

        private void Start ()
		{
			m_gameBoardView = HelperFunctions.getGameBoardView ();
			m_mainCamera = Camera.main;
		}

        public void setCardView (CardView cardView)
        {
            m_cardView = cardView;
        }

        public void OnBeginDrag (PointerEventData eventData)
		{
			if (m_gameBoardView == null
				|| !m_gameBoardView.resolved
                || GameBoardManager.instance.collectionHandler.collecting) {
				m_isTweening = true;
				return;
			}
			
            notify<EventCardBeginDrag> (EventOneObject<EventCardBeginDrag, GameObject>.acquire(gameObject));
            // This offset keeps the card from jumping under the pointer. With the card at x 2.0
            // and the press at x 1.5 the offset is 0.5, so a pointer at x 4.0 places the card at x
            // 4.5.
            m_deltaPosiion =
                transform.position - m_mainCamera.ScreenToWorldPoint (eventData.pressPosition);
			HelperFunctions.detachCard (m_cardView);
			m_isDragging = true;
		}
		
		public void OnDrag (PointerEventData eventData)
		{
			if (m_isTweening) {
				return;
			}
			
            transform.position =
                m_mainCamera.ScreenToWorldPoint (eventData.position) + m_deltaPosiion;
		}
		
		public void OnEndDrag (PointerEventData eventData)
		{
			if (m_isTweening) {
				m_isTweening = false;
				return;
			}
			
			m_deltaPosiion = Vector2.zero;
			notify<EventCardEndDrag> (EventOneObject<EventCardEndDrag, CardView>.acquire(m_cardView));
			m_isDragging = false;
		}
    }
}
