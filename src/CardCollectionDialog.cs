/*
 * Dialog that lets the player choose automatic or manual card collection. A button stores the
 * matching handler and starts hiding the dialog. Only when the hide animation ends does onHide run
 * that handler, once, and then clear it, so closing the dialog any other way collects nothing.
 * Showing the dialog pauses game time.
 */
using UnityEngine;

namespace TalsaTo
{
	public class CardCollectionDialog : DialogBase
	{
        private CardCollectionHandler m_handler = null;
		private CollectAutomaticallyHandler m_automaticallyHandler = new CollectAutomaticallyHandler();
		private CollectManuallyHandler m_manuallyHandler = new CollectManuallyHandler();
		
		public CardCollectionDialog ()
		{
		}
		
        protected override void registerEvents ()
        {
        }

		public void onAutomaticallyButtonClick ()
		{
			m_handler = m_automaticallyHandler;
            hide();
        }
		
		public void onManuallyButtonClicked ()
		{
			m_handler = m_manuallyHandler;
             hide();
        }
        
        protected override void onShow()
        {
            TopBottomManager.instance.pauseGameTime();
        }
        
        protected override void onHide()
		{
            if (m_handler != null)
            {
                m_handler.handle();
                m_handler = null;                
            }
		}
		
		/// <summary>
		/// Each handler subclass forwards to one collection method on the board model.
		/// </summary>
		private abstract class CardCollectionHandler
		{
			public abstract void handle ();
		}

		private class CollectAutomaticallyHandler : CardCollectionHandler
		{
			public CollectAutomaticallyHandler ()
			{
			}
			
			public override void handle ()
			{
				GameBoardManager.instance.model.collectCardAutomatically ();
			}
		}

		private class CollectManuallyHandler : CardCollectionHandler
		{
			public CollectManuallyHandler ()
			{
			}
			
			public override void handle ()
			{
				GameBoardManager.instance.model.collectCardManually ();
			}
		}
    }
}
