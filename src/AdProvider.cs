/*
 * Holds a fixed, in-memory table of ad provider records that the constructor builds once and
 * nothing here changes afterwards. It answers lookups by enum, by id, by predicate, or by visiting
 * every record, and getItemByEnum funnels into getItemById.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class AdProvider
    {
        /// <summary>
        /// Filled only by the constructor; list position and id match, so id 0 sits at index 0.
        /// </summary>
        private List<AdProviderItem> m_data = new List<AdProviderItem>();

        public AdProvider()
        {
            m_data.Add(new AdProviderItem(0));
        }

        public class AdProviderItem
        {
            private int m_id;

            public AdProviderItem(int id)
            {
                m_id = id;
            }

            public int id { get { return m_id; } }
        }

        public enum AdProviderEnum
        {
            admob
        }

        /// <summary>
        /// Relies on enum members counting from 0 in the same order as the ids: admob casts to 0
        /// and returns the record with id 0.
        /// </summary>
        public AdProviderItem getItemByEnum(AdProviderEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        public AdProviderItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int i = 0; i < m_data.Count; ++i)
            {
                AdProviderItem adProviderItem = m_data[i];
                if (adProviderItem.id == id)
                {
                    return adProviderItem;
                }
            }
            return null;
        }

        public void traverse(Action<AdProviderItem> itemVisitor)
        {
            if (itemVisitor == null)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        public AdProviderItem find(Predicate<AdProviderItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        public List<AdProviderItem> findAll(Predicate<AdProviderItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
