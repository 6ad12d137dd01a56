/*
 * Holds one built-in row of client tuning values in an in-memory list that the constructor fills.
 * The values cover card flip, move, shake and deal timing, halo padding and fades, hint pacing,
 * banner and interstitial load timing, refresh intervals for battery, system time and game time,
 * and dialog animation times. A lookup by enum casts the member to an int id and then looks up by
 * id: it tries the list position first and falls back to a linear scan. traverse, find and findAll
 * pass the rows to caller delegates and return early on a null delegate. GameParams, I18n and
 * Platform use the same table shape.
 */
using System;
using System.Collections.Generic;

namespace TalsaTo
{
    public class ClientParams
    {
        /// <summary>
        /// Each member's integer value is the id that getItemByEnum looks up, so solitaire = 0
        /// selects the row built with id 0.
        /// </summary>
        public enum ClientParamsEnum
        {
            solitaire = 0,
        }

        /// <summary>
        /// Read-only once built: every field is assigned only in the constructor and exposed
        /// through a get-only property.
        /// </summary>
        public class ClientParamsItem
        {
            /// <summary>
            /// Row key for getItemById. The fast path also expects it to equal the row's position
            /// in m_data.
            /// </summary>
            int m_id;
            /// <summary>
            /// Kept as the string given. Nothing in this class parses or checks it.
            /// </summary>
            string m_logglyUrl;
            /// <summary>
            /// Resource path stored as text ("Prefabs/HaloPanel" in the built-in row). This class
            /// leaves loading the prefab to its callers.
            /// </summary>
            string m_haloPanelPrefab;
            float m_saveInterval;
            /// <summary>
            /// The flip times differ between faces in the built-in row: 0.19 for the front and 0.01
            /// for the back.
            /// </summary>
            float m_cardFrontFlipOverTime;
            float m_cardBackFlipOverTime;
            float m_cardStockToTalonTime;
            float m_cardMoveTalonTime;
            float m_cardMoveIntervalFromTalonToStock;
            float m_cardMoveTimeFromTalonToStock;
            /// <summary>
            /// Besides m_id, this is the only int among the fields; the rest are floats.
            /// Whole-number literals in the constructor call, such as 10 for cardShakeDistance, are
            /// therefore converted to float.
            /// </summary>
            int m_cardShakeRoundTimes;
            float m_cardShakeDistance;
            /// <summary>
            /// Shake values come in base and delta pairs: distance 10 with delta 2, and time 0.05
            /// with delta 0.001. How a delta is applied is up to the code that reads these values.
            /// </summary>
            float m_cardShakeDistanceDelta;
            float m_cardShakeTime;
            float m_cardShakeTimeDelta;
            float m_cardMoveSpeed;
            /// <summary>
            /// The two coefficients are both 0.5 in the built-in row and are returned unscaled. Any
            /// multiplication happens wherever they are used.
            /// </summary>
            float m_timeCoefficientTalonMove;
            float m_timeCoefficientTableauFlipOver;
            float m_haloViewXPadding;
            float m_haloViewYPadding;
            float m_haloViewFadeInInterval;
            float m_haloViewFadeOutInterval;
            float m_hintOperationStableTime;
            float m_hintOperationsInterval;
            /// <summary>
            /// Banner and interstitial timing follow the same pattern of a start time, a load
            /// interval and a per-item interval: 1, 60 and 2 for banners, and 0, 60 and 2 for
            /// interstitials.
            /// </summary>
            float m_startTimeToLoadBanner;
            float m_bannerLoadInterval;
            float m_bannerItemLoadInterval;
            float m_showBannerAnimationTime;
            float m_startTimeToLoadInterstitial;
            float m_interstitialLoadInterval;
            float m_interstitialItemLoadInterval;
            /// <summary>
            /// Refresh intervals for battery level, system time and game time are 15, 1 and 0.1
            /// respectively in the built-in row.
            /// </summary>
            float m_intervalToUpdateBatteryLevel;
            float m_intervalToUpdateSystemTime;
            float m_intervalToUpdateGameTime;
            float m_showingDialogAnimationTime;
            float m_hidingDialogAnimationTime;
            float m_intervalToDealCard;
            float m_timeToDealCard;

            #region Property

            public int id
            {
                get { return m_id; }
            }

            public string logglyUrl
            {
                get { return m_logglyUrl; }
            }

            public string haloPanelPrefab
            {
                get { return m_haloPanelPrefab; }
            }

            public float saveInterval
            {
                get { return m_saveInterval; }
            }

            public float cardFrontFlipOverTime
            {
                get { return m_cardFrontFlipOverTime; }
            }

            public float cardBackFlipOverTime
            {
                get { return m_cardBackFlipOverTime; }
            }

            public float cardStockToTalonTime
            {
                get { return m_cardStockToTalonTime; }
            }

            public float cardMoveTalonTime
            {
                get { return m_cardMoveTalonTime; }
            }

            public float cardMoveIntervalFromTalonToStock
            {
                get { return m_cardMoveIntervalFromTalonToStock; }
            }

