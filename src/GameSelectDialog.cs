/*
 * Dialog that offers a new game, a replay, or resuming the current game. Showing it pauses game
 * time and makes resume the default choice, so closing it without a button resumes play. A button
 * replaces the choice and hides the dialog, and hiding shows an interstitial. The chosen handler
 * runs only when EventInterstitialClosed arrives, and is then cleared.
 */
namespace TalsaTo
{
	public class GameSelectDialog : DialogBase
	{
        private GameSelectHandler m_handler = null;
		private NewGameHandler m_newGameHandler = new NewGameHandler();
		private ReplayGameHandler m_replayGameHandler = new ReplayGameHandler();
		private ResumeGameHandler m_resumeGameHandler = new ResumeGameHandler();

		public GameSelectDialog ()
		{
		}

        protected void handleNewGame ()
        {
			m_handler = m_newGameHandler;
		}

        protected void handleReplayGame ()
        {
			m_handler = m_replayGameHandler;
		}

        protected void handleResumeGame ()
        {
			m_handler = m_resumeGameHandler;
		}

        public void onNewGameButtonClick ()
        {
            handleNewGame();
            hide();
        }

        public void onReplayGameButtonClicked ()
        {
            handleReplayGame();
            hide();
        }

        public void onResumeGameButtonClick ()
        {
            handleResumeGame();
            hide ();
        }
        
        protected override void registerEvents ()
        {
            this.registerEvent<EventInterstitialClosed>(
                eventInterstitialClosed, Constants.DEFAULT_EVENT_PRIORITY);
        }
        
        protected override void onShow()
        {
            // The choice is reset on every show, so a choice from an earlier showing never carries
            // over.
            m_handler = m_resumeGameHandler;
            TopBottomManager.instance.pauseGameTime();
        }
        
        protected override void onHide()
		{
		    // The dialog's own hide animation has already finished by the time this runs.
		    InterstitialManager.instance.show();
        }

        private void eventInterstitialClosed(EventInterstitialClosed anEvent)
        {
            // The handler is null once it has been handled, so an interstitial closing with no
            // pending choice does nothing.
            if (m_handler != null)
            {
                m_handler.handle();
                m_handler = null;
            }
        }

        /// <summary>
        /// Each handler forwards to one call: start a new game, replay the game, or resume game
        /// time.
        /// </summary>
        private abstract class GameSelectHandler
        {
            public abstract void handle();
        }

        private class NewGameHandler: GameSelectHandler
        {
            public NewGameHandler()
            {
            }

            public override void handle()
            {
                GameData.instance.playANewGame();
            }
        }

        private class ReplayGameHandler: GameSelectHandler
        {
            public ReplayGameHandler()
            {
            }

            public override void handle()
            {
                GameData.instance.playGameAgain();
            }
        }

        private class ResumeGameHandler: GameSelectHandler
        {
            public ResumeGameHandler()
            {
            }

            public override void handle()
            {
                TopBottomManager.instance.resumeGameTime();
            }
        }
    }
}
