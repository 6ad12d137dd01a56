/*
 * Keeps one CardModel for every pair of card type and card rank, plus two pooled CardView objects
 * per pair: one for play and one hint copy with its input components turned off. The constructor
 * builds the models at once. The views exist only after initializeViewPool runs, which loads the
 * panel prefab from the theme's path and instantiates two copies per model under the card pool
 * GameObject. getCardView and getHintCardView never create views; they look up the pooled
 * instance, activate it and return it. resetCardModelPool turns every model face down in place,
 * without rebuilding anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    public class CardPool
    {
        /// <summary>
        /// Two-level lookup, first by type and then by rank, filled by initializeModelPool for
        /// every enum value. getCardModel indexes it directly, so a pair that is not present throws
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<CardType.CardTypeEnum, Dictionary<CardRank.CardRankEnum, CardModel>> m_modelPool;
        /// <summary>
        /// Loaded by initializeCardPanelPrefab from the current theme and used as the template for
        /// both view pools.
        /// </summary>
        GameObject m_cardPanelPrefab;
        /// <summary>
        /// Playable views keyed the same way as m_modelPool. It stays null until initializeViewPool
        /// runs.
        /// </summary>
        Dictionary<CardType.CardTypeEnum, Dictionary<CardRank.CardRankEnum, CardView>> m_viewPool;
        /// <summary>
        /// Hint copies under the same keys, with dragging, position tracking, clicking and pointer
        /// handling disabled.
        /// </summary>
        Dictionary<CardType.CardTypeEnum, Dictionary<CardRank.CardRankEnum, CardView>> m_hintViewPool;
        /// <summary>
        /// Set only in the constructor, so in this class the theme row, and with it the prefab
        /// path, always comes from freeTheme1.
        /// </summary>
        CardTheme.CardThemeEnum m_cardThemeEnum;

        #region Property

        /// <summary>
        /// Looked up through the TableManager singleton on each access rather than cached here.
        /// </summary>
        public CardTheme.CardThemeItem cardTheme
        {
            get { return TableManager.instance.cardTheme.getItemByEnum(m_cardThemeEnum); }
        }

        #endregion

        public CardPool()
        {
            m_cardThemeEnum = CardTheme.CardThemeEnum.freeTheme1;
            // Only the models exist after construction. The views need initializeViewPool, which
            // depends on Unity resources and the scene's pool object.
            initializeModelPool();
        }

        /// <summary>
        /// Returns the shared pooled instance, not a copy, so a change made by any caller applies
        /// to the one model kept for that card.
        /// </summary>
        public CardModel getCardModel(CardType.CardTypeEnum cardType, CardRank.CardRankEnum cardRank)
        {
            return m_modelPool[cardType][cardRank];
        }

        public CardView getCardView(CardModel cardModel)
        {
            // A null model yields null here instead of an exception.
            if (null == cardModel)
            {
                return null;
            }
            return getCardView(m_viewPool, cardModel.type, cardModel.rank);
        }

        /// <summary>
        /// Unlike getCardView, there is no null guard: a null model throws NullReferenceException
        /// when its type is read.
        /// </summary>
        public CardView getHintCardView(CardModel cardModel)
        {
            return getCardView(m_hintViewPool, cardModel.type, cardModel.rank);
        }

        /// <summary>
        /// Shared lookup for both pools. If initializeViewPool has not run, the pool dictionary is
        /// null and indexing it throws.
        /// </summary>
        CardView getCardView(Dictionary<CardType.CardTypeEnum, Dictionary<CardRank.CardRankEnum, CardView>> viewPool, CardType.CardTypeEnum cardType, CardRank.CardRankEnum cardRank)
        {
            CardView cardView = viewPool[cardType][cardRank];
            // Views are created inactive, and this call is what turns a fetched view on. Later
            // calls for the same card return the same already-active object.
            cardView.gameObject.SetActive(true);
            return cardView;
        }

        /// <summary>
        /// Needs the model pool to be fully populated, because getCardModel is used for each type
        /// and rank pair. Views and model identities are left untouched.
        /// </summary>
        public void resetCardModelPool()
        {
        	System.Array cardTypeEnums = Enum.GetValues(typeof(CardType.CardTypeEnum));
			for (int index = 0; index < cardTypeEnums.Length; ++index)
			{
				CardType.CardTypeEnum cardTypeEnum = (CardType.CardTypeEnum)cardTypeEnums.GetValue(index);
				System.Array cardRankEnums = Enum.GetValues(typeof(CardRank.CardRankEnum));
				for (int rankIndex = 0; rankIndex < cardRankEnums.Length; ++rankIndex)
				{
					CardRank.CardRankEnum cardRankEnum = (CardRank.CardRankEnum)cardRankEnums.GetValue(rankIndex);
					CardModel cardModel = getCardModel(cardTypeEnum, cardRankEnum);
					cardModel.setFaceUp(false);
				}
			}
		}

        /// <summary>
        /// Must run after construction and before any getCardView or getHintCardView call. Each
        /// call builds fresh dictionaries and instantiates a new set of objects; objects from an
        /// earlier call are not destroyed here.
        /// </summary>
        public void initializeViewPool()
        {
            // The prefab has to be loaded first, because every Instantiate below copies it.
            // Resources.Load returns null for a path it cannot find.
            initializeCardPanelPrefab();
            GameObject cardPoolGameObject = HelperFunctions.getCardPoolGameObject();
            m_viewPool = new Dictionary<CardType.CardTypeEnum, Dictionary<CardRank.CardRankEnum, CardView>>();
            m_hintViewPool = new Dictionary<CardType.CardTypeEnum, Dictionary<CardRank.CardRankEnum, CardView>>();
            System.Array cardTypeEnums = Enum.GetValues(typeof(CardType.CardTypeEnum));
            for (int index = 0; index < cardTypeEnums.Length; ++index)
            {
                CardType.CardTypeEnum cardTypeEnum = (CardType.CardTypeEnum)cardTypeEnums.GetValue(index);
                Dictionary<CardRank.CardRankEnum, CardView> viewRankDictionary = new Dictionary<CardRank.CardRankEnum, CardView>();
                Dictionary<CardRank.CardRankEnum, CardView> hintViewRankDictionary = new Dictionary<CardRank.CardRankEnum, CardView>();
                System.Array cardRankEnums = Enum.GetValues(typeof(CardRank.CardRankEnum));
                for (int rankIndex = 0; rankIndex < cardRankEnums.Length; ++rankIndex)
                {
                    CardRank.CardRankEnum cardRankEnum = (CardRank.CardRankEnum)cardRankEnums.GetValue(rankIndex);
                    // Creates two children per type and rank pair, so with T type values and R
                    // rank values the pool object gains 2·T·R children; 4 and 13 values would give
                    // 104.
                    GameObject obj = GameObject.Instantiate(m_cardPanelPrefab, cardPoolGameObject.transform);
                    GameObject hintObj = GameObject.Instantiate(m_cardPanelPrefab, cardPoolGameObject.transform);
                    obj.name = m_cardPanelPrefab.name;
                    // The suffix tells hint copies apart in the hierarchy. Play copies keep the
                    // prefab's own name.
                    hintObj.name = m_cardPanelPrefab.name + Constants.POSTFIX_OF_HINT;
                    CardView cardView = obj.GetComponent<CardView>();
                    CardView hintCardView = hintObj.GetComponent<CardView>();
                    // Turns off input behaviour so the hint copy can be shown without reacting to
                    // drags or clicks.
                    disableHintCardComponents(hintCardView);
                    // In Unity UI, later siblings draw on top, so each new copy is placed after
                    // everything already under the pool object.
                    obj.transform.SetAsLastSibling();
                    hintObj.transform.SetAsLastSibling();
                    CardModel cardModel = m_modelPool[cardTypeEnum][cardRankEnum];
                    // Both views get the same model instance, so a play card and its hint copy
                    // always describe the same card.
                    cardView.setUp(cardModel);
                    hintCardView.setUp(cardModel);
                    viewRankDictionary[cardRankEnum] = cardView;
                    hintViewRankDictionary[cardRankEnum] = hintCardView;
                    // Stays inactive until getCardView or getHintCardView hands it out.
                    obj.SetActive(false);
                    hintObj.SetActive(false);
                }
                m_viewPool[cardTypeEnum] = viewRankDictionary;
                m_hintViewPool[cardTypeEnum] = hintViewRankDictionary;
            }
        }

        /// <summary>
        /// Makes exactly one model per type and rank pair via CardModel.create. If an enum has
        /// aliased values, Enum.GetValues lists them again and the later assignment overwrites the
        /// same key.
        /// </summary>
        void initializeModelPool()
        {
            m_modelPool = new Dictionary<CardType.CardTypeEnum, Dictionary<CardRank.CardRankEnum, CardModel>>();
            System.Array cardTypeEnums = Enum.GetValues(typeof(CardType.CardTypeEnum));
            for (int index = 0; index < cardTypeEnums.Length; ++index)
            {
                CardType.CardTypeEnum cardTypeEnum = (CardType.CardTypeEnum)cardTypeEnums.GetValue(index);
                Dictionary<CardRank.CardRankEnum, CardModel> rankDictionary = new Dictionary<CardRank.CardRankEnum, CardModel>();
                System.Array cardRankEnums = Enum.GetValues(typeof(CardRank.CardRankEnum));
                for (int rankIndex = 0; rankIndex < cardRankEnums.Length; ++rankIndex)
                {
                    CardRank.CardRankEnum cardRankEnum = (CardRank.CardRankEnum)cardRankEnums.GetValue(rankIndex);
                    rankDictionary[cardRankEnum] = CardModel.create(cardTypeEnum, cardRankEnum, false);
                }
                m_modelPool[cardTypeEnum] = rankDictionary;
            }
        }

        /// <summary>
        /// The path comes from the theme row and is not checked here.
        /// </summary>
        void initializeCardPanelPrefab()
        {
            string prefabPath = cardTheme.cardPanelPrefabPath;
            m_cardPanelPrefab = Resources.Load<GameObject>(prefabPath);
        }

        /// <summary>
        /// The prefab must carry CardDragger, PositionInfo, CardClicker and CardPointerDownUp. If
        /// one is missing, its reference is null and setting enabled throws.
        /// </summary>
        void disableHintCardComponents(CardView cardView)
        {
            cardView.setIsForHint();

            CardDragger dragger = cardView.cardDragger;
            dragger.enabled = false;

            PositionInfo positionInfo = cardView.positionInfo;
            positionInfo.enabled = false;

            CardClicker clicker = cardView.GetComponent<CardClicker>();
            clicker.enabled = false;

            CardPointerDownUp pointerDownUp = cardView.cardPointerDownUp;
            pointerDownUp.enabled = false;
        }
    }
}
