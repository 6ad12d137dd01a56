/*
 * Base for dialogs that slide vertically into view over a mask. Awake records the hidden position
 * and makes the background invisible. show tweens the dialog to a target y, fades the background
 * in and arms the mask before calling onShow. hide slides the dialog back and fades it out; only
 * after the hiding time does it clear and deactivate the mask and call the subclass's onHide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo
{
	public abstract class DialogBase : MonoBehaviourHavingEvent
	{	
        public DialogMaskView myMaskView;
        public GameObject myBackground;
        public bool myCloseOnTouch;

        private Image m_backgroundImage;
        private RectTransform m_backgroundRectTransform;
        /// <summary>
        /// This starting position is where hide returns the dialog, and only its y is used.
        /// </summary>
        private Vector3 m_originalPosition;
		private System.Action m_onHide;
		
		protected DialogBase ()
		{
		}

	    private void Awake ()
	    {
	        m_backgroundImage = myBackground.GetComponent<Image>();
	        m_backgroundRectTransform = myBackground.GetComponent<RectTransform>();
	        m_originalPosition = transform.position;
            setInvisible();

	        m_onHide = () =>
	        {
                myMaskView.reset();
	            myMaskView.gameObject.SetActive(false);
                onHide();
	        };
	    }
	    
        public RectTransform backgroundRectTransform
        {
            get { return m_backgroundRectTransform; }
        }
        
		public void show (Vector3 targetPosition)
		{
			float showingDialogAnimationTime = TableManager.instance.getClientParamsItem().showingDialogAnimationTime;
            LeanTween.moveY(gameObject, targetPosition.y, showingDialogAnimationTime).setEaseInOutCubic();
            LeanTween.alpha(m_backgroundRectTransform, Constants.FADE_IN_ALPHA, showingDialogAnimationTime).setEaseInOutCubic();
            myMaskView.gameObject.SetActive(true);
	        myMaskView.setDialogBase(this);
            onShow();
		}

        private void setInvisible()
        {
            HelperFunctions.setInvisible(m_backgroundImage);
        }

        public void hide()
        {
			// hide is ignored while any tween on the dialog runs, including the show slide, so
			// repeated taps start only one hide.
			if (LeanTween.isTweening (gameObject)) {
				return;
			}
			
			float hidingDialogAnimationTime = TableManager.instance.getClientParamsItem().hidingDialogAnimationTime;
            LeanTween.moveY(gameObject, m_originalPosition.y, hidingDialogAnimationTime).setEaseInOutCubic();
            LeanTween.alpha(m_backgroundRectTransform, Constants.FADE_OUT_ALPHA, hidingDialogAnimationTime).setEaseInOutCubic();
            LeanTween.delayedCall(hidingDialogAnimationTime, m_onHide);
        }

	    protected abstract void onShow();
        protected abstract void onHide();
    }
}
