/*
 * Represents one playing card as a suit (type), a rank and a face-up flag, and serializes it to
 * JSON with the enum names stored as strings. A static constructor counts the suit and rank rows
 * in the TableManager tables once, using a small counting visitor, and exposes those totals.
 * Instances come only from the static create methods: the JSON one takes its model from the card
 * pool, while the others build a new model from a card-index table row or from an explicit suit
 * and rank. Colour queries read the card type table every time they are asked.
 */
using LitJson;
using MySingleton;
using System;
using UnityEngine;

namespace TalsaTo
{
    public class CardModel : BaseModelHavingNotifyEvent
    {
        private const string KEY_TYPE = "type";
        private const string KEY_RANK = "rank";
        private const string KEY_FACE_UP = "faceUp";
        private static readonly int NUMBER_OF_TYPES = 0;
        private static readonly int NUMBER_OF_RANKS = 0;
        private static CardModel.NumberCalculator<CardType.CardTypeItem> m_cardTypeNumberCalculator = null;
        private static CardModel.NumberCalculator<CardRank.CardRankItem> m_cardRankNumberCalculator = null;

        /// <summary>
        /// This runs once before CardModel is first used and reads the TableManager singleton's
        /// tables, so they must be loaded by then. Each counter is reset before its traverse, so
        /// each total is the number of items that table visited.
        /// </summary>
        static CardModel()
        {
            m_cardTypeNumberCalculator = new NumberCalculator<CardType.CardTypeItem>();
            m_cardRankNumberCalculator = new NumberCalculator<CardRank.CardRankItem>();
            m_cardTypeNumberCalculator.reset();
            SingletonBase<TableManager>.instance.cardType.traverse(m_cardTypeNumberCalculator.action);
            m_cardRankNumberCalculator.reset();
            SingletonBase<TableManager>.instance.cardRank.traverse(m_cardRankNumberCalculator.action);
            NUMBER_OF_TYPES = m_cardTypeNumberCalculator.result;
            NUMBER_OF_RANKS = m_cardRankNumberCalculator.result;
        }

        private CardType.CardTypeEnum m_type;
        private CardRank.CardRankEnum m_rank;
        private bool m_faceUp;

        private CardModel()
        {
            m_type = CardType.CardTypeEnum.spade;
            m_rank = CardRank.CardRankEnum.ace;
            m_faceUp = true;
        }

        /// <summary>
        /// The index is looked up in the card index table, and its type and rank ids are cast
        /// straight to the enums, so those ids must match the enums' numeric values.
        /// </summary>
        private CardModel(int cardIndex, bool faceUp)
        {
            m_type = CardType.CardTypeEnum.spade;
            m_rank = CardRank.CardRankEnum.ace;
            CardIndex.CardIndexItem cardIndexItem = SingletonBase<TableManager>.instance.cardIndex.getItemById(cardIndex);
            m_type = (CardType.CardTypeEnum)cardIndexItem.cardTypeId;
            m_rank = (CardRank.CardRankEnum)cardIndexItem.cardRankId;
            m_faceUp = faceUp;
        }

        private CardModel(CardType.CardTypeEnum type, CardRank.CardRankEnum rank, bool faceUp)
        {
            m_type = type;
            m_rank = rank;
            m_faceUp = faceUp;
        }

        private static CardModel create(string stringValue)
        {
            CardModel cardModel = new CardModel();
            cardModel.fromJsonString(stringValue);
            return cardModel;
        }

        /// <summary>
        /// Expects an object whose type and rank are enum names, as toJson writes them, and whose
        /// faceUp is a boolean. The model is fetched from the card pool by suit and rank rather
        /// than built here, and faceUp is assigned directly, which leaves m_isDirty unchanged.
        /// </summary>
        public static CardModel create(JsonData jsonValue)
        {
            CardType.CardTypeEnum type = HelperFunctions.toEnum<CardType.CardTypeEnum>(jsonValue[KEY_TYPE].ToString());
            CardRank.CardRankEnum rank = HelperFunctions.toEnum<CardRank.CardRankEnum>(jsonValue[KEY_RANK].ToString());
            bool faceUp = (bool)jsonValue[KEY_FACE_UP];
            CardModel cardModel = SingletonBase<Utils>.instance.cardPool.getCardModel(type, rank);
            cardModel.m_faceUp = faceUp;
            return cardModel;
        }

        private static CardModel create(int cardIndex, bool faceUp)
        {
            return new CardModel(cardIndex, faceUp);
        }

        public static CardModel create(CardType.CardTypeEnum type, CardRank.CardRankEnum rank, bool faceUp)
        {
            return new CardModel(type, rank, faceUp);
        }

        public static int numberOfTypes
        {
            get { return NUMBER_OF_TYPES; }
        }

        /// <summary>
        /// Converts a numeric value to the suit enum through HelperFunctions.toEnum; getRank does
        /// the same for ranks.
        /// </summary>
        public static CardType.CardTypeEnum getType(int type)
        {
            return HelperFunctions.toEnum<CardType.CardTypeEnum>(type);
        }

        public static int numberOfRanks
        {
            get { return NUMBER_OF_RANKS; }
        }

        public static CardRank.CardRankEnum getRank(int rank)
        {
            return HelperFunctions.toEnum<CardRank.CardRankEnum>(rank);
        }
        
        public CardType.CardTypeEnum type
        {
            get { return m_type; }
        }

        public CardRank.CardRankEnum rank
        {
            get { return m_rank; }
        }

        public bool faceUp
        {
            get { return m_faceUp; }
        }

        public bool isRed
        {
            get { return SingletonBase<TableManager>.instance.cardType.getItemByEnum(m_type).isRed; }
        }

        public bool isBlack
        {
            get { return SingletonBase<TableManager>.instance.cardType.getItemByEnum(m_type).isBlack; }
        }

        /// <summary>
        /// Sets the dirty flag only on a real change, so setting the current value again leaves
        /// m_isDirty as it was; flipOver goes through here as well.
        /// </summary>
        public void setFaceUp(bool faceUp)
        {
            if (m_faceUp != faceUp)
            {
                m_faceUp = faceUp;
                m_isDirty = true;
            }
        }

        public void flipOver()
        {
            setFaceUp(!m_faceUp);
        }

        public Color color
        {
            get
            {
                // Any suit not flagged red in the table is shown as black, even one that the table
                // does not flag black.
                return (isRed ? Color.red : Color.black);
            }
        }

        public override JsonData toJson()
        {
            JsonData jsonData = new JsonData();
            jsonData.SetJsonType(JsonType.Object);
            // Names are stored instead of numbers, and create(JsonData) parses them back by name.
            jsonData[KEY_TYPE] = m_type.ToString();
            jsonData[KEY_RANK] = m_rank.ToString();
            jsonData[KEY_FACE_UP] = m_faceUp;
            return jsonData;
        }

        public override void fromJson(JsonData jsonData)
        {
        }

        /// <summary>
        /// 用于计算Card枚举的个数
        /// </summary>
        private class NumberCalculator<EnumType>
        {
            private int m_number = 0;
            private Action<EnumType> m_visitor = null;

            public NumberCalculator()
            {
                // The visitor ignores the item and only counts calls, so result is the number of
                // items visited since the last reset.
                m_visitor = (EnumType item) =>
                {
                    m_number++;
                };
            }

            public void reset()
            {
                m_number = 0;
            }

            public Action<EnumType> action
            {
                get { return m_visitor; }
            }

            public int result
            {
                get { return m_number; }
            }
        }
    }
}
