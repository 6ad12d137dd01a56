/*
 * Proposes sending the talon back to the stock. The talon is read through the third talon handler,
 * which returns the whole shared talon list. An operation from the third talon to the stock with a
 * null card is queued only when the stock is empty and the talon is not.
 */
using System.Collections.Generic;

namespace TalsaTo {
    public class StockPanelHintHandler : HintHandler {
        public StockPanelHintHandler() {
        }

        public override void collectOperations() {
            List<CardModel> stockCardModelList = PositionHandler.get(PositionInfo.Position.stock).cardModelList;
            List<CardModel> talonCardModelList = PositionHandler.get(PositionInfo.Position.thirdTalon).cardModelList;
            if (stockCardModelList.Count == 0 && talonCardModelList.Count > 0) {
                SingletonBase<GameBoardManager>.instance.hintHelper.addOperation(PositionInfo.Position.thirdTalon, PositionInfo.Position.stock, null);
            }
        }
    }
}
