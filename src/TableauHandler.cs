/*
 * Maps a tableau position to its pile by subtracting 8 from the enum value, which gives the index
 * into the model's tableau array. For example, enum value 10 reads tableau[2], so the first pile's
 * enum value must be 8.
 */
using System.Collections.Generic;

namespace TalsaTo {
    public abstract class TableauHandler : PositionHandler {
        int m_index;

        public TableauHandler(PositionInfo.Position position, GameBoardModel gameBoardModel) : base(position, gameBoardModel) {
            const int tableauStartIndex = 8;
            m_index = (int)m_position - tableauStartIndex;
        }

        public sealed override List<CardModel> cardModelList {
            get {
                return m_gameBoardModel.tableau[m_index];
            }
        }
    }
}
