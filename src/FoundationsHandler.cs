/*
 * Gives each foundation position its card list. The position's enum value is used directly as the
 * index into the model's foundations array, so those enum values must be valid indices into it.
 */
using System.Collections.Generic;

namespace TalsaTo {
    public abstract class FoundationsHandler : PositionHandler {
        int m_index;

        public FoundationsHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
            m_index = (int)m_position;
        }

        public sealed override List<CardModel> cardModelList {
            get {
                return m_gameBoardModel.foundations[m_index];
            }
        }
    }
}
