/*
 * Lists the four card types as a fixed table that records each type's colour, and maps
 * CardTypeEnum onto the ids 0-3. Lookups by enum, id, predicate or traversal work like those in
 * the other tables.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class CardType
    {
        private List<CardTypeItem> m_data = new List<CardTypeItem>();

        public CardType()
        {
            // By the enum order, spade (0) and club (2) are black while heart (1) and diamond (3)
            // are red; each row sets exactly one of the two flags.
            m_data.Add(new CardTypeItem(0, false, true));
            m_data.Add(new CardTypeItem(1, true, false));
            m_data.Add(new CardTypeItem(2, false, true));
            m_data.Add(new CardTypeItem(3, true, false));
        }

        public class CardTypeItem
        {
            private int m_id;
            /// <summary>
            /// The two flags are independent and the constructor accepts any pair, so the
            /// one-true-one-false rule holds only because the rows above follow it.
            /// </summary>
            private bool m_isRed;
            private bool m_isBlack;

            public CardTypeItem(int id, bool isRed, bool isBlack)
            {
                m_id = id;
                m_isRed = isRed;
                m_isBlack = isBlack;
            }

            public int id { get { return m_id; } }
            public bool isRed { get { return m_isRed; } }
            public bool isBlack { get { return m_isBlack; } }
        }

        public enum CardTypeEnum
        {
            spade,
            heart,
            club,
            diamond
        }

        /// <summary>
        /// heart casts to 1 and returns the red entry with id 1.
        /// </summary>
        public CardTypeItem getItemByEnum(CardTypeEnum enumerator)
         {
             int id = (int)enumerator;
             return getItemById(id);
         }

        public CardTypeItem getItemById(int id)
         {
             if (id >= 0 && id < m_data.Count && id == m_data[id].id)
             {
                 return m_data[id];
             }

             for (int i = 0; i < m_data.Count; ++i)
             {
                 CardTypeItem cardTypeItem = m_data[i];
                 if (cardTypeItem.id == id)
                 {
                     return cardTypeItem;
                 }
             }
             return null;
         }

        public void traverse(Action<CardTypeItem> itemVisitor)
         {
             if (itemVisitor == null)
             {
                 return;
             }

             m_data.ForEach(itemVisitor);
         }

        public CardTypeItem find(Predicate<CardTypeItem> predicate)
         {
             if (predicate == null)
             {
                 return null;
             }

             return m_data.Find(predicate);
         }

        /// <summary>
        /// findAll(t =&gt; t.isRed) returns the entries with ids 1 and 3, in list order.
        /// </summary>
        public List<CardTypeItem> findAll(Predicate<CardTypeItem> predicate)
         {
             if (predicate == null)
             {
                 return null;
             }

             return m_data.FindAll(predicate);
         }
    }
}
