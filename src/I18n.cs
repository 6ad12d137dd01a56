/*
 * Table of UI strings, with each row holding the same text in English, Simplified Chinese,
 * Traditional Chinese and Italian, and enum members naming the rows. A lookup casts the enum to an
 * id, tries the list position and then scans. There is no method that picks a language: callers
 * read the property for the language they want. traverse, find and findAll return early or return
 * null on a null delegate.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class I18n
    {
        /// <summary>
        /// Each value must equal the id of its row in the constructor. They match 0 to 10
        /// one-to-one, so getItemByEnum always hits the position fast path.
        /// </summary>
        public enum I18nEnum
        {
            hint = 0,
            game = 1,
            undo = 2,
            nextGame = 3,
            playAgain = 4,
            resume = 5,
            collectCards = 6,
            automatically = 7,
            manually = 8,
            move = 9,
            score = 10,
        }

        /// <summary>
        /// One get-only property per language, all set once in the constructor.
        /// </summary>
        public class I18nItem
        {
            int m_id;
            string m_english;
            string m_chineseSimplified;
            string m_chineseTraditional;
            string m_italian;

            #region Property

            public int id
            {
                get { return m_id; }
            }

            public string english
            {
                get { return m_english; }
            }

            public string chineseSimplified
            {
                get { return m_chineseSimplified; }
            }

            public string chineseTraditional
            {
                get { return m_chineseTraditional; }
            }

            public string italian
            {
                get { return m_italian; }
            }

            #endregion

            public I18nItem(int id, string english, string chineseSimplified, string chineseTraditional, string italian)
            {
                m_id = id;
                m_english = english;
                m_chineseSimplified = chineseSimplified;
                m_chineseTraditional = chineseTraditional;
                m_italian = italian;
            }
        }

        List<I18nItem> m_data = new List<I18nItem>();

        /// <summary>
        /// Rows are added in id order, so each list position equals its id. A row added out of
        /// order would still be found by the scan.
        /// </summary>
        public I18n()
        {
            m_data.Add(new I18nItem(0, "Hint", "提示", "提示", "Suggerimento"));
            m_data.Add(new I18nItem(1, "Game", "游戏", "遊戲", "Gioco"));
            m_data.Add(new I18nItem(2, "Undo", "撤销", "撤銷", "Disfare"));
            m_data.Add(new I18nItem(3, "Next Game", "下一局", "下一局", "Prossima Partita"));
            m_data.Add(new I18nItem(4, "Play Again", "再玩一局", "再玩一局", "Gioca Di Nuovo"));
            m_data.Add(new I18nItem(5, "Resume", "继续", "繼續", "Riprendi"));
            m_data.Add(new I18nItem(6, "Collect Cards", "收牌", "收牌", "Raccogliere Carte"));
            m_data.Add(new I18nItem(7, "Automatically", "自动", "自動", "Automaticamente"));
            m_data.Add(new I18nItem(8, "Manually", "手动", "手動", "Manualmente"));
            // The counter labels end with a colon, ASCII in English and Italian and full-width in
            // the two Chinese columns.
            m_data.Add(new I18nItem(9, "Move:", "步数：", "步數：", "Mossa:"));
            m_data.Add(new I18nItem(10, "Score:", "得分：", "得分：", "Punteggio:"));
        }

        public I18nItem getItemByEnum(I18nEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        /// <summary>
        /// For example, hint becomes id 0 and returns m_data[0] directly. Id 11 fails the range
        /// check against 11 rows, the scan finds nothing, and the result is null.
        /// </summary>
        public I18nItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int index = 0; index < m_data.Count; ++index)
            {
                I18nItem item = m_data[index];
                if (item.id == id)
                {
                    return item;
                }
            }

            return null;
        }

        public void traverse(Action<I18nItem> itemVisitor)
        {
            if (null == itemVisitor)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        /// <summary>
        /// Returns the first match in id order, or null for no match or a null predicate.
        /// </summary>
        public I18nItem find(Predicate<I18nItem> predicate)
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
        public List<I18nItem> findAll(Predicate<I18nItem> predicate)
        {
            if (null == predicate)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
