/*
 * Two-row table carrying only ids, 0 for ios and 1 for android, with the same enum-to-id lookup
 * and delegate helpers as the other tables.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class Platform
    {
        public enum PlatformEnum
        {
            ios = 0,
            android = 1,
        }

        /// <summary>
        /// Carries nothing but its id.
        /// </summary>
        public class PlatformItem
        {
            int m_id;

            #region Property

            public int id
            {
                get { return m_id; }
            }

            #endregion

            public PlatformItem(int id)
            {
                m_id = id;
            }
        }

        List<PlatformItem> m_data = new List<PlatformItem>();

        /// <summary>
        /// Row positions equal ids, so both enum members resolve on the fast path.
        /// </summary>
        public Platform()
        {
            m_data.Add(new PlatformItem(0));
            m_data.Add(new PlatformItem(1));
        }

        public PlatformItem getItemByEnum(PlatformEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        /// <summary>
        /// For example, android becomes 1 and returns m_data[1]; any other id than 0 or 1 returns
        /// null.
        /// </summary>
        public PlatformItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int index = 0; index < m_data.Count; ++index)
            {
                PlatformItem item = m_data[index];
                if (item.id == id)
                {
                    return item;
                }
            }

            return null;
        }

        public void traverse(Action<PlatformItem> itemVisitor)
        {
            if (null == itemVisitor)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        public PlatformItem find(Predicate<PlatformItem> predicate)
        {
            if (null == predicate)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        /// <summary>
        /// A null predicate yields null, but no match yields an empty list.
        /// </summary>
        public List<PlatformItem> findAll(Predicate<PlatformItem> predicate)
        {
            if (null == predicate)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
