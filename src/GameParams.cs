/*
 * Single-row table holding a string under the name rc4Key, looked up by enum or by id with the
 * same position-first, scan-second method and the same delegate helpers as the other tables.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class GameParams
    {
        public enum GameParamsEnum
        {
            solitaire = 0,
        }

        public class GameParamsItem
        {
            int m_id;
            /// <summary>
            /// Stored exactly as passed in. This class only returns it and never uses it.
            /// </summary>
            string m_rc4Key;

            #region Property

            public int id
            {
                get { return m_id; }
            }

            public string rc4Key
            {
                get { return m_rc4Key; }
            }

            #endregion

            public GameParamsItem(int id, string rc4Key)
            {
                m_id = id;
                m_rc4Key = rc4Key;
            }
        }

        List<GameParamsItem> m_data = new List<GameParamsItem>();

        public GameParams()
        {
            // Only row id 0, which matches GameParamsEnum.solitaire, so getItemByEnum(solitaire)
            // takes the position fast path.
            m_data.Add(new GameParamsItem(0, "YOUR_RC4_KEY"));
        }

        public GameParamsItem getItemByEnum(GameParamsEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        /// <summary>
        /// Any id other than 0 fails both the fast path and the scan and returns null.
        /// </summary>
        public GameParamsItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int index = 0; index < m_data.Count; ++index)
            {
                GameParamsItem item = m_data[index];
                if (item.id == id)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// A null visitor is ignored. Otherwise the one row is visited.
        /// </summary>
        public void traverse(Action<GameParamsItem> itemVisitor)
        {
            if (null == itemVisitor)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        public GameParamsItem find(Predicate<GameParamsItem> predicate)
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
        public List<GameParamsItem> findAll(Predicate<GameParamsItem> predicate)
        {
            if (null == predicate)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
