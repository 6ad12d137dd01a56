/*
 * Holds the fixed table of ad units, each joining an ad type id, a provider id and a platform id
 * to a unit identifier string and a priority number. The constructor builds the twelve rows once.
 * Callers pick units by filtering on those ids with find or findAll, or fetch one by its own id.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class AdUnit
    {
        private List<AdUnitItem> m_data = new List<AdUnitItem>();

        public AdUnit()
        {
            // Rows come in blocks of three: ids 0-2 are type 0 on platform 0, 3-5 type 0 on
            // platform 1, 6-8 type 1 on platform 0, and 9-11 type 1 on platform 1. Within each
            // block priority runs 0, 1, 2, and every row uses provider 0.
            m_data.Add(new AdUnitItem(0, 0, 0, 0, "ADMOB_AD_UNIT_ID_PLACEHOLDER_0", 0));
            m_data.Add(new AdUnitItem(1, 0, 0, 0, "ADMOB_AD_UNIT_ID_PLACEHOLDER_1", 1));
            m_data.Add(new AdUnitItem(2, 0, 0, 0, "ADMOB_AD_UNIT_ID_PLACEHOLDER_2", 2));
            m_data.Add(new AdUnitItem(3, 0, 0, 1, "ADMOB_AD_UNIT_ID_PLACEHOLDER_3", 0));
            m_data.Add(new AdUnitItem(4, 0, 0, 1, "ADMOB_AD_UNIT_ID_PLACEHOLDER_4", 1));
            m_data.Add(new AdUnitItem(5, 0, 0, 1, "ADMOB_AD_UNIT_ID_PLACEHOLDER_5", 2));
            m_data.Add(new AdUnitItem(6, 1, 0, 0, "ADMOB_AD_UNIT_ID_PLACEHOLDER_6", 0));
            m_data.Add(new AdUnitItem(7, 1, 0, 0, "ADMOB_AD_UNIT_ID_PLACEHOLDER_7", 1));
            m_data.Add(new AdUnitItem(8, 1, 0, 0, "ADMOB_AD_UNIT_ID_PLACEHOLDER_8", 2));
            m_data.Add(new AdUnitItem(9, 1, 0, 1, "ADMOB_AD_UNIT_ID_PLACEHOLDER_9", 0));
            m_data.Add(new AdUnitItem(10, 1, 0, 1, "ADMOB_AD_UNIT_ID_PLACEHOLDER_10", 1));
            m_data.Add(new AdUnitItem(11, 1, 0, 1, "ADMOB_AD_UNIT_ID_PLACEHOLDER_11", 2));
        }

        public class AdUnitItem
        {
            private int m_id;
            private int m_adTypeId;
            private int m_adProviderId;
            private int m_platformId;
            private string m_unitId;
            /// <summary>
            /// Only stored and exposed here; nothing in this class sorts or selects by it, so any
            /// ordering by priority is up to the caller.
            /// </summary>
            private int m_priority;

            public AdUnitItem(int id, int adTypeId, int adProviderId, int platformId, string unitId, int priority)
            {
                m_id = id;
                m_adTypeId = adTypeId;
                m_adProviderId = adProviderId;
                m_platformId = platformId;
                m_unitId = unitId;
                m_priority = priority;
            }

            public int id { get { return m_id; } }
            public int adTypeId { get { return m_adTypeId; } }
            public int adProviderId { get { return m_adProviderId; } }
            public int platformId { get { return m_platformId; } }
            public string unitId { get { return m_unitId; } }
            public int priority { get { return m_priority; } }
        }

        public AdUnitItem getItemById(int id)
        {
            // Id equals list position for all twelve rows, so valid ids take this direct-index
            // branch.
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int i = 0; i < m_data.Count; ++i)
            {
                AdUnitItem adUnitItem = m_data[i];
                if (adUnitItem.id == id)
                {
                    return adUnitItem;
                }
            }
            return null;
        }

        public void traverse(Action<AdUnitItem> itemVisitor)
        {
            if (itemVisitor == null)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        public AdUnitItem find(Predicate<AdUnitItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        /// <summary>
        /// FindAll returns a new list, so adding to or removing from the result leaves the table
        /// untouched; the unit objects themselves are shared.
        /// </summary>
        public List<AdUnitItem> findAll(Predicate<AdUnitItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
