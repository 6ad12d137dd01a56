/*
 * Closes the active dialog when the player taps outside its background. A tap does nothing when no
 * dialog is set, when the dialog has myCloseOnTouch off, or when the press point lies inside the
 * background's world rectangle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalsaTo
{
	public class DialogMaskView : MonoBehaviour,IPointerClickHandler
	{
	    private DialogBase m_dialogBase;

		public DialogMaskView ()
		{
		}

	    public void setDialogBase(DialogBase dialogBase)
	    {
	        m_dialogBase = dialogBase;
	    }

	    public void reset()
	    {
	        m_dialogBase = null;
	    }
	    
		public void OnPointerClick (PointerEventData eventData)
		{
		    if (m_dialogBase == null)
		    {
		        return;
		    }

		    if (!m_dialogBase.myCloseOnTouch ||
		        HelperFunctions.getRectInWorldSpace(m_dialogBase.backgroundRectTransform).Contains(
					Camera.main.ScreenToWorldPoint(eventData.pressPosition)))
		    {
		        return;
		    }

			m_dialogBase.hide();
		}
	}
}