            public float cardMoveTimeFromTalonToStock
            {
                get { return m_cardMoveTimeFromTalonToStock; }
            }

            public int cardShakeRoundTimes
            {
                get { return m_cardShakeRoundTimes; }
            }

            public float cardShakeDistance
            {
                get { return m_cardShakeDistance; }
            }

            public float cardShakeDistanceDelta
            {
                get { return m_cardShakeDistanceDelta; }
            }

            public float cardShakeTime
            {
                get { return m_cardShakeTime; }
            }

            public float cardShakeTimeDelta
            {
                get { return m_cardShakeTimeDelta; }
            }

            public float cardMoveSpeed
            {
                get { return m_cardMoveSpeed; }
            }

            public float timeCoefficientTalonMove
            {
                get { return m_timeCoefficientTalonMove; }
            }

            public float timeCoefficientTableauFlipOver
            {
                get { return m_timeCoefficientTableauFlipOver; }
            }

            public float haloViewXPadding
            {
                get { return m_haloViewXPadding; }
            }

            public float haloViewYPadding
            {
                get { return m_haloViewYPadding; }
            }

            public float haloViewFadeInInterval
            {
                get { return m_haloViewFadeInInterval; }
            }

            public float haloViewFadeOutInterval
            {
                get { return m_haloViewFadeOutInterval; }
            }

            public float hintOperationStableTime
            {
                get { return m_hintOperationStableTime; }
            }

            public float hintOperationsInterval
            {
                get { return m_hintOperationsInterval; }
            }

            public float startTimeToLoadBanner
            {
                get { return m_startTimeToLoadBanner; }
            }

            public float bannerLoadInterval
            {
                get { return m_bannerLoadInterval; }
            }

            public float bannerItemLoadInterval
            {
                get { return m_bannerItemLoadInterval; }
            }

            public float showBannerAnimationTime
            {
                get { return m_showBannerAnimationTime; }
            }

            public float startTimeToLoadInterstitial
            {
                get { return m_startTimeToLoadInterstitial; }
            }

            public float interstitialLoadInterval
            {
                get { return m_interstitialLoadInterval; }
            }

            public float interstitialItemLoadInterval
            {
                get { return m_interstitialItemLoadInterval; }
            }

            public float intervalToUpdateBatteryLevel
            {
                get { return m_intervalToUpdateBatteryLevel; }
            }

            public float intervalToUpdateSystemTime
            {
                get { return m_intervalToUpdateSystemTime; }
            }

            public float intervalToUpdateGameTime
            {
                get { return m_intervalToUpdateGameTime; }
            }

            public float showingDialogAnimationTime
            {
                get { return m_showingDialogAnimationTime; }
            }

            public float hidingDialogAnimationTime
            {
                get { return m_hidingDialogAnimationTime; }
            }

            public float intervalToDealCard
            {
                get { return m_intervalToDealCard; }
            }

            public float timeToDealCard
            {
                get { return m_timeToDealCard; }
            }

            #endregion

            /// <summary>
            /// Takes 38 positional arguments in the same order as the fields. Most are floats with
            /// similar meanings, so swapping two of them still compiles and silently changes
            /// behaviour; check the order against the parameter list when editing the row below.
            /// </summary>
            public ClientParamsItem(int id, string logglyUrl, string haloPanelPrefab, float saveInterval, float cardFrontFlipOverTime, float cardBackFlipOverTime, float cardStockToTalonTime, float cardMoveTalonTime, float cardMoveIntervalFromTalonToStock, float cardMoveTimeFromTalonToStock, int cardShakeRoundTimes, float cardShakeDistance, float cardShakeDistanceDelta, float cardShakeTime, float cardShakeTimeDelta, float cardMoveSpeed, float timeCoefficientTalonMove, float timeCoefficientTableauFlipOver, float haloViewXPadding, float haloViewYPadding, float haloViewFadeInInterval, float haloViewFadeOutInterval, float hintOperationStableTime, float hintOperationsInterval, float startTimeToLoadBanner, float bannerLoadInterval, float bannerItemLoadInterval, float showBannerAnimationTime, float startTimeToLoadInterstitial, float interstitialLoadInterval, float interstitialItemLoadInterval, float intervalToUpdateBatteryLevel, float intervalToUpdateSystemTime, float intervalToUpdateGameTime, float showingDialogAnimationTime, float hidingDialogAnimationTime, float intervalToDealCard, float timeToDealCard)
            {
                m_id = id;
                m_logglyUrl = logglyUrl;
                m_haloPanelPrefab = haloPanelPrefab;
                m_saveInterval = saveInterval;
                m_cardFrontFlipOverTime = cardFrontFlipOverTime;
                m_cardBackFlipOverTime = cardBackFlipOverTime;
                m_cardStockToTalonTime = cardStockToTalonTime;
                m_cardMoveTalonTime = cardMoveTalonTime;
                m_cardMoveIntervalFromTalonToStock = cardMoveIntervalFromTalonToStock;
                m_cardMoveTimeFromTalonToStock = cardMoveTimeFromTalonToStock;
                m_cardShakeRoundTimes = cardShakeRoundTimes;
                m_cardShakeDistance = cardShakeDistance;
                m_cardShakeDistanceDelta = cardShakeDistanceDelta;
                m_cardShakeTime = cardShakeTime;
                m_cardShakeTimeDelta = cardShakeTimeDelta;
                m_cardMoveSpeed = cardMoveSpeed;
                m_timeCoefficientTalonMove = timeCoefficientTalonMove;
                m_timeCoefficientTableauFlipOver = timeCoefficientTableauFlipOver;
                m_haloViewXPadding = haloViewXPadding;
                m_haloViewYPadding = haloViewYPadding;
                m_haloViewFadeInInterval = haloViewFadeInInterval;
                m_haloViewFadeOutInterval = haloViewFadeOutInterval;
                m_hintOperationStableTime = hintOperationStableTime;
                m_hintOperationsInterval = hintOperationsInterval;
                m_startTimeToLoadBanner = startTimeToLoadBanner;
                m_bannerLoadInterval = bannerLoadInterval;
                m_bannerItemLoadInterval = bannerItemLoadInterval;
                m_showBannerAnimationTime = showBannerAnimationTime;
                m_startTimeToLoadInterstitial = startTimeToLoadInterstitial;
                m_interstitialLoadInterval = interstitialLoadInterval;
                m_interstitialItemLoadInterval = interstitialItemLoadInterval;
                m_intervalToUpdateBatteryLevel = intervalToUpdateBatteryLevel;
                m_intervalToUpdateSystemTime = intervalToUpdateSystemTime;
                m_intervalToUpdateGameTime = intervalToUpdateGameTime;
                m_showingDialogAnimationTime = showingDialogAnimationTime;
                m_hidingDialogAnimationTime = hidingDialogAnimationTime;
                m_intervalToDealCard = intervalToDealCard;
                m_timeToDealCard = timeToDealCard;
            }
        }

