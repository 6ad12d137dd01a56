/*
 * Builds and plays move hints. hint clears the queue, then asks a HintHandler for each face-up
 * card in the tableau, the talon and the foundations, and two more for the stock, to queue
 * candidate moves through addOperation. Each playHint call takes one queued operation and raises
 * an event for it, and clears the hinting flag once none are left. cancelHint hides the hint card
 * views registered through setHintCardViewList and resets the queue and the flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo {
    public class HintHelper : ObjectHavingNotifyEvent {
        bool m_hinting = false;
        CardOperations m_cardOperations = new CardOperations();

        List<CardView> m_hintCardViewList = new List<CardView>();

        public HintHelper() {
        }

        public bool hinting {
            get {
                return m_hinting;
            }
        }

        public void hint() {
            m_cardOperations.reset();

            List<CardModel>[] tableauModelLists = SingletonBase<GameBoardManager>.instance.model.tableau;
            collectOperations(tableauModelLists);

            List<CardModel> talonModelList = SingletonBase<GameBoardManager>.instance.model.talon;
            collectOperations(talonModelList);

            List<CardModel>[] foundationModelLists = SingletonBase<GameBoardManager>.instance.model.foundations;
            collectOperations(foundationModelLists);
            // The stock is asked twice, once with isPanel false and once with isPanel true, each
            // time through a separate stock HintHandler.
            collectOperations(false);
            collectOperations(true);

            // The flag is set before playHint, so an empty queue switches it straight back off.
            m_hinting = true;
            playHint();
        }

        public void playHint() {
            // An empty queue ends the hint sequence without sending any event.
            if (!m_cardOperations.canGetOperation()) {
                m_hinting = false;
                return;
            }

            CardOperationModel cardOperationModel = m_cardOperations.getOperation();
            notify(EventOneObject<EventPlayHintOfOneOperation, CardOperationModel>.acquire(cardOperationModel));
        }

        public void cancelHint() {
            // Does nothing when no hint is running, so a repeated call is harmless.
            if (!m_hinting) {
                return;
            }

            // Each registered hint card view is detached and deactivated before the list is
            // cleared.
            for (int i = 0; i < m_hintCardViewList.Count; ++i) {
                CardView cardView = m_hintCardViewList[i];
                HelperFunctions.detachCard(cardView);
                cardView.gameObject.SetActive(false);
            }

            m_hintCardViewList.Clear();
            HelperFunctions.getGameBoardView().hintHaloView.fadeOutImmediately();
            m_cardOperations.reset();

            m_hinting = false;
        }

        public void addOperation(PositionInfo.Position from, PositionInfo.Position to, CardModel cardModel) {
            m_cardOperations.addOperation(from, to, cardModel);
        }

        /// <summary>
        /// Both overloads replace the current hint views rather than append to them.
        /// </summary>
        public void setHintCardViewList(CardView hintCardView) {
            m_hintCardViewList.Clear();
            m_hintCardViewList.Add(hintCardView);
        }

        public void setHintCardViewList(List<CardView> hintCardViewList) {
            m_hintCardViewList.Clear();
            for (int i = 0; i < hintCardViewList.Count; ++i) {
                m_hintCardViewList.Add(hintCardViewList[i]);
            }
        }

        void collectOperations(List<CardModel>[] cardModelLists) {
            for (int i = 0; i < cardModelLists.Length; ++i) {
                List<CardModel> cardModelList = cardModelLists[i];
                collectOperations(cardModelList);
            }
        }

        void collectOperations(List<CardModel> cardModelList) {
            for (int i = 0; i < cardModelList.Count; ++i) {
                CardModel cardModel = cardModelList[i];
                collectOperations(cardModel);
            }
        }

        void collectOperations(CardModel cardModel) {
            // Face-down cards get no HintHandler, so they never produce a hint.
            if (cardModel.faceUp) {
                CardView cardView = SingletonBase<Utils>.instance.cardPool.getCardView(cardModel);
                HintHandler hintHandler = HintHandler.createNonStockHandler(cardView);
                hintHandler.collectOperations();
            }
        }

        void collectOperations(bool isPanel) {
            HintHandler hintHandler = HintHandler.createStockHandler(isPanel);
            hintHandler.collectOperations();
        }
    }
}
