/*
 * Maps every card of a 52-card deck to a single index by pairing a card type id with a card rank
 * id, using a fixed table built in the constructor. The ids follow id = typeId × 13 + rankId, with
 * types 0-3 and ranks 0-12 matching the ids in CardType and CardRank. Lookups work as in the other
 * tables. Because each id equals its list position, getItemById always takes the direct-index
 * branch for 0 to 51.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class CardIndex
    {
        private List<CardIndexItem> m_data = new List<CardIndexItem>();

        public CardIndex()
        {
            // Rows are grouped by type, thirteen per type, ranks ascending. Id 27 is type 2, rank
            // 1, since 2 × 13 + 1 = 27, which by the enums in CardType and CardRank is the two of
            // clubs.
            m_data.Add(new CardIndexItem(0, 0, 0));
            m_data.Add(new CardIndexItem(1, 0, 1));
            m_data.Add(new CardIndexItem(2, 0, 2));
            m_data.Add(new CardIndexItem(3, 0, 3));
            m_data.Add(new CardIndexItem(4, 0, 4));
            m_data.Add(new CardIndexItem(5, 0, 5));
            m_data.Add(new CardIndexItem(6, 0, 6));
            m_data.Add(new CardIndexItem(7, 0, 7));
            m_data.Add(new CardIndexItem(8, 0, 8));
            m_data.Add(new CardIndexItem(9, 0, 9));
            m_data.Add(new CardIndexItem(10, 0, 10));
            m_data.Add(new CardIndexItem(11, 0, 11));
            m_data.Add(new CardIndexItem(12, 0, 12));
            m_data.Add(new CardIndexItem(13, 1, 0));
            m_data.Add(new CardIndexItem(14, 1, 1));
            m_data.Add(new CardIndexItem(15, 1, 2));
            m_data.Add(new CardIndexItem(16, 1, 3));
            m_data.Add(new CardIndexItem(17, 1, 4));
            m_data.Add(new CardIndexItem(18, 1, 5));
            m_data.Add(new CardIndexItem(19, 1, 6));
            m_data.Add(new CardIndexItem(20, 1, 7));
            m_data.Add(new CardIndexItem(21, 1, 8));
            m_data.Add(new CardIndexItem(22, 1, 9));
            m_data.Add(new CardIndexItem(23, 1, 10));
            m_data.Add(new CardIndexItem(24, 1, 11));
            m_data.Add(new CardIndexItem(25, 1, 12));
            m_data.Add(new CardIndexItem(26, 2, 0));
            m_data.Add(new CardIndexItem(27, 2, 1));
            m_data.Add(new CardIndexItem(28, 2, 2));
            m_data.Add(new CardIndexItem(29, 2, 3));
            m_data.Add(new CardIndexItem(30, 2, 4));
            m_data.Add(new CardIndexItem(31, 2, 5));
            m_data.Add(new CardIndexItem(32, 2, 6));
            m_data.Add(new CardIndexItem(33, 2, 7));
            m_data.Add(new CardIndexItem(34, 2, 8));
            m_data.Add(new CardIndexItem(35, 2, 9));
            m_data.Add(new CardIndexItem(36, 2, 10));
            m_data.Add(new CardIndexItem(37, 2, 11));
            m_data.Add(new CardIndexItem(38, 2, 12));
            m_data.Add(new CardIndexItem(39, 3, 0));
            m_data.Add(new CardIndexItem(40, 3, 1));
            m_data.Add(new CardIndexItem(41, 3, 2));
            m_data.Add(new CardIndexItem(42, 3, 3));
            m_data.Add(new CardIndexItem(43, 3, 4));
            m_data.Add(new CardIndexItem(44, 3, 5));
            m_data.Add(new CardIndexItem(45, 3, 6));
            m_data.Add(new CardIndexItem(46, 3, 7));
            m_data.Add(new CardIndexItem(47, 3, 8));
            m_data.Add(new CardIndexItem(48, 3, 9));
            m_data.Add(new CardIndexItem(49, 3, 10));
            m_data.Add(new CardIndexItem(50, 3, 11));
            m_data.Add(new CardIndexItem(51, 3, 12));
        }

        /// <summary>
        /// Holds no card state of its own, only the type and rank pair for one index; the pair
        /// turns back into the index with typeId × 13 + rankId.
        /// </summary>
        public class CardIndexItem
        {
            private int m_id;
            private int m_cardTypeId;
            private int m_cardRankId;

            public CardIndexItem(int id, int cardTypeId, int cardRankId)
            {
                m_id = id;
                m_cardTypeId = cardTypeId;
                m_cardRankId = cardRankId;
            }

            public int id { get { return m_id; } }
            public int cardTypeId { get { return m_cardTypeId; } }
            public int cardRankId { get { return m_cardRankId; } }
        }

        /// <summary>
        /// Ids outside 0-51, such as 52 or -1, fail the bounds test, the scan then finds no match,
        /// and null is returned.
        /// </summary>
        public CardIndexItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int i = 0; i < m_data.Count; ++i)
            {
                CardIndexItem cardIndexItem = m_data[i];
                if (cardIndexItem.id == id)
                {
                    return cardIndexItem;
                }
            }
            return null;
        }

        /// <summary>
        /// A null visitor is ignored; otherwise items are visited in list order, 0 through 51.
        /// </summary>
        public void traverse(Action<CardIndexItem> itemVisitor)
        {
            if (itemVisitor == null)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        /// <summary>
        /// To get an index from a type and rank pair, use a predicate on cardTypeId and cardRankId
        /// or apply the formula directly. find returns the first match, or null if nothing matches.
        /// </summary>
        public CardIndexItem find(Predicate<CardIndexItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        public List<CardIndexItem> findAll(Predicate<CardIndexItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
