/*
 * Collects the game's log and assertion message texts as string constants. Some are plain text,
 * and some are composite format strings whose numbered placeholders a caller fills, a shape that
 * suits the format overloads of LogProvider.log and assert. Every placeholder list starts at {0}.
 * String.Format throws a FormatException when it gets fewer arguments than the highest index plus
 * one, and it ignores extra arguments. Because the members are const, their values are copied into
 * calling code at compile time, so an edited text reaches other assemblies only after they are
 * rebuilt.
 */
using UnityEngine;

namespace TalsaTo {
    /// <summary>
    /// Static and holding only constants, so it keeps no state and needs no setup before use.
    /// </summary>
    public static class FormatStrings {
        /// <summary>
        /// Plain text with no braces, so String.Format returns it unchanged whatever arguments are
        /// passed.
        /// </summary>
        public const string FORMAT_0000 = "the argument model is null.";

        /// <summary>
        /// Needs four arguments; for example "a", "b", "c" and "d" produce "[a][b][c]: set state to
        /// (d).".
        /// </summary>
        public const string FORMAT_0001 = "[{0}][{1}][{2}]: set state to ({3}).";

        /// <summary>
        /// Takes an event id and two priorities in order: {1} is the priority given with the
        /// listener, {2} the one it was registered with.
        /// </summary>
        public const string FORMAT_0002 = "the listener (eventId: {0}, priority: {1}) has been registered with the priority {2}.";

        public const string FORMAT_0003 = "NO operations.";

        public const string FORMAT_0004 = "the card in the first talon can NOT be dragged.";

        public const string FORMAT_0005 = "No foundation hints should be available.";

        public const string FORMAT_0006 = "can NOT find any card view to undo.";

        public const string FORMAT_0007 = "there are some cards in the stock.";

        /// <summary>
        /// Lists every condition of one expected move: the source is the stock, the target is the
        /// third talon, and both the card model and the flip-over are null.
        /// </summary>
        public const string FORMAT_0008 = "from should be the stock, to should be the third talon, card model should be null, and flip over should be null.";

        public const string FORMAT_0009 = "there are some cards in the talon.";

        public const string FORMAT_0010 = "there are no cards in the stock.";

        public const string FORMAT_0011 = "[view]: the clicking card is not the last one in the stock.";

        /// <summary>
        /// Pairs with FORMAT_0016 below: one is a count rule for moves, the other for undos.
        /// </summary>
        public const string FORMAT_0012 = "only one card should be moved.";

        public const string FORMAT_0013 = "can NOT find the component (HaloView).";

        public const string FORMAT_0014 = "can NOT find the component (HaloView) for hint.";

        public const string FORMAT_0015 = "there should NOT be any flip-over actions.";

        public const string FORMAT_0016 = "only one card should be undone.";

        public const string FORMAT_0017 = "Action show should NOT be null.";

        public const string FORMAT_0018 = "the rect transform of the halo view is null.";

        public const string FORMAT_0019 = "the image of the halo view is null.";

        public const string FORMAT_0020 = "incorrect card position.";

        /// <summary>
        /// A narrower form of FORMAT_0020 that names the click case, on a card or on the stock.
        /// </summary>
        public const string FORMAT_0021 = "incorrect card position when the card or the stock was clicked.";

        public const string FORMAT_0022 = "the card view list should be assigned.";

        public const string FORMAT_0023 = "can NOT find the component RectTransform.";

        public const string FORMAT_0024 = "the card in the second talon can NOT be dragged.";

        public const string FORMAT_0025 = "can NOT find the target card view.";

        public const string FORMAT_0026 = "the card in the stock can NOT be dragged.";

        public const string FORMAT_0027 = "the card can NOT move from the third talon to the stock.";

        public const string FORMAT_0028 = "the card can NOT move from any foundation to the stock.";

        public const string FORMAT_0029 = "the card can NOT move from any tableau to the stock.";

        public const string FORMAT_0030 = "the stock card should be move to the third talon.";

        public const string FORMAT_0031 = "can not find the component CardView.";

        public const string FORMAT_0032 = "can NOT find the component PositionInfo.";

        public const string FORMAT_0033 = "the card is NOT in the talon.";

        public const string FORMAT_0034 = "the card can NOT move from the third talon to any talon.";

        public const string FORMAT_0035 = "the card can NOT move from any foundation to any talon.";

