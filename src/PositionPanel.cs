/*
 * A UI panel that marks a place where a card can be put. Awake caches the Image, PositionInfo,
 * PanelSizeAdjuster and RectTransform found on the same object, and the getters hand those cached
 * references out without looking them up again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalsaTo
{
    public class PositionPanel : MonoBehaviourHavingEvent
    {
        protected Image m_image;

        protected PositionInfo m_positionInfo;

        protected PanelSizeAdjuster m_panelSizeAdjuster;

        protected RectTransform m_rectTransform;

        /// <summary>
        /// Any component that is missing from the object leaves its field null. Every getter
        /// returns null until Awake has run.
        /// </summary>
        protected virtual void Awake()
        {
            m_image = GetComponent<Image>();
            m_positionInfo = GetComponent<PositionInfo>();
            m_panelSizeAdjuster = GetComponent<PanelSizeAdjuster>();
            m_rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// The panel subscribes to no events.
        /// </summary>
        protected override void registerEvents()
        {
        }

        public Image image
        {
            get
            {
                return m_image;
            }
        }

        public PositionInfo positionInfo
        {
            get
            {
                return m_positionInfo;
            }
        }

        public PanelSizeAdjuster panelSizeAdjuster
        {
            get
            {
                return m_panelSizeAdjuster;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return m_rectTransform;
            }
        }
    }
}
