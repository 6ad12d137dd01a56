/*
 * Stores the board position of the card or panel it is attached to. Its static checks sort any
 * position into foundations, talon, stock or tableau.
 */
using UnityEngine;

namespace TalsaTo
{
    public class PositionInfo : MonoBehaviour
    {
        // Position is generally used to mark where a card or gameObject is located. However, it may also mark a PositionPanel can be put a card.

        public enum Position
        {
            /// <summary>
            /// The range checks below compare values by declaration order, so each group must stay
            /// contiguous and in this order. For example, inserting a value between firstTalon and
            /// thirdTalon would make isPositionInTalon accept it.
            /// </summary>
            firstFoundation, secondFoundation, thirdFoundation, fourthFoundation, firstTalon, secondTalon, thirdTalon,
            stock, firstPileInTableau, secondPileInTableau, thirdPileInTableau, fourthPileInTableau, fifthPileInTableau,
            sixthPileInTableau, seventhPileInTableau
        }

        private Position m_position;
        
        public Position position
        {
            get
            {
                return m_position;
            }
            set
            {
                m_position = value;
            }
        }

        public static bool isPositionInFoundations(Position aPosition)
        {
            // The check covers firstFoundation through fourthFoundation, the four values declared
            // first.
            return aPosition >= Position.firstFoundation && aPosition <= Position.fourthFoundation;
        }

        public static bool isPositionInTableau(Position aPosition)
        {
            return aPosition >= Position.firstPileInTableau && aPosition <= Position.seventhPileInTableau;
        }

        public static bool isPositionInStock(Position aPosition)
        {
            return aPosition == Position.stock;
        }

        public static bool isPositionInTalon(Position aPosition)
        {
            return aPosition >= Position.firstTalon && aPosition <= Position.thirdTalon;
        }
    }
}
