/*
 * The top bar, showing score, move count, game time, clock and battery level, each updated by a
 * registered event handler. On Start, a battery level below zero hides the battery and widens the
 * other panels to fill its space. Otherwise the battery panel's starting x scale is saved as its
 * full-charge width. Start then reports this view as ready to GameData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo
{
    public class TopView : MonoBehaviourHavingRigisterEvent
    {
        public RectTransform myTimePanel;
        public RectTransform myMovePanel;
        public RectTransform myScorePanel;
        public RectTransform myClockPanel;

        public GameObject myBattery;

        public Text myTimeText;
        public Text myMoveText;
        public Text myScoreText;
        public Text myClockText;

        public RectTransform myBatteryPanel;
        /// <summary>
        /// This is the full-charge x scale. It stays zero when no battery level was available, so a
        /// later battery event would scale the panel to zero width.
        /// </summary>
        private float m_originalBatteryPanelScaleX;

        private RectTransform m_rectTransform;

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
        }

        protected override void Start()
        {
            base.Start();
            // Unity's SystemInfo.batteryLevel reports -1 when the device cannot give a battery
            // level.
            if (SystemInfo.batteryLevel < 0.0f)
            {
                rearrengeUi();
            }
            else
            {
                m_originalBatteryPanelScaleX = myBatteryPanel.localScale.x;
            }
            // Readiness is reported only after the layout choice above has been applied.
            GameData.instance.onEventReceiverReady(GameData.EventReceiverReady.topView);
        }

        public RectTransform rectTransform
        {
            get
            {
                return m_rectTransform;
            }
        }

        protected override void registerEvents()
        {
            registerEvent<EventUpdateScore>(eventUpdateScore, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUpdateMove>(eventUpdateMove, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUpdateGameTime>(eventUpdateGameTime, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUpdateBatteryLevel>(eventUpdateBatteryLevel, Constants.DEFAULT_EVENT_PRIORITY);
            registerEvent<EventUpdateSystemTime>(eventUpdateSystemTime, Constants.DEFAULT_EVENT_PRIORITY);
        }

        private void rearrengeUi()
        {
            // Every anchor x is divided by the clock's right anchor, so the clock ends at the
            // right edge and the other panels widen in proportion. For example, with 0.8, an
            // anchor at 0.4 moves to 0.5.
            float anchorXMax = myClockPanel.anchorMax.x;
            resetPanelAnchor(myTimePanel, anchorXMax);
            resetPanelAnchor(myMovePanel, anchorXMax);
            resetPanelAnchor(myScorePanel, anchorXMax);
            resetPanelAnchor(myClockPanel, anchorXMax);
            myBattery.SetActive(false);
        }

        private void resetPanelAnchor(RectTransform rectTransform, float maxAnchorX)
        {
            rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x / maxAnchorX, rectTransform.anchorMin.y);
            rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x / maxAnchorX, rectTransform.anchorMax.y);
        }

        private void eventUpdateScore(EventUpdateScore anEvent)
        {
            myScoreText.text = anEvent.score.ToString();
        }

        private void eventUpdateMove(EventUpdateMove anEvent)
        {
            myMoveText.text = anEvent.move.ToString();
        }

        private void eventUpdateGameTime(EventUpdateGameTime anEvent)
        {
            setGameTimeText(anEvent.gameTime);
        }

        private void eventUpdateBatteryLevel(EventUpdateBatteryLevel anEvent)
        {
            setBatteryLevel(anEvent.batteryLevel);
        }

        private void eventUpdateSystemTime(EventUpdateSystemTime anEvent)
        {
            setSystemTimeText(anEvent.systemTime);
        }

        private void setGameTimeText(string gameTimeText)
        {
            myTimeText.text = gameTimeText;
        }

        private void setBatteryLevel(float batteryLevel)
        {
            // Only x is scaled, linearly with the level. For example, level 0.5 with an original
            // scale of 2 gives 1.
            myBatteryPanel.localScale = new Vector3(batteryLevel * m_originalBatteryPanelScaleX, myBatteryPanel.localScale.y, myBatteryPanel.localScale.z);
        }

        private void setSystemTimeText(string systemTimeText)
        {
            myClockText.text = systemTimeText;
        }
    }
}
