/*
 * Lists the three ad kinds as a fixed in-memory table whose ids 0, 1 and 2 line up with
 * AdTypeEnum. It offers the same lookups as the other tables: by enum, by id, by predicate, or by
 * visiting each entry.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class AdType
    {
        private List<AdTypeItem> m_data = new List<AdTypeItem>();

        public AdType()
        {
            m_data.Add(new AdTypeItem(0));
            m_data.Add(new AdTypeItem(1));
            m_data.Add(new AdTypeItem(2));
        }

        public class AdTypeItem
        {
            private int m_id;

            public AdTypeItem(int id)
            {
                m_id = id;
            }

            public int id { get { return m_id; } }
        }

        public enum AdTypeEnum
        {
            interstitial,
            banner,
            rewardedVideo
        }

        /// <summary>
        /// The cast gives the id directly, so AdTypeEnum.banner becomes 1 and returns the second
        /// entry; reordering the enum would silently change which entry comes back.
        /// </summary>
        public AdTypeItem getItemByEnum(AdTypeEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        public AdTypeItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int i = 0; i < m_data.Count; ++i)
            {
                AdTypeItem adTypeItem = m_data[i];
                if (adTypeItem.id == id)
                {
                    return adTypeItem;
                }
            }
            return null;
        }

        public void traverse(Action<AdTypeItem> itemVisitor)
        {
            if (itemVisitor == null)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        public AdTypeItem find(Predicate<AdTypeItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        /// <summary>
        /// A null predicate yields null, while a predicate that matches nothing yields an empty
        /// list, so callers must check for both.
        /// </summary>
        public List<AdTypeItem> findAll(Predicate<AdTypeItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