        public const string FORMAT_0036 = "the card can NOT move from any tableau to any talon.";

        /// <summary>
        /// Two placeholders joined by a dot; with "Card" and "suit" it reads "invalid Card.suit
        /// value.".
        /// </summary>
        public const string FORMAT_0037 = "invalid {0}.{1} value.";

        public const string FORMAT_0038 = "invalid cardIndex: {0}.";

        /// <summary>
        /// Angle brackets are literal in format strings; only braces would need doubling, as {{ or
        /// }}, to appear as text.
        /// </summary>
        public const string FORMAT_0039 = "can NOT find the pair<{0}, {1}> in the card model pool.";

        public const string FORMAT_0040 = "can NOT find the pair<{0}, {1}> in the card view pool.";

        /// <summary>
        /// The \" escapes keep the file name quoted in the output, e.g. can NOT load prefab file
        /// "cards/back".
        /// </summary>
        public const string FORMAT_0041 = "can NOT load prefab file \"{0}\".";

        /// <summary>
        /// FORMAT_0042 and FORMAT_0043 both open with a bracketed {0} tag; FORMAT_0043 adds the
        /// sprite path as {1}.
        /// </summary>
        public const string FORMAT_0042 = "[{0}]: image is null.";

        public const string FORMAT_0043 = "[{0}]: failed to load sprite from \"{1}\".";

        public const string FORMAT_0044 = "can NOT get the halo rect at the position ({0}).";

        /// <summary>
        /// Argument order is the moving card, then the last card, then the position, matching the
        /// stated rule that only the last card at a position may be moved back.
        /// </summary>
        public const string FORMAT_0045 = "the card ({0}) which will be moved back should be the last card ({1}) at the position ({2})";

        /// <summary>
        /// States an expected count of exactly one card view at the position; {0} is the actual
        /// length.
        /// </summary>
        public const string FORMAT_0046 = "the length of the card view list ({0}) should be 1 in the position ({1}).";

        public const string FORMAT_0047 = "can NOT find a card view in the position ({0}).";

        public const string FORMAT_0048 = "{0} has been completed.";

        public const string FORMAT_0049 = "the card model ({0}) that will be moved is NOT the card model ({1}) in the stock.";

        public const string FORMAT_0050 = "the flipOver ({0}) is NOT consistent with the from position ({1})";

        public const string FORMAT_0051 = "can NOT find the card in the position ({0})";

        public const string FORMAT_0052 = "the card ({0}) is NOT faced up.";

        public const string FORMAT_0053 = "can NOT find the card model at position ({0}).";

        public const string FORMAT_0054 = "the card model list at position ({0}) is null or empty.";

        public const string FORMAT_0055 = "the card model ({0}) is NOT at the position ({1})";

        public const string FORMAT_0056 = "the card model list at position ({0}) is null";

        /// <summary>
        /// Three arguments: the actual position, the card view, and the expected position.
        /// </summary>
        public const string FORMAT_0057 = "the position ({0}) of the card view ({1}) should be {2}.";

        /// <summary>
        /// Four arguments: enabled status, component, face-up status and position; FORMAT_0059
        /// below is the same check without the face-up status.
        /// </summary>
        public const string FORMAT_0058 = "the enabled status ({0}) of the component ({1}) is not consistent with the face-up status ({2}) and the position ({3}).";

        public const string FORMAT_0059 = "the enabled status ({0}) of the component ({1}) is not consistent with the position ({2}).";

        public const string FORMAT_0060 = "the stock view {0} is not consistent with the stock model {1}.";

        public const string FORMAT_0061 = "the talon view {0} is not consistent with the talon model {1}.";

        public const string FORMAT_0062 = "the card view list at position ({0}) is null or empty.";

        public const string FORMAT_0063 = "the card view ({0}) is NOT at the position ({1})";

        public const string FORMAT_0064 = "the card view list at position ({0}) is null";

        /// <summary>
        /// Only the card view is a placeholder; the card model is named in the text alone.
        /// </summary>
        public const string FORMAT_0065 = "the card view ({0}) should be faced up and the card model should NOT.";

        /// <summary>
        /// FORMAT_0066 to FORMAT_0077 report view-versus-model mismatches by area: foundations and
        /// tableau use two indices, [{1}][{2}], while talon and stock use one.
        /// </summary>
        public const string FORMAT_0066 = "the number of card views ({0}) at the foundations ({1}) is NOT same with that of card models ({2}).";

