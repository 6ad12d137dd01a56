/*
 * Exposes the board model's stock list as the card list of the stock position; all other behaviour
 * comes from PositionHandler.
 */
using System.Collections.Generic;

namespace TalsaTo {
    public class StockHandler : PositionHandler {
        public StockHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
        }

        public override List<CardModel> cardModelList {
            get {
                return m_gameBoardModel.stock;
            }
        }
    }
}
