/*
 * Defines the visual themes for cards as a fixed table. Each entry bundles image paths for fronts
 * and backs, folders for rank and type images, the card panel prefab path, and two interval values
 * for face-up and face-down cards. Only one theme exists, built in the constructor with id 0, and
 * CardThemeEnum maps its single member onto it. Lookups follow the same pattern as the other
 * tables here.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class CardTheme
    {
        private List<CardThemeItem> m_data = new List<CardThemeItem>();

        public CardTheme()
        {
            // Arguments run in constructor order: id, front image, back image, rank image folder,
            // type badge folder, type normal folder and card panel prefab. They end with the
            // face-up interval 0.3 and the face-down interval 0.1.
            m_data.Add(new CardThemeItem(0,
                                    "Images/Game/Card/01/Front",
                                    "Images/Game/Card/01/Back",
                                    "Images/Game/Card/01/Rank",
                                    "Images/Game/Card/01/Type/Badge",
                                    "Images/Game/Card/01/Type/Normal",
                                    "Prefabs/CardPanel_01",
                                    0.3f,
                                    0.1f));
        }

        public class CardThemeItem
        {
            private int m_id;
            /// <summary>
            /// Strings are kept as given; this class neither checks nor loads any of them, so a
            /// wrong path only shows up where a caller uses it.
            /// </summary>
            private string m_frontImagePath;
            private string m_backImagePath;
            private string m_rankImageDirectory;
            private string m_typeBadgeImageDirectory;
            private string m_typeNormalImageDirectory;
            private string m_cardPanelPrefabPath;
            /// <summary>
            /// Two separate intervals let face-up and face-down cards be spaced differently; with
            /// the constructor's values, face-up spacing is three times face-down.
            /// </summary>
            private float m_intervalBetweenFacedUpCards;
            private float m_intervalBetweenFacedDownCards;

            public CardThemeItem(int id, string frontImagePath, string backImagePath, string rankImageDirectory,
                                 string typeBadgeImageDirectory, string typeNormalImageDirectory,
                                 string cardPanelPrefabPath, float intervalBetweenFacedUpCards,
                                 float intervalBetweenFacedDownCards)
            {
                m_id = id;
                m_frontImagePath = frontImagePath;
                m_backImagePath = backImagePath;
                m_rankImageDirectory = rankImageDirectory;
                m_typeBadgeImageDirectory = typeBadgeImageDirectory;
                m_typeNormalImageDirectory = typeNormalImageDirectory;
                m_cardPanelPrefabPath = cardPanelPrefabPath;
                m_intervalBetweenFacedUpCards = intervalBetweenFacedUpCards;
                m_intervalBetweenFacedDownCards = intervalBetweenFacedDownCards;
            }

            public int id { get { return m_id; } }
            public string frontImagePath { get { return m_frontImagePath; } }
            public string backImagePath { get { return m_backImagePath; } }
            public string rankImageDirectory { get { return m_rankImageDirectory; } }
            public string typeBadgeImageDirectory { get { return m_typeBadgeImageDirectory; } }
            public string typeNormalImageDirectory { get { return m_typeNormalImageDirectory; } }
            public string cardPanelPrefabPath { get { return m_cardPanelPrefabPath; } }
            public float intervalBetweenFacedUpCards { get { return m_intervalBetweenFacedUpCards; } }
            public float intervalBetweenFacedDownCards { get { return m_intervalBetweenFacedDownCards; } }
        }

        public enum CardThemeEnum
        {
            freeTheme1
        }

        /// <summary>
        /// freeTheme1 casts to 0, the id of the only entry; adding a theme needs a matching enum
        /// member in the same position and a row with that id.
        /// </summary>
        public CardThemeItem getItemByEnum(CardThemeEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        public CardThemeItem getItemById(int id)
        {
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            for (int i = 0; i < m_data.Count; ++i)
            {
                CardThemeItem cardThemeItem = m_data[i];
                if (cardThemeItem.id == id)
                {
                    return cardThemeItem;
                }
            }
            return null;
        }

        public void traverse(Action<CardThemeItem> itemVisitor)
        {
            if (itemVisitor == null)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        public CardThemeItem find(Predicate<CardThemeItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        /// <summary>
        /// Returns a fresh list of shared item references; with one theme it holds at most one
        /// entry.
        /// </summary>
        public List<CardThemeItem> findAll(Predicate<CardThemeItem> predicate)
        {
            if (predicate == null)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
