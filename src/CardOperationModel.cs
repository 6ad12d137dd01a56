/*
 * Records each card move as a from/to position pair with an optional card and flip flag, and keeps
 * those records in an undo stack. CardOperationsModel.push builds a CardOperationModel and appends
 * it, pop removes the newest and reset clears them all. Each change goes through the nested
 * OperationsChanged class. It raises an undo-availability event when the stack becomes non-empty
 * or empty, and an add-score event carrying the move's score, negated on pop so that undoing a
 * move takes back exactly the points it gave. Both classes round-trip through LitJson, the stack
 * as a list of operation objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalsaTo
{
    public class CardOperationModel : BaseModel
    {
        /// <summary>
        /// Points per kind of move, read only by score; the foundation-to-tableau value is
        /// negative, so moving a card back off a foundation costs points.
        /// </summary>
        const int SCORE_FROM_TALON_TO_TABLEAU = 5;
        const int SCORE_FROM_TALON_TO_FOUNDATION = 10;
        const int SCORE_FROM_TABLEAU_TO_FOUNDATION = 10;
        const int SCORE_TURN_TABLEAU_CARD_OVER = 5;
        const int SCORE_FOUNDATION_TO_TABLEAU = -15;
        const int SCORE_ZERO = 0;
        
        /// <summary>
        /// JSON key names shared by toJson and fromJson; renaming one stops fromJson from reading
        /// data written under the old name.
        /// </summary>
        const string KEY_FROM = "from";
        const string KEY_TO = "to";
        const string KEY_CARD_MODEL = "cardModel";
        const string KEY_FLIP_OVER = "flipOver";
        
        private PositionInfo.Position m_from;
        private PositionInfo.Position m_to;
        private CardModel m_cardModel;
        /// <summary>
        /// Null means the move carries no flip information; true adds the flip bonus when the
        /// source is a tableau.
        /// </summary>
        private bool? m_flipOver;
        
        /// <summary>
        /// Leaves every field at its default; only create(JsonData) uses it, and it fills the
        /// fields through fromJson straight after.
        /// </summary>
        CardOperationModel()
        {
        }
        
        CardOperationModel(PositionInfo.Position from,
                            PositionInfo.Position to,
                            CardModel cardModel,
                            bool? flipOver)
        {
            m_from = from;
            m_to = to;
            m_cardModel = cardModel;
            m_flipOver = flipOver;
        }

        /// <summary>
        /// Overwrites all four fields in place so an existing instance can be reused; leaving out
        /// flipOver sets it to null.
        /// </summary>
        public void set(PositionInfo.Position from,
                            PositionInfo.Position to,
                            CardModel cardModel,
                            bool? flipOver = null)
        {
            m_from = from;
            m_to = to;
            m_cardModel = cardModel;
            m_flipOver = flipOver;
        }
        
        public static CardOperationModel create(LitJson.JsonData jsonData)
        {
            CardOperationModel cardOperation = new CardOperationModel();
            cardOperation.fromJson(jsonData);
            return cardOperation;
        }
        
        public static CardOperationModel create(PositionInfo.Position from,
                                                    PositionInfo.Position to,
                                                    CardModel cardModel,
                                                    bool? flipOver = null)
        {
            return new CardOperationModel(from, to, cardModel, flipOver);
        }

        public PositionInfo.Position from { get { return m_from; } }
        public PositionInfo.Position to { get { return m_to; } }
        public CardModel cardModel { get { return m_cardModel; } }
        public bool? flipOver { get { return m_flipOver; } }
        
        /// <summary>
        /// Computed from the stored positions on every read rather than stored, so push and pop
        /// always see the same value. A talon source scores 5 to a tableau or 10 to a foundation;
        /// any other talon target falls through to the checks below.
        /// </summary>
        public int score
        {
            get
            {
                if (PositionInfo.isPositionInTalon(m_from))
                {
                    if (PositionInfo.isPositionInTableau(m_to))
                        return SCORE_FROM_TALON_TO_TABLEAU;
                    else if (PositionInfo.isPositionInFoundations(m_to))
                        return SCORE_FROM_TALON_TO_FOUNDATION;
                }

                // A tableau source always returns here.
                if (PositionInfo.isPositionInTableau(m_from))
                {
                    // Example: a tableau card moved to a foundation that also turns the card
                    // beneath face up gives 0 + 10 + 5 = 15; a tableau-to-tableau move scores 5
                    // with the flip and 0 without it.
                    int score = SCORE_ZERO;

                    if (PositionInfo.isPositionInFoundations(m_to))
                        score += SCORE_FROM_TABLEAU_TO_FOUNDATION;
                    // The null check comes first because casting a null bool? to bool throws.
                    if ((m_flipOver != null)
                        && ((bool)m_flipOver == true))
                        score += SCORE_TURN_TABLEAU_CARD_OVER;

                    return score;
                }

                // Foundation back to tableau gives -15, stock straight to a foundation gives 10,
                // and every remaining pair falls through to 0.
                if (PositionInfo.isPositionInFoundations(m_from)
                    && PositionInfo.isPositionInTableau(m_to))
                    return SCORE_FOUNDATION_TO_TABLEAU;
                else if (PositionInfo.isPositionInStock(m_from)
                            && PositionInfo.isPositionInFoundations(m_to))
                    return SCORE_FROM_TABLEAU_TO_FOUNDATION;

                return SCORE_ZERO;
            }
        }
        
        public override LitJson.JsonData toJson()
        {
            LitJson.JsonData jsonObject = new LitJson.JsonData();
            jsonObject.SetJsonType(LitJson.JsonType.Object);
            // Positions are saved by enum name and parsed back by fromJson, so renaming an enum
            // member breaks saved data.
            jsonObject[KEY_FROM] = m_from.ToString();
            jsonObject[KEY_TO] = m_to.ToString();
            // Optional keys are written only when they are set, and fromJson turns an absent key
            // back into null.
            if (m_cardModel != null) {
                jsonObject[KEY_CARD_MODEL] = m_cardModel.toJson();
            }
            if (m_flipOver != null)
            {
                jsonObject[KEY_FLIP_OVER] = (bool)m_flipOver;
            }
            return jsonObject;
        }

        public override void fromJson(LitJson.JsonData jsonData)
        {
            // from and to are read without the presence check used for the two optional keys
            // below.
            m_from = HelperFunctions.toEnum<PositionInfo.Position>(jsonData[KEY_FROM].ToString());
            m_to = HelperFunctions.toEnum<PositionInfo.Position>(jsonData[KEY_TO].ToString());
            if (HelperFunctions.hasJsonKey(jsonData, KEY_CARD_MODEL)) {
                m_cardModel = CardModel.create(jsonData[KEY_CARD_MODEL]);
            } else {
                m_cardModel = null;
            }
            if (HelperFunctions.hasJsonKey(jsonData, KEY_FLIP_OVER))
                m_flipOver = (bool)jsonData[KEY_FLIP_OVER];
            else
                m_flipOver = null;
        }
        
 
    }
    
    public class CardOperationsModel : BaseModelHavingNotifyEvent
    {
        /// <summary>
        /// Oldest operation first; push adds at the end and pop removes from the end, so the newest
        /// is always last.
        /// </summary>
        List<CardOperationModel> m_operations;
        OperationsChanged m_operationsChanged;
        
        /// <summary>
        /// Leaves m_operations null; each create overload supplies the list, either an empty one or
        /// one built through fromJson.
        /// </summary>
        CardOperationsModel()
        {
            m_operationsChanged = new OperationsChanged(this);
        }
        
        public static CardOperationsModel create(LitJson.JsonData jsonData)
        {
            CardOperationsModel cardOperations = new CardOperationsModel();
            cardOperations.fromJson(jsonData);
            return cardOperations;
        }
        
        public static CardOperationsModel create()
        {
            return new CardOperationsModel { 
                        m_operations = new List<CardOperationModel>()
                    };
        }

        /// <summary>
        /// Check canPop before calling pop, which indexes Count - 1 and fails on an empty list.
        /// </summary>
        public bool canPop { get { return m_operations.Count > 0; } }
        public int count { get { return m_operations.Count; } }

        public void push(PositionInfo.Position from,
                        PositionInfo.Position to,
                        CardModel cardModel,
                        bool? flipOver)
        {
            // The operation is added before the notification so that onPushed sees the new count.
            CardOperationModel operation = CardOperationModel.create(from, to, cardModel, flipOver);
            m_operations.Add(operation);
            m_isDirty = true;
            m_operationsChanged.change(OperationsChanged.Change.pushed, operation);
        }

        public CardOperationModel pop()
        {
            // The operation is removed before the notification so that onPoped sees the reduced
            // count.
            CardOperationModel cardOperation = m_operations[m_operations.Count - 1];
            m_operations.RemoveAt(m_operations.Count - 1);
            m_isDirty = true;
            m_operationsChanged.change(OperationsChanged.Change.popped, cardOperation);
            return cardOperation;
        }
        
        public void reset()
        {
            m_operations.Clear();
            m_isDirty = true;
            m_operationsChanged.change(OperationsChanged.Change.initialized, null);
        }

        public override LitJson.JsonData toJson()
        {
            return fromList<CardOperationModel>(m_operations);
        }

        public override void fromJson(LitJson.JsonData jsonData)
        {
            // Replaces the whole list with one parsed element by element through m_toOperation. It
            // then reports an initialized change so that listeners get the current availability;
            // no score event is sent for loaded operations.
            m_operations = toList<CardOperationModel>(jsonData, m_toOperation);
            m_operationsChanged.change(OperationsChanged.Change.initialized, null);
        }
        
        /// <summary>
        /// Static converter passed to toList that turns each array element into a
        /// CardOperationModel through create(JsonData).
        /// </summary>
        static System.Func<LitJson.JsonData, CardOperationModel> m_toOperation = delegate(LitJson.JsonData operationData)
        {
            return CardOperationModel.create(operationData);
        };

        /// <summary>
        /// Turns stack changes into events by reading the outer model's count, so each change call
        /// must come after the list has been modified.
        /// </summary>
        class OperationsChanged
        {
            CardOperationsModel m_cardOperations;
            
            public OperationsChanged(CardOperationsModel cardOperations)
            {
                m_cardOperations = cardOperations;

                // Registers an action that runs when the bottom view's event receiver is ready and
                // publishes whether any undo operation exists at that moment.
                GameData.instance.addActionWhenEventReceiverReady(GameData.EventReceiverReady.bottomView,
                    delegate()
                    {
                        notify<EventUndoOperationsAvailable>(
                            EventOneBool<EventUndoOperationsAvailable>.acquire(m_cardOperations.count > 0));
                    });
            }

            public enum Change
            {
                initialized,
                pushed,
                popped,
            }

            public void change(Change change, CardOperationModel changedOperation)
            {
                switch(change)
                {
                    case Change.initialized:
                        onInitialized();
                        break;
                    case Change.pushed:
                        onPushed(changedOperation);
                        break;
                    case Change.popped:
                        onPoped(changedOperation);
                        break;
                }                
            }

            void onInitialized()
            {
                notify<EventUndoOperationsAvailable>(
                    EventOneBool<EventUndoOperationsAvailable>.acquire(m_cardOperations.count > 0));
            }

            void onPushed(CardOperationModel changedOperation)
            {
                // A count of 1 after an add means the stack has just gone from empty to non-empty;
                // later pushes skip this availability event.
                if (m_cardOperations.count == 1)
                {
                    notify<EventUndoOperationsAvailable>(
                        EventOneBool<EventUndoOperationsAvailable>.acquire(true));
                }
                notify<EventAddScore>(EventOneInt<EventAddScore>.acquire(changedOperation.score));
            }

            void onPoped(CardOperationModel changedOperation)
            {
                // A count of 0 after a removal means the last undo step is gone.
                if (m_cardOperations.count == 0)
                {
                    notify<EventUndoOperationsAvailable>(
                        EventOneBool<EventUndoOperationsAvailable>.acquire(false));
                }
                // Negating the score reverses the move's points; for example, undoing the 15-point
                // tableau-to-foundation move with a flip sends -15.
                notify<EventAddScore>(EventOneInt<EventAddScore>.acquire(-1 * changedOperation.score));
            }
        }
    }
}
