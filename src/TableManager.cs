/*
 * Singleton that builds each lookup table once, through field initializers, when its instance is
 * constructed, and returns those same instances through read-only properties. Code such as
 * CardPool reaches table rows through it, for example the card theme row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo
{
    /// <summary>
    /// All twelve tables are constructed eagerly, so their built-in rows exist as soon as the
    /// instance does; no property creates or replaces a table.
    /// </summary>
    public class TableManager : SingletonBase<TableManager>
    {
        GameParams m_gameParams = new GameParams();
        Platform m_platform = new Platform();
        AdType m_adType = new AdType();
        AdProvider m_adProvider = new AdProvider();
        AdProviderConfig m_adProviderConfig = new AdProviderConfig();
        AdUnit m_adUnit = new AdUnit();
        ClientParams m_clientParams = new ClientParams();
        CardTheme m_cardTheme = new CardTheme();
        CardType m_cardType = new CardType();
        CardRank m_cardRank = new CardRank();
        CardIndex m_cardIndex = new CardIndex();
        I18n m_i18n = new I18n();

        #region Property

        public GameParams gameParams
        {
            get { return m_gameParams; }
        }

        public Platform platform
        {
            get { return m_platform; }
        }

        public AdType adType
        {
            get { return m_adType; }
        }

        public AdProvider adProvider
        {
            get { return m_adProvider; }
        }

        public AdProviderConfig adProviderConfig
        {
            get { return m_adProviderConfig; }
        }

        public AdUnit adUnit
        {
            get { return m_adUnit; }
        }

        public ClientParams clientParams
        {
            get { return m_clientParams; }
        }

        /// <summary>
        /// CardPool.cardTheme goes through this property on every access to resolve its theme row.
        /// </summary>
        public CardTheme cardTheme
        {
            get { return m_cardTheme; }
        }

        public CardType cardType
        {
            get { return m_cardType; }
        }

        public CardRank cardRank
        {
            get { return m_cardRank; }
        }

        public CardIndex cardIndex
        {
            get { return m_cardIndex; }
        }

        public I18n i18n
        {
            get { return m_i18n; }
        }

        #endregion
    }
}
