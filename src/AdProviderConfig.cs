/*
 * Keeps a fixed table of per-platform settings for ad providers, each record tying a provider id
 * and a platform id to one string parameter. The constructor creates the records once, and callers
 * reach them by id, by predicate, or by visiting them all.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class AdProviderConfig
    {
        private List<AdProviderConfigItem> m_data = new List<AdProviderConfigItem>();

        public AdProviderConfig()
        {
            // Both rows point at provider 0 and differ only by platform id, so find with
            // adProviderId == 0 && platformId == 1 yields the row with id 1.
            m_data.Add(new AdProviderConfigItem(0, 0, 0, "ADMOB_APP_ID_PLACEHOLDER_0"));
            m_data.Add(new AdProviderConfigItem(1, 0, 1, "ADMOB_APP_ID_PLACEHOLDER_1"));
        }

        public class AdProviderConfigItem
        {
            private int m_id;
            private int m_adProviderId;
            private int m_platformId;
            private string m_param1;

            public AdProviderConfigItem(int id, int adProviderId, int platformId, string param1)
            {
                m_id = id;
                m_adProviderId = adProviderId;
                m_platformId = platformId;
                m_param1 = param1;
            }

            public int id { get { return m_id; } }
            public int adProviderId { get { return m_adProviderId; } }
            public int platformId { get { return m_platformId; } }
            public string param1 { get { return m_param1; } }
        }

        public AdProviderConfigItem getItemById(int id)
        {
            // Fast path: when the list index equals the id, as it does for both rows here, the
            // item comes straight from that slot. Otherwise a linear scan runs, and an unknown id
            // such as -1 or 5 returns null.
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int i = 0; i < m_data.Count; ++i)
            {
                AdProviderConfigItem adProviderConfigItem = m_data[i];
                if (adProviderConfigItem.id == id)
                {
                    return adProviderConfigItem;
                }
            }
            return null;
        }

        public void traverse(Action<AdProviderConfigItem> itemVisitor)
        {
            if (itemVisitor == null)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        public AdProviderConfigItem find(Predicate<AdProviderConfigItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        public List<AdProviderConfigItem> findAll(Predicate<AdProviderConfigItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
