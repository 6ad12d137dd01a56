/*
 * Reports pointer down and up on a card as events. An accepted pointer-down cancels any hint and
 * sends the CardView, while pointer-up sends the card's GameObject. A pointer-down that is
 * rejected, because the board is not resolved or cards are being collected, sets m_isTweening
 * instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalsaTo
{
	public class CardPointerDownUp : MonoBehaviourHavingNotifyEvent,
                                     IPointerDownHandler, IPointerUpHandler
    {
        private bool m_isTweening = false;
        private GameBoardView m_gameBoardView;
        private CardView m_cardView;

        public CardPointerDownUp ()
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

        public void OnPointerDown (PointerEventData eventData)
        {
            if (m_gameBoardView == null
                || !m_gameBoardView.resolved
                || GameBoardManager.instance.collectionHandler.collecting)
            {
                // This flag marks the press as ignored, so its release is swallowed rather than
                // notifying an up with no matching down.
                m_isTweening = true;
                return;
            }

            GameBoardManager.instance.hintHelper.cancelHint();
            notify<EventCardPointerDown>(EventOneObject<EventCardPointerDown, CardView>.acquire(m_cardView));
        }

        public void OnPointerUp (PointerEventData eventData)
        {
            if (m_isTweening)
            {
                m_isTweening = false;
                return;
            }

            notify<EventCardPointerUp>(EventOneObject<EventCardPointerUp, GameObject>.acquire(gameObject));
        }
    }


}
