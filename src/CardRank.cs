/*
 * Lists the thirteen card ranks as a fixed table whose ids 0-12 mirror CardRankEnum, with ace at 0
 * and king at 12. Lookups by enum, id, predicate or traversal behave as in the other tables in
 * this namespace.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class CardRank
    {
        private List<CardRankItem> m_data = new List<CardRankItem>();

        public CardRank()
        {
            m_data.Add(new CardRankItem(0));
            m_data.Add(new CardRankItem(1));
            m_data.Add(new CardRankItem(2));
            m_data.Add(new CardRankItem(3));
            m_data.Add(new CardRankItem(4));
            m_data.Add(new CardRankItem(5));
            m_data.Add(new CardRankItem(6));
            m_data.Add(new CardRankItem(7));
            m_data.Add(new CardRankItem(8));
            m_data.Add(new CardRankItem(9));
            m_data.Add(new CardRankItem(10));
            m_data.Add(new CardRankItem(11));
            m_data.Add(new CardRankItem(12));
        }

        public class CardRankItem
        {
            private int m_id;

            public CardRankItem(int id)
            {
                m_id = id;
            }

            public int id { get { return m_id; } }
        }

        /// <summary>
        /// Declared order is the id: ace casts to 0, ten to 9, jack to 10 and king to 12, so the
        /// ranks two to ten sit one below their face value.
        /// </summary>
        public enum CardRankEnum
        {
            ace,
            two,
            three,
            four,
            five,
            six,
            seven,
            eight,
            nine,
            ten,
            jack,
            queen,
            king
        }

        public CardRankItem getItemByEnum(CardRankEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        /// <summary>
        /// With ids equal to positions, getItemById(11) reads slot 11 straight away and returns the
        /// queen entry; 13 or more falls through the scan and returns null.
        /// </summary>
        public CardRankItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int i = 0; i < m_data.Count; ++i)
            {
                CardRankItem cardRankItem = m_data[i];
                if (cardRankItem.id == id)
                {
                    return cardRankItem;
                }
            }
            return null;
        }

        public void traverse(Action<CardRankItem> itemVisitor)
        {
            if (itemVisitor == null)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        /// <summary>
        /// A null predicate returns null, the same result as a predicate that matches nothing, so
        /// null alone does not tell the two apart.
        /// </summary>
        public CardRankItem find(Predicate<CardRankItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        public List<CardRankItem> findAll(Predicate<CardRankItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
