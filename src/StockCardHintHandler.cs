/*
 * Proposes drawing from the stock. When the stock list holds any cards, its last card is queued on
 * the GameBoardManager's hint helper as a stock-to-third-talon operation; an empty stock adds
 * nothing.
 */
using System.Collections.Generic;

namespace TalsaTo {
    public class StockCardHintHandler : HintHandler {
        public StockCardHintHandler() {
        }

        public override void collectOperations() {
            List<CardModel> stockCardModelList = PositionHandler.get(PositionInfo.Position.stock).cardModelList;
            if (stockCardModelList.Count > 0) {
                SingletonBase<GameBoardManager>.instance.hintHelper.addOperation(PositionInfo.Position.stock, PositionInfo.Position.thirdTalon, stockCardModelList[stockCardModelList.Count - 1]);
            }
        }
    }
}
