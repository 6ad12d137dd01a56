/*
 * Unity singleton component that owns the PlayerModel and passes game actions such as scoring,
 * moves and new games through to it. Update adds up frame time and saves the player when it is
 * dirty, once per interval read from the client params table. On pause or focus loss it saves the
 * player and then flushes LocalStorage. It also holds actions for each view until that view
 * reports it is ready, then runs them once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    public class GameData : SingletonBase<GameData>
    {
        public enum EventReceiverReady
        {
            bottomView,
            topView,
            gameBoardView,
        }


        private PlayerModel m_player;
        
        /// <summary>
        /// Sum of Time.deltaTime since updates began, so it follows the scaled game clock.
        /// </summary>
        private float m_timeDelta;
        /// <summary>
        /// Starts at 0, so the first Update already tries to save and schedules the next save.
        /// </summary>
        private float m_nextTimeDeltaToSave;


        private Dictionary<EventReceiverReady, List<Action>> m_actionWhenEventReceiverReady = new Dictionary<EventReceiverReady, List<Action>>();

        public GameData() { }

        public float gameTime { get { return m_player.gameTime; } }

        /// <summary>
        /// The player exists only after Awake; calls made before it find m_player null.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_player = PlayerModel.create();
        }

        private void Update()
        {
            m_timeDelta += Time.deltaTime;
            updateForSavingPlayer();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                trySavePlayer();
                LocalStorage.instance.save();
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                trySavePlayer();
                LocalStorage.instance.save();
            }
        }

        private void trySavePlayer()
        {
            if (m_player.isDirty)
            {
                m_player.save();
            }
        }

        /// <summary>
        /// The interval is read from the table on each save. Example: a save at 0.02 s with an
        /// interval of 30 schedules the next one at 30.02 s.
        /// </summary>
        private void updateForSavingPlayer()
        {
            if (m_timeDelta >= m_nextTimeDeltaToSave)
            {
                float savingInterval = TableManager.instance.getClientParamsItem().saveInterval;
                m_nextTimeDeltaToSave = m_timeDelta + savingInterval;

                trySavePlayer();
            }
        }

        public void playANewGame()
        {
            m_player.playANewGame();
        }

        public void setGameTime(float gameTime)
        {
            m_player.setGameTime(gameTime);
        }

        public void addScore(int score)
        {
            m_player.addScore(score);
        }
        
        public void increaseMove()
        {
            m_player.increaseMove();
        }

        public void playGameAgain()
        {
            m_player.playGameAgain();
        }

        public void onCardDealCompleted()
        {
            m_player.handleStage();
        }

        /// <summary>
        /// Several actions can wait on the same receiver; they run in the order they were added.
        /// </summary>
        public void addActionWhenEventReceiverReady(EventReceiverReady viewReady, Action action)
        {
            if (!m_actionWhenEventReceiverReady.ContainsKey(viewReady))
            {
                m_actionWhenEventReceiverReady[viewReady] = new List<Action>();
            }
            m_actionWhenEventReceiverReady[viewReady].Add(action);
        }

        /// <summary>
        /// Null entries are skipped. Actions added to the same receiver during the loop run in this
        /// same pass, because Count is checked on each iteration. The entry is then removed, so
        /// later registrations wait for the next ready call.
        /// </summary>
        public void onEventReceiverReady(EventReceiverReady viewReady)
        {
            if (!m_actionWhenEventReceiverReady.ContainsKey(viewReady))
            {
                return;
            }

            List<Action> actionList = m_actionWhenEventReceiverReady[viewReady];
            for (int i = 0; i < actionList.Count; ++i)
            {
                if (actionList[i] != null)
                {
                    actionList[i]();
                }
            }

            m_actionWhenEventReceiverReady.Remove(viewReady);
        }
    }
}