        public const string FORMAT_0067 = "the card model of the card view {0} at foundations[{1}][{2}] is NOT same with the card model {3} in the game board model.";

        public const string FORMAT_0068 = "the card model of the card view {0} at foundations[{1}][{2}] should face up.";

        public const string FORMAT_0069 = "the current card model ({0}) is NOT consistent with the previous card model ({1})";

        public const string FORMAT_0070 = "the number of card views ({0}) at the talon is NOT same with that of card models ({1}).";

        /// <summary>
        /// Five placeholders, {0} to {4}, the most of any string here; a caller must pass at least
        /// five arguments.
        /// </summary>
        public const string FORMAT_0071 = "the card model of the card view {0} at talon[{1}] (talon length: {2}) (talon position: {3}) is NOT same with the card model {4} in the game board model.";

        public const string FORMAT_0072 = "the card model of the card view {0} at talon[{1}] (talon length: {2}) (talon position: {3}) should face up.";

        public const string FORMAT_0073 = "the number of card views ({0}) at the stock is NOT same with that of card models ({1}).";

        public const string FORMAT_0074 = "the card model of the card view {0} at stock[{1}] is NOT same with the card model {2} in the game board model.";

        /// <summary>
        /// The stock rule is the reverse of FORMAT_0068 and FORMAT_0072: stock card models must not
        /// face up.
        /// </summary>
        public const string FORMAT_0075 = "the card model of the card view {0} at stock[{1}] should NOT face up.";

        public const string FORMAT_0076 = "the number of card views ({0}) at the tableau ({1}) is NOT same with that of card models ({2}).";

        public const string FORMAT_0077 = "the card model of the card view {0} at tableau[{1}][{2}] is NOT same with the card model {3} in the game board model.";

        /// <summary>
        /// FORMAT_0078 and FORMAT_0079 both take the same tag as {0}, one for a missing object and
        /// one for a missing GameBoardView component on it.
        /// </summary>
        public const string FORMAT_0078 = "can NOT find the game object tagged with ({0}).";

        public const string FORMAT_0079 = "can NOT find the component (GameBoardView) in the game object tagged with ({0}).";

        public const string FORMAT_0080 = "can NOT find the card view in the position {0}.";

        public const string FORMAT_0081 = "incorrect position {0}.";

        public const string FORMAT_0082 = "can NOT find the component RectTransform at the position ({0}).";

        public const string FORMAT_0083 = "can NOT populate overlapping position at the position ({0}).";

        public const string FORMAT_0084 = "there are no card models at the position ({0}).";

        public const string FORMAT_0085 = "can NOT find the clicked card view from the position ({0}).";

        public const string FORMAT_0086 = "can NOT find the component RectTransform in card view ({0}).";

        public const string FORMAT_0087 = "can NOT find the card ({0}) in the position ({1})";

        public const string FORMAT_0088 = "({0}) should be in the tableau, however it's not.";

        /// <summary>
        /// States the index rule as first index &lt; count; e.g. index 3 with a count of 3 is out
        /// of range.
        /// </summary>
        public const string FORMAT_0089 = "the first card index ({0}) should be less than the count of the card view list ({1}).";

        /// <summary>
        /// Three arguments: list length, number of views to move, and position; the stated rule is
        /// length &gt;= number moved.
        /// </summary>
        public const string FORMAT_0090 = "the length of the card view list ({0}) should be greater than or equal to the number of card views ({1}) to be moved at the position ({2})";

        public const string FORMAT_0091 = "incorrect to ({0}) position when the undo button is clicked.";

        /// <summary>
        /// FORMAT_0092 to FORMAT_0094 report stages: {0} alone, one expected and one actual, or two
        /// acceptable stages followed by the actual one as {2}.
        /// </summary>
        public const string FORMAT_0092 = "incorrect stage ({0}).";

        public const string FORMAT_0093 = "the stage ({0}) is expected, however we get the stage ({1}).";

        public const string FORMAT_0094 = "the stage ({0} or {1}) is expected, however we get the stage ({2}).";

        public const string FORMAT_0095 = "No foundation cards should be collected automatically.";

        public const string FORMAT_0096 = "the card model ({0}) should be in the position ({1}).";

        /// <summary>
        /// No placeholders: the null card view is reported without any detail about which view it
        /// was.
        /// </summary>
        public const string FORMAT_0097 = "the card view should NOT be null.";


    }
}
