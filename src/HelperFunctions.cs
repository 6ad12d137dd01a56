/*
 * Provides static helpers for the card UI, mostly built around moving a CardView between
 * PositionPanels. moveCard starts a LeanTween move toward the point from getCardPosition. A pooled
 * MoveCardCallback calls detachCard when the tween starts, which reparents the card under the card
 * pool and turns off raycasts. When the tween completes, the callback calls attachCard to stretch
 * the card into the target panel, then runs the caller's callback and returns itself to a static
 * stack. Scene objects found by tag are cached in static fields. The file also holds enum
 * conversion, a JSON key test, matching foundation and tableau positions, an in-place shuffle and
 * rect helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using LitJson;
using System.Reflection;
using UnityEngine.UI;

namespace TalsaTo
{
    public static class HelperFunctions
    {
        /// <summary>
        /// The target point is computed once, when moveCard is called, so later layout changes to
        /// the panel do not redirect this tween. The returned LTDescr lets the caller adjust or
        /// cancel it.
        /// </summary>
        public static LTDescr moveCard(CardView cardView, PositionPanel positionPanel, float interval, float deltaY, Action onMoveCompleted)
        {
            MoveCardCallback moveCardcallback = MoveCardCallback.acquire(cardView, positionPanel, deltaY, onMoveCompleted);
            Vector2 position = getCardPosition(positionPanel, deltaY);

            // start and complete are delegates created once per MoveCardCallback object, so each
            // move reuses them rather than building new closures.
            return LeanTween.move(cardView.gameObject, position, interval).setOnStart(moveCardcallback.start).setOnComplete(moveCardcallback.complete).setEaseInOutCubic();
        }

        /// <summary>
        /// Reparents the card under the card pool while keeping its world position (true), so the
        /// card does not jump on screen. As last sibling it draws above the other children.
        /// Raycasts are turned off so the moving card takes no pointer input.
        /// </summary>
        public static void detachCard(CardView cardView)
        {
            GameObject cardPoolGameObject = getCardPoolGameObject();
            cardView.transform.SetParent(cardPoolGameObject.transform, true);
            cardView.transform.SetAsLastSibling();

            setRaycastsEnable(cardView, false);
        }

        /// <summary>
        /// Keeps world position while reparenting, then zeroes the offsets and sets the anchors to
        /// 0..1. Together these stretch the card to fill the panel's rect exactly.
        /// </summary>
        public static void attachCard(CardView cardView, PositionPanel positionPanel, float deltaY = 0)
        {
            Vector2 anchorMin = new Vector2(0, 0);
            Vector2 anchorMax = new Vector2(1, 1);

            // RectTransform will be revised, so it do not need set the local position to zero again
            cardView.transform.SetParent(positionPanel.transform, true);
            RectTransform rectTransform = cardView.rectTransform;
            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
            rectTransform.anchorMin = anchorMin;
            rectTransform.anchorMax = anchorMax;

            // Position of CardView would not be in the last order automatically
            // Next two statements must be placed behind !!!
            cardView.transform.SetAsLastSibling();
            // adjustSize runs after deltaY is assigned, so the adjuster sizes the card with this
            // call's value rather than a previous one.
            PanelSizeAdjuster panelSizeAdjuster = cardView.panelSizeAdjuster;
            panelSizeAdjuster.deltaY = deltaY;
            panelSizeAdjuster.adjustSize();

            // Raycasts come back on only once the card sits in its panel, which undoes detachCard.
            setRaycastsEnable(cardView, true);
        }

        public static GameBoardView getGameBoardView()
        {
            // Unity's overloaded != treats a destroyed component as null, so if the cached view
            // has been destroyed, the tag lookup runs again.
            if (m_gameBoardView != null)
            {
                return m_gameBoardView;
            }

            // Needs an object tagged TAG_GAME_BOARD in the scene with a GameBoardView component.
            GameObject gameBoardViewGameObject = GameObject.FindGameObjectWithTag(Constants.TAG_GAME_BOARD);
            m_gameBoardView = gameBoardViewGameObject.GetComponent<GameBoardView>();

            return m_gameBoardView;
        }

        public static GameObject getCardPoolGameObject()
        {
            return getGameObject(Constants.TAG_CARD_POOL);
        }

        public static GameObject getHaloPoolGameObject()
        {
            return getGameObject(Constants.TAG_HALO_POOL);
        }

        private static GameObject getGameObject(string tag)
        {
            // Each tag is searched for only once. Whatever FindGameObjectWithTag returned,
            // including null, stays in the dictionary for later calls.
            if (!m_gameObjects.ContainsKey(tag))
            {
                m_gameObjects[tag] = GameObject.FindGameObjectWithTag(tag);
            }

            return m_gameObjects[tag];
        }

        /// <summary>
        /// Moves down from the panel's pivot by deltaY sprite heights, scaled by how far the sprite
        /// is shrunk to fit the image. For example, a 100x150 image with a 200x280 sprite gives
        /// ratios 0.5 and about 0.54, so ratio is 0.5. With deltaY 0.2, the local point is (0,
        /// -0.2*280*0.5) = (0, -28), and TransformPoint converts it to world space.
        /// </summary>
        public static Vector2 getCardPosition(PositionPanel positionPanel, float deltaY)
        {
            // Conside that the sprite would scale down
            // finalRect/finalRect.sprite = initialRect/initialRect.sprite.  
            Image image = positionPanel.image;
            Rect imageRect = image.rectTransform.rect;
            Rect spriteRect = image.sprite.rect;

            // Min picks the scale of whichever axis is tighter, as for a sprite fitted with its
            // aspect ratio kept.
            float ratio = Mathf.Min(imageRect.width / spriteRect.width, imageRect.height / spriteRect.height);

            return positionPanel.rectTransform.TransformPoint(new Vector2(0, -deltaY * spriteRect.height * ratio));
        }

        public static E toEnum<E>(string enumerator)
            where E : struct, IConvertible
        {
            // Enum.Parse matches names case-sensitively and throws ArgumentException for an
            // unknown name. Its boxed result goes to the object overload for unboxing.
            return toEnum<E>(Enum.Parse(typeof(E), enumerator));
        }

        public static E toEnum<E>(int enumerator)
            where E : struct, IConvertible
        {
            // Only defined values pass. For an enum with members 0 to 3, the value 5 skips this
            // branch and throws with a message such as "incorrect Name: 5".
            if (Enum.IsDefined(typeof(E), enumerator))
            {
                // ToString gives the number as text, for example "2", and Enum.Parse accepts
                // numeric text as well as names.
                return toEnum<E>(Enum.Parse(typeof(E), enumerator.ToString()));
            }

            throw new ArgumentException(StringUtils.generateString(FORMAT_ARGUMENTEXCEPTION, typeof(E).Name, enumerator), typeof(E).Name);
        }

        public static E toEnum<E>(object enumerator)
            where E : struct, IConvertible
        {
            // Unboxes. Callers here pass boxed E values from Enum.Parse or Enum.GetValues.
            return (E) enumerator;
        }

        public static bool hasJsonKey(this JsonData jsonData, string key)
        {
            // Null and non-object JSON (arrays, strings, numbers) return false before Keys is
            // read.
            if (jsonData == null || jsonData.IsObject == false)
            {
                return false;
            }

            return jsonData.Keys.Contains(key);
        }

        /// <summary>
        /// Tests every defined Position against the card. Matches go into the list for
        /// firstFoundation..fourthFoundation or the seven tableau piles, and other positions are ignored. The
        /// lists are appended to, not cleared.
        /// </summary>
        public static void getMatchedPositions(CardModel cardModel, List<PositionInfo.Position> matchedFoundations, List<PositionInfo.Position> matchedTableau)
        {
            // GetValues covers every Position, including ones outside the foundation and tableau
            // ranges, and each one is passed to isPositionMatched.
            System.Array allPositions = System.Enum.GetValues(typeof(PositionInfo.Position));
            for (int i = 0; i < allPositions.Length; i++)
            {
                PositionInfo.Position position = toEnum<PositionInfo.Position>(allPositions.GetValue(i));
                if (SingletonBase<GameBoardManager>.instance.isPositionMatched(position, cardModel) == true)
                {
                    // The range tests depend on the enum's value order. Foundations must lie
                    // between firstFoundation and fourthFoundation, and tableau piles between
                    // firstPileInTableau and seventhPileInTableau.
                    if (position >= PositionInfo.Position.firstFoundation && position <= PositionInfo.Position.fourthFoundation)
                    {
                        matchedFoundations.Add(position);
                    }
                    else if (position >= PositionInfo.Position.firstPileInTableau && position <= PositionInfo.Position.seventhPileInTableau)
                    {
                        matchedTableau.Add(position);
                    }
                }
            }
        }

        /// <summary>
        /// Works in place. Each index i swaps with i plus getNextRandom(Count - i). With 5 items at
        /// i = 2, the bound passed is 3 and a result r targets index 2 + r. An empty list does
        /// nothing.
        /// </summary>
        public static void shuffle<T>(List<T> list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                int nextIndex = SingletonBase<Utils>.instance.getNextRandom(list.Count - i) + i;
                T temp = list[nextIndex];
                list[nextIndex] = list[i];
                list[i] = temp;
            }
        }

        /// <summary>
        /// Keeps the RGB values and sets alpha to 0. The Image stays enabled, and its raycastTarget
        /// is unchanged.
        /// </summary>
        public static void setInvisible(Image image)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }

        /// <summary>
        /// Transforms the local top-left (xMin, yMax) and bottom-right (xMax, yMin) corners into
        /// world space. It then builds the Rect from the left and bottom of those points as min and
        /// the right and top as max.
        /// </summary>
        public static Rect getRectInWorldSpace(RectTransform rectTransform)
        {
            Vector3 min = rectTransform.transform.TransformPoint(new Vector3(rectTransform.rect.xMin, rectTransform.rect.yMax));
            Vector3 max = rectTransform.transform.TransformPoint(new Vector3(rectTransform.rect.xMax, rectTransform.rect.yMin));

            // min takes min.x and max.y, which are the world left and bottom edges, because the
            // points were taken at the top-left and bottom-right corners.
            return new Rect { min = new Vector2(min.x, max.y), max = new Vector2(max.x, min.y) };
        }

        private static void setRaycastsEnable(CardView cardView, bool enable)
        {
            // Covers the card's own image and every image in imagesInChildren, so no part of the
            // card receives raycasts while they are off.
            Image cardBack = cardView.image;
            cardBack.raycastTarget = enable;

            Image[] cardFaceImages = cardView.imagesInChildren;
            foreach (Image image in cardFaceImages)
            {
                image.raycastTarget = enable;
            }
        }

        /// <summary>
        /// Carries the per-move state for one tween. Instances come from the static stack and go
        /// back to it in onComplete. A move whose tween never reaches completion does not return
        /// its callback to the stack.
        /// </summary>
        private class MoveCardCallback
        {
            private void setData(CardView cardView, PositionPanel positionPanel, float deltaY, Action onMoveCompleted)
            {
                m_cardView = cardView;
                m_positionPanel = positionPanel;
                m_deltaY = deltaY;
                m_onMoveCompleted = onMoveCompleted;
            }

            private void resetData()
            {
                // Clears the card, panel and callback references, so a pooled instance holds none
                // of them.
                setData(null, null, 0, null);
            }

            public Action start { get { return m_onStartAction; } }
            public Action complete { get { return m_onCompleteAction; } }

            public MoveCardCallback()
            {
                // The lambdas are built once per object and call instance methods, so they always
                // act on the data set by the latest acquire.
                m_onStartAction = () => { onStart(); };
                m_onCompleteAction = () => { onComplete(); };
            }

            private void onStart()
            {
                // Guards against a null card, for example when a callback runs after resetData has
                // cleared the data.
                if (m_cardView != null)
                {
                    detachCard(m_cardView);
                }
            }

            private void onComplete()
            {
                // Reattachment needs both a card and a panel. The caller's callback runs even if
                // either one is missing.
                if (m_cardView != null && m_positionPanel != null)
                {
                    attachCard(m_cardView, m_positionPanel, m_deltaY);
                }

                if (m_onMoveCompleted != null)
                {
                    m_onMoveCompleted();
                }

                // Release comes last, after the caller's callback, because resetData would
                // otherwise clear m_onMoveCompleted before it runs.
                release();
            }

            public static MoveCardCallback acquire(CardView cardView, PositionPanel positionPanel, float deltaY, Action onMoveCompleted)
            {
                MoveCardCallback moveCardCallback = null;
                // A new object is made only when the stack is empty, so the stack grows to the
                // largest number of moves in flight at one time.
                if (m_moveCardCallbacks.Count == 0)
                {
                    moveCardCallback = new MoveCardCallback();
                }
                else
                {
                    moveCardCallback = m_moveCardCallbacks.Pop();
                }
                // setData overwrites all four fields, including the ones that resetData nulled.
                moveCardCallback.setData(cardView, positionPanel, deltaY, onMoveCompleted);

                return moveCardCallback;
            }

            public void release()
            {
                resetData();
                m_moveCardCallbacks.Push(this);
            }

            private CardView m_cardView;
            private PositionPanel m_positionPanel;
            private float m_deltaY;
            private Action m_onMoveCompleted;
            private Action m_onStartAction;
            private Action m_onCompleteAction;

            /// <summary>
            /// Static and shared by all moves. It is pushed in release and popped in acquire.
            /// </summary>
            private static Stack<MoveCardCallback> m_moveCardCallbacks = new Stack<MoveCardCallback>();
        }

        /// <summary>
        /// Filled by getGameBoardView on first use.
        /// </summary>
        private static GameBoardView m_gameBoardView = null;
        /// <summary>
        /// Maps each tag to the GameObject found on its first lookup.
        /// </summary>
        private static Dictionary<string, GameObject> m_gameObjects = new Dictionary<string, GameObject>();

        private const string FORMAT_ARGUMENTEXCEPTION = "incorrect {0}: {1}";
    }
}
