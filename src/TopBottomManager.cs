/*
 * Runs periodic status updates from a single clock built by summing frame times. Each frame it
 * checks three deadlines on that clock. When one is reached, it schedules the next from the
 * interval in the client parameters table and does its work: sending the battery level, sending
 * the wall-clock time when the hour or minute changes, and advancing the stored game time while it
 * is not paused. It also turns each score event into a score change plus one move.
 */
using GoogleMobileAds.Api;
using MyDataLib;
using MySingleton;
using System;
using UnityEngine;

namespace TalsaTo
{
    public class TopBottomManager : SingletonBaseHavingEvent<TopBottomManager>
    {
        private const string FORMAT_FOR_SYSTEM_TIME = "HH:mm";
        /// <summary>
        /// Seconds of frame time summed since updates began; the deadlines use the same scale and
        /// start at 0, so the battery and system time fire on the first frame.
        /// </summary>
        private float m_timeDelta;
        private float m_nextTimeDeltaToUpdateBattery;
        private float m_nextTimeDeltaToUpdateSystemTime;
        private float m_nextTimeDeltaToUpdateGameTime;
        /// <summary>
        /// A negative value means the next game-time tick captures a new base instead of advancing;
        /// resume and the reset event set it back to -1.
        /// </summary>
        private float m_originalGameTime = -1;
        private float m_gameTimeBase;
        private int m_systemTimeHour;
        private int m_systemTimeMinute;
        private bool m_gameTimePaused = true;

        public TopBottomManager()
        {
        }

        // Update is called once per frame
        void Update()
        {
            m_timeDelta += Time.deltaTime;
            updateBatteryLevel();
            updateSystemTime();
            updateGameTime();
        }

        public void pauseGameTime()
        {
            m_gameTimePaused = true;
        }

        public void resumeGameTime()
        {
            m_gameTimePaused = false;
            m_originalGameTime = -1;
        }


        protected override void registerEvents()
        {
            this.registerEvent<EventGameTimeReset>(eventGameTimeReset);
            this.registerEvent<EventAddScore>(eventAddScore);
        }

        private void updateBatteryLevel()
        {
            if (m_timeDelta >= m_nextTimeDeltaToUpdateBattery)
            {
                m_nextTimeDeltaToUpdateBattery = m_timeDelta + SingletonBase<TableManager>.instance.getClientParamsItem().intervalToUpdateBatteryLevel;
                notify(EventOneFloat<EventUpdateBatteryLevel>.acquire(SystemInfo.batteryLevel));
            }
        }

        private void updateSystemTime()
        {
            if (m_timeDelta >= m_nextTimeDeltaToUpdateSystemTime)
            {
                m_nextTimeDeltaToUpdateSystemTime = m_timeDelta + SingletonBase<TableManager>.instance.getClientParamsItem().intervalToUpdateSystemTime;
                DateTime dateTime = DateTime.Now;
                // Only a change of hour or minute triggers a broadcast, so checks within the same
                // minute send nothing.
                if (m_systemTimeHour != dateTime.Hour || m_systemTimeMinute != dateTime.Minute)
                {
                    m_systemTimeHour = dateTime.Hour;
                    m_systemTimeMinute = dateTime.Minute;
                    string value = DateTime.Now.ToString(FORMAT_FOR_SYSTEM_TIME);
                    notify(EventOneObject<EventUpdateSystemTime, string>.acquire(value));
                }
            }
        }

        /// <summary>
        /// On the first tick after a resume or reset, records the clock and the stored game time;
        /// later ticks compute the captured time plus the clock time elapsed since. For example,
        /// 10.4 s captured at clock 5.0 gives 12.1 at clock 6.7; its floor of 12 differs from the
        /// floor of the currently stored 10.4, so 12.1 is written. A write happens only when the
        /// whole-second value changes.
        /// </summary>
        private void updateGameTime()
        {
            if (m_gameTimePaused)
            {
                return;
            }
            if (m_timeDelta >= m_nextTimeDeltaToUpdateGameTime)
            {
                m_nextTimeDeltaToUpdateGameTime = m_timeDelta + SingletonBase<TableManager>.instance.getClientParamsItem().intervalToUpdateGameTime;
                float originalGameTimeInSeconds = GameData.instance.gameTime;
                if (m_originalGameTime < 0)
                {
                    m_gameTimeBase = m_timeDelta;
                    m_originalGameTime = originalGameTimeInSeconds;
                }
                else
                {
                    float gameTimeInSeconds = m_originalGameTime + m_timeDelta - m_gameTimeBase;
                    int gameTimeInRoundedSeconds = Mathf.FloorToInt(gameTimeInSeconds);
                    if (gameTimeInRoundedSeconds != Mathf.FloorToInt(originalGameTimeInSeconds))
                    {
                        GameData.instance.setGameTime(gameTimeInSeconds);
                    }
                }
            }
        }

        private void eventGameTimeReset(EventGameTimeReset anEvent)
        {
            m_originalGameTime = -1;
        }

        private void eventAddScore(EventAddScore anEvent)
        {
            // Every score event also counts as exactly one move, whatever its delta.
            GameData.instance.addScore(anEvent.scoreDelta);
            GameData.instance.increaseMove();
        }
    }
}
