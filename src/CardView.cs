/*
 * Shows one card from its CardModel. It loads the theme sprites, shows the side that matches
 * model.faceUp with or without a flip animation, shakes the card, and reports position changes.
 * Awake wires the card into the sibling CardDragger, CardPointerDownUp and CardClicker components.
 * Every face change enables dragging and pointer handling only for face-up cards outside the
 * talons and stock. setUp must run before the face and path methods, since they read m_model.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo
{
	public class CardView : PositionPanel
	{
        public Image myFrontImage;
        public Image myBackImage;
        public Image myRankImage;
		public Image myTypeBadgeImage;
		public Image myNormalTypeImage;

       /// <summary>
       /// Joins a directory and a file name into a Resources path, for example "A/B" and "C" give
       /// "A/B/C".
       /// </summary>
       private const string FORMAT_IMAGE_PATH = "{0}/{1}";
       private const string DESCRIPTION_CARD_FRONT_IMAGE = "card front image";
       private const string DESCRIPTION_CARD_RANK_IMAGE = "card rank image";
       private const string DESCRIPTION_CARD_TYPE_BADGE_IMAGE = "card type badge image";
       private const string DESCRIPTION_CARD_NORMAL_TYPE_IMAGE = "card normal type image";
       private const string DESCRIPTION_CARD_BACK_IMAGE = "card back image";

		private CardModel m_model;
		private CardDragger m_cardDragger;
		private CardPointerDownUp m_cardPointerDownUp;
		private CardClicker m_cardClicker;
		private Image[] m_imagesInChildren;
		private FlipOverAction m_flipOverAction;
		/// <summary>
		/// Built once in Awake and attached to the final leg of every shake.
		/// </summary>
		private System.Action m_shakeCompleted;
		/// <summary>
		/// Once set, setUpComponents leaves the dragger and pointer handler as they are.
		/// </summary>
		private bool m_isForHint = false;

		protected override void Awake ()
		{
			base.Awake();
			
			// All three input components must be on this GameObject; GetComponent returns null
			// otherwise, and the setCardView calls below would throw.
			m_cardDragger = GetComponent<CardDragger>();
			m_cardPointerDownUp = GetComponent<CardPointerDownUp>();
			
            m_imagesInChildren = GetComponentsInChildren<Image>();
			m_cardClicker = GetComponent<CardClicker>();
			
			m_cardDragger.setCardView(this);
			m_cardPointerDownUp.setCardView(this);
			m_cardClicker.setCardView(this);
			
			m_flipOverAction = new FlipOverAction(gameObject);
			m_shakeCompleted = () =>
			{
				notify<EventUnsetTweeningData>(EventWithouParameters<EventUnsetTweeningData>.acquire());
			};
		}
		
	    public CardModel model
	    {
	        get
	        {
	            return m_model;
	        }
	    }
		
		public bool isTweening
		{
			get
			{
				// True while any tween runs on the card itself (moves, shakes, the flip's scale
				// tween) or on either face image.
				return LeanTween.isTweening (gameObject) || LeanTween.isTweening (myFrontImage.gameObject) || LeanTween.isTweening (myBackImage.gameObject);				
			}
		}
		
	    public bool faceUp
	    {
	        get
	        {
	            // Counts as face-up only when the front is active and the back is not; both active
	            // or both inactive counts as face-down.
	            return myFrontImage.gameObject.activeSelf && !myBackImage.gameObject.activeSelf;
	        }
	    }
	    
	    public CardDragger cardDragger
	    {
	        get
	        {
	            return m_cardDragger;
	        }
	    }

	    public CardPointerDownUp cardPointerDownUp
	    {
	        get
	        {
	            return m_cardPointerDownUp;
	        }
	    }

	    public bool isDragging
	    {
	        get
	        {
	            return m_cardDragger.isDragging;
	        }
	    }

	    public Image[] imagesInChildren
	    {
	        get
	        {
	            return m_imagesInChildren;
	        }
	    }
	
	    public bool isForHint
	    {
	        get
	        {
	            return m_isForHint;
	        }
	    }
	    
	    public void setUp (CardModel model)
		{
			// A null model leaves the view untouched, including any earlier model.
			if (model == null) {
				return;
			}
			
			m_model = model;
			setUpImage (myFrontImage, getFrontImagePath(),  DESCRIPTION_CARD_FRONT_IMAGE);
		    setUpImage(myRankImage, getRankImagePath(), m_model.color, DESCRIPTION_CARD_RANK_IMAGE);
		    setUpImage (myTypeBadgeImage, getTypeBadgeImagePath(), DESCRIPTION_CARD_TYPE_BADGE_IMAGE);
			setUpImage (myNormalTypeImage, getNormalTypeImagePath(), DESCRIPTION_CARD_NORMAL_TYPE_IMAGE);
			setUpImage (myBackImage, getBackImagePath(),  DESCRIPTION_CARD_BACK_IMAGE);
			// Shows the model's side at once, with no animation, and refreshes the input
			// components.
			setUpFaceUp(false, null);
		}
		
	    public void setIsForHint()
        {
            m_isForHint = true;
        }

	    /// <summary>
	    /// The animated path finishes in the flip's tween callback, while the immediate path calls
	    /// onFlipOverCompleted synchronously. In both cases setUpComponents runs right away, so
	    /// input follows the model's face rather than the face visible mid-flip.
	    /// </summary>
	    public void setUpFaceUp (bool hasAnimation, System.Action onFlipOverCompleted = null)
		{
			if (hasAnimation) {
				flipOver(onFlipOverCompleted);				
			} else {
				flipOverImmediately();
				if (onFlipOverCompleted != null) {
					onFlipOverCompleted();					
				}
			}
			
			setUpComponents ();
		}
		
        /// <summary>
        /// Moves the card left and right about its current local x with shrinking amplitude, then
        /// returns it and fires m_shakeCompleted. For example, roundTimes 4, distance 10,
        /// distanceDelta 2, time 0.1 and timeDelta 0.02 give moves to x-10 in 0.1, x+8 in 0.16, x-6
        /// in 0.12, and back to x in 0.04.
        /// </summary>
        public void shake()
		{
            float originXPosition = gameObject.transform.localPosition.x;
            LTSeq aSeq = LeanTween.sequence(true);
            int roundTimes = TableManager.instance.getClientParamsItem().cardShakeRoundTimes;
            float distance = TableManager.instance.getClientParamsItem().cardShakeDistance;
            float distanceDelta = TableManager.instance.getClientParamsItem().cardShakeDistanceDelta;
            float time = TableManager.instance.getClientParamsItem().cardShakeTime;
            float timeDelta = TableManager.instance.getClientParamsItem().cardShakeTimeDelta;
            int directionFactor = -1;

            aSeq.append(LeanTween.moveLocalX(gameObject, 
			                                 originXPosition + directionFactor * distance,
			                                 time));
            
            // The middle legs alternate sides and cross from one side of the origin to the other,
            // hence twice the base time. With roundTimes of 2 or less this loop is skipped.
            for (int i = 1; i < roundTimes - 1; ++i)
            {
                directionFactor = -directionFactor;
                aSeq.append(LeanTween.moveLocalX(gameObject,
                               originXPosition + directionFactor * (distance - i * distanceDelta),
                                                 2 * (time - i * timeDelta)));
            }

            aSeq.append(LeanTween.moveLocalX(gameObject, originXPosition,
                                time - (roundTimes - 1) * timeDelta).setOnComplete(m_shakeCompleted));
		}

        public void setPosition (PositionInfo.Position position)
        {
            m_positionInfo.position = position;
            // Only the stored position changes here; setUpComponents is not rerun, so drag
            // enabling updates on the next face change.
            notify<EventCardPositionChanged>(EventOneObject<EventCardPositionChanged, CardView>.acquire(this));
        }

		
        protected override void registerEvents ()
        {
        }

		private string getFrontImagePath ()
		{
		    return Utils.instance.cardPool.cardTheme.frontImagePath;
		}

		private string getRankImagePath ()
		{
			string directory = Utils.instance.cardPool.cardTheme.rankImageDirectory;
			string file = m_model.rank.ToString();	
			return getImagePath (directory, file);
		}
		
		private string getTypeBadgeImagePath ()
		{
			string directory = Utils.instance.cardPool.cardTheme.typeBadgeImageDirectory;
			string file = m_model.type.ToString();	
			return getImagePath (directory, file);
		}
		
		private string getNormalTypeImagePath ()
		{
			string directory = Utils.instance.cardPool.cardTheme.typeNormalImageDirectory;
			string file = m_model.type.ToString();	
			return getImagePath (directory, file);
		}
			
		private string getBackImagePath ()
		{
		    return Utils.instance.cardPool.cardTheme.backImagePath;
		}

		private string getImagePath (string directory, string file)
		{
			return StringUtils.generateString (FORMAT_IMAGE_PATH, directory, file);
		}
		
		/// <summary>
		/// A missing Image, or a path that loads no sprite, leaves the current sprite in place.
		/// Resources.Load takes a path inside a Resources folder with no file extension.
		/// </summary>
		private void setUpImage (Image anImage, string imagePath, string whichImage)
		{
			if (anImage == null) {
				return;
			}
			
			Sprite sprite = Resources.Load<Sprite>(imagePath);
			
			if (sprite == null) {
				return;
			}
			
			anImage.sprite = sprite;
		}
		
		private void setUpImage (Image anImage, string imagePath, Color color, string whichImage)
		{
			if (anImage == null) {
				return;
			}
			
			setUpImage (anImage, imagePath, whichImage);
			anImage.color = color;
		}
		
		private void flipOver (System.Action onFlipOverCompleted)
		{
			// If the card already shows the model's side, the callback runs now and the animation
			// is skipped.
			if (faceUp == m_model.faceUp) {
				if (onFlipOverCompleted != null) {
					onFlipOverCompleted ();
				}
				return;
			}
			
			float cardFrontFlipOverTime = TableManager.instance.getClientParamsItem().cardFrontFlipOverTime;
			float cardBackFlipOverTime = TableManager.instance.getClientParamsItem().cardBackFlipOverTime;
			// Picks the face that appears (zoomIn) and the face that leaves (zoomOut) from the
			// model's target side, each with its own duration.
			GameObject zoomIn = 
				m_model.faceUp ? myFrontImage.gameObject : myBackImage.gameObject;
			float zoomInTime =
				m_model.faceUp ? cardFrontFlipOverTime : cardBackFlipOverTime;
			GameObject zoomOut = 
				m_model.faceUp ? myBackImage.gameObject : myFrontImage.gameObject;
			float zoomOutTime =
				m_model.faceUp ? cardBackFlipOverTime : cardFrontFlipOverTime;
			
			float originalScaleX = gameObject.transform.localScale.x;
			// In the first half the leaving face stays visible while the card's x scale shrinks to
			// 0. FlipOverAction then swaps the faces and grows the card back to originalScaleX.
			zoomOut.SetActive (true);
			zoomIn.SetActive (false);

			m_flipOverAction.setData(zoomIn, zoomOut, onFlipOverCompleted, 
			                         originalScaleX, zoomInTime);
			LeanTween.scaleX (gameObject, 0.0f, zoomOutTime).setOnComplete (m_flipOverAction.result);
		}
		
		private void flipOverImmediately ()
		{
			myFrontImage.gameObject.SetActive (m_model.faceUp);
			myBackImage.gameObject.SetActive (!m_model.faceUp);
		}
		
		private void setUpComponents ()
		{
			PositionInfo.Position position = m_positionInfo.position;
            bool isForDragging = ! ((position == PositionInfo.Position.firstTalon)
                                    || (position == PositionInfo.Position.secondTalon)
                                    || (position == PositionInfo.Position.stock));
            if (! m_isForHint)
            {
                m_cardDragger.enabled = m_model.faceUp && isForDragging;
                m_cardPointerDownUp.enabled = m_model.faceUp && isForDragging;
            }
		}
		
		/// <summary>
		/// Carries the second half of a flip across tween callbacks. setData must run before result
		/// is handed to LeanTween, and both delegates are created once in the constructor.
		/// </summary>
		private class FlipOverAction
		{
			private GameObject m_gameObject;
			private GameObject m_zoomIn;
			private GameObject m_zoomOut;
			private System.Action m_onFlipOverCompleted;
			private float m_originalScaleX;
			private float m_zoomInTime;
			
		    private System.Action m_flipOverCompletedAction;
		    private System.Action m_flipOver;

			public FlipOverAction (GameObject gameObject)
			{
				m_gameObject = gameObject;
			    m_flipOverCompletedAction = () =>
			    {
			        onFlipOverCompleted();
			    };
			    
			    m_flipOver = () =>
			    {
			       flipOver();
			    };
			}
			
			public void setData (GameObject zoomIn, GameObject zoomOut,
			                     System.Action onFlipOverCompleted,
			                     float originalScaleX, float zoomInTime)
			{
				m_zoomIn = zoomIn;
				m_zoomOut = zoomOut;
				m_onFlipOverCompleted = onFlipOverCompleted;
				m_originalScaleX = originalScaleX;
				m_zoomInTime = zoomInTime;
			}

		    public System.Action result
		    {
		        get
		        {
		            return m_flipOver;
		        }
		    }

		    private void onFlipOverCompleted ()
			{
				if (m_onFlipOverCompleted != null) {
					m_onFlipOverCompleted ();				
				}
			}
			
			private void flipOver ()
			{
                // Swaps the faces while the card has zero width, then scales it back; the caller's
                // callback runs after this tween ends.
                m_zoomOut.SetActive(false);
                m_zoomIn.SetActive(true);
				LeanTween.scaleX (m_gameObject, m_originalScaleX, m_zoomInTime).setOnComplete (m_flipOverCompletedAction);
			}
		}
	}
}