        /// <summary>
        /// Rows live only in memory. The constructor is the only place that adds to it, and it adds
        /// one entry.
        /// </summary>
        List<ClientParamsItem> m_data = new List<ClientParamsItem>();

        public ClientParams()
        {
            // The values map by position. For example, the 11th value, 5, is cardShakeRoundTimes;
            // the 16th, 8, is cardMoveSpeed; and the last two, 0.02 and 0.2, are
            // intervalToDealCard and timeToDealCard.
            m_data.Add(new ClientParamsItem(0, "http://logs-01.loggly.com/inputs/YOUR_LOGGLY_TOKEN/tag/solitaire", "Prefabs/HaloPanel", 1.0f, 0.19f, 0.01f, 0.3f, 0.3f, 0.02f, 0.2f, 5, 10, 2, 0.05f, 0.001f, 8, 0.5f, 0.5f, 9, 7, 0.3f, 0.05f, 0.2f, 0.1f, 1, 60, 2, 0.3f, 0, 60, 2, 15, 1, 0.1f, 0.5f, 0.5f, 0.02f, 0.2f));
        }

        /// <summary>
        /// Casts the enum to its underlying int and delegates, so solitaire becomes id 0.
        /// </summary>
        public ClientParamsItem getItemByEnum(ClientParamsEnum enumerator)
        {
            int id = (int)enumerator;
            return getItemById(id);
        }

        /// <summary>
        /// Returns null when no row has the id. With the single row here, id 1 fails the range
        /// check, finds nothing in the scan and yields null.
        /// </summary>
        public ClientParamsItem getItemById(int id)
        {
            // The range checks come before m_data[id], and && short-circuits, so a negative or
            // too-large id never indexes out of range. Id 0 passes all three tests and returns
            // without scanning.
            if (id >= 0 && id < m_data.Count && id == m_data[id].id)
            {
                return m_data[id];
            }

            // Fallback for rows whose id differs from their position. If ids repeat, the first
            // match in list order wins.
            for (int index = 0; index < m_data.Count; ++index)
            {
                ClientParamsItem item = m_data[index];
                if (item.id == id)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// A null visitor is ignored silently. Rows are visited in list order, and List.ForEach
        /// throws InvalidOperationException if the visitor adds or removes rows.
        /// </summary>
        public void traverse(Action<ClientParamsItem> itemVisitor)
        {
            if (null == itemVisitor)
            {
                return;
            }

            m_data.ForEach(itemVisitor);
        }

        /// <summary>
        /// Returns null both for no match and for a null predicate, so a caller cannot tell the two
        /// cases apart.
        /// </summary>
        public ClientParamsItem find(Predicate<ClientParamsItem> predicate)
        {
            if (null == predicate)
            {
                return null;
            }

            return m_data.Find(predicate);
        }

        /// <summary>
        /// A null predicate yields null, but no match yields an empty list, so callers must handle
        /// both results.
        /// </summary>
        public List<ClientParamsItem> findAll(Predicate<ClientParamsItem> predicate)
        {
            if (null == predicate)
            {
                return null;
            }

            return m_data.FindAll(predicate);
        }
    }
}
