/*
 * Checks the rules that need no screen, calling the game's singletons directly inside
 * InProcess.run: event delivery order and deferred listener changes, encrypted local storage,
 * which card may follow which, the new deal, and a board with its undo history coming back from
 * JSON. These singletons are shared with the live game, so each test puts back what it changes:
 * listeners are unregistered, storage keys are removed, and PositionHandler is rebuilt from the
 * live board in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace TalsaTo.Tests
{
    /// <summary>
    /// The rules that need no board on screen, through the game's own singletons as GameManager creates them.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void eventHubCallsByPriorityThenRegistrationAndDefersChangesDuringANotification()
        {
            InProcess.run(player =>
            {
                EventManager events = EventManager.instance;
                // A fresh id, so that no listener of the game gets these notifications.
                ulong eventId = EventIdGenerator.generateAnId();
                List<string> calls = new List<string>();
                Action<object> late = data => calls.Add("late");
                Action<object> last = data => calls.Add("last");
                Action<object> first = null;
                // first changes the registrations during delivery, adding late and removing last;
                // the expected calls show that both changes wait until the delivery ends.
                first = data =>
                {
                    calls.Add("first");
                    events.registerListener(eventId, late, Constants.FIRST_EVENT_PRIORITY);
                    events.unregisterListener(eventId, last);
                };
                Action<object> second = data => calls.Add("second");
                events.registerListener(eventId, last, Constants.FIFTH_EVENT_PRIORITY);
                events.registerListener(eventId, first, Constants.FIRST_EVENT_PRIORITY);
                events.registerListener(eventId, second, Constants.FIRST_EVENT_PRIORITY);
                // second is registered twice for the same id, yet the assertions show it called
                // only once per notification.
                events.registerListener(eventId, second, Constants.DEFAULT_EVENT_PRIORITY);

                events.notify(eventId, null);
                // first and second share the first priority and run in registration order; last,
                // at the fifth, still runs because its removal is deferred.
                Assert.Equal(new[] { "first", "second", "last" }, calls);

                calls.Clear();
                events.unregisterListener(eventId, first);
                events.notify(eventId, null);
                // Now the deferred changes apply: last is gone, and late, added later at the same
                // first priority, runs after second.
                Assert.Equal(new[] { "second", "late" }, calls);
                // Unregistering with only the id removes all of its listeners, so the next part
                // starts empty.
                events.unregisterListener(eventId);

                // A listener that notifies in turn: its change still waits for the outer delivery to end.
                calls.Clear();
                ulong otherId = EventIdGenerator.generateAnId();
                Action<object> nesting = data =>
                {
                    calls.Add("nesting");
                    events.registerListener(eventId, last, Constants.FIFTH_EVENT_PRIORITY);
                    // The nested notify of another id finishes inside the outer delivery; last,
                    // registered just before it, must not be called in that same delivery.
                    events.notify(otherId, null);
                };
                events.registerListener(eventId, nesting, Constants.FIRST_EVENT_PRIORITY);
                events.notify(eventId, null);
                Assert.Equal(new[] { "nesting" }, calls);
                events.unregisterListener(eventId);

                // A listener that throws: the changes made before it are still applied, and later ones at once.
                calls.Clear();
                // failing removes last and then throws; notify passes the exception on to the
                // caller.
                Action<object> failing = data =>
                {
                    events.unregisterListener(eventId, last);
                    throw new InvalidOperationException("listener failed");
                };
                events.registerListener(eventId, failing, Constants.FIRST_EVENT_PRIORITY);
                events.registerListener(eventId, last, Constants.FIFTH_EVENT_PRIORITY);
                Assert.Throws<InvalidOperationException>(() => events.notify(eventId, null));
                events.unregisterListener(eventId, failing);
                // Nothing runs: the removal of last made before the throw has applied, and the
                // removal of failing outside any delivery took effect at once.
                events.notify(eventId, null);
                Assert.Empty(calls);
            });
        }

        [Fact]
        public void localStorageKeepsKeysAndValuesEncryptedAndGivesTheDefaultForAMissingKey()
        {
            InProcess.run(player =>
            {
                LocalStorage storage = LocalStorage.instance;
                storage.setString("rules-key", "plain value");
                storage.setInt("rules-number", 42);

                // Neither the plain key nor the plain value reaches PlayerPrefs; the entry sits
                // under the key as Security.encrypt gives it.
                Assert.False(PlayerPrefs.HasKey("rules-key"));
                string storedKey = Security.instance.encrypt("rules-key");
                Assert.True(PlayerPrefs.HasKey(storedKey));
                Assert.NotEqual("plain value", PlayerPrefs.GetString(storedKey));
                string value;
                // getString returns true and the stored value when the key exists, false and the
                // given default when it doesn't.
                Assert.True(storage.getString("rules-key", out value, "none"));
                Assert.Equal("plain value", value);
                int number;
                Assert.True(storage.getInt("rules-number", out number, 0));
                Assert.Equal(42, number);

                storage.remove("rules-key");
                Assert.False(storage.getString("rules-key", out value, "none"));
                Assert.Equal("none", value);
                // Removed so that later runs find no leftover entries.
                storage.remove("rules-number");
            });
        }

        [Fact]
        public void cardsFollowByFoundationAndTableauRulesAndNeverOntoStockOrTalon()
        {
            InProcess.run(player =>
            {
                // A board holding only AH on the second foundation, 7S on the second pile and AC
                // in the talon; PositionHandler.create(board) points get() at this board until the
                // finally block points it back at the live game's board.
                GameBoardModel board = GameBoardModel.create();
                board.foundations[1].Add(card(CardType.CardTypeEnum.heart, CardRank.CardRankEnum.ace));
                board.tableau[1].Add(card(CardType.CardTypeEnum.spade, CardRank.CardRankEnum.seven));
                board.talon.Add(card(CardType.CardTypeEnum.club, CardRank.CardRankEnum.ace));
                PositionHandler.create(board);
                try
                {
                    PositionHandler emptyFoundation = PositionHandler.get(PositionInfo.Position.firstFoundation);
                    PositionHandler heartFoundation = PositionHandler.get(PositionInfo.Position.secondFoundation);
                    PositionHandler emptyPile = PositionHandler.get(PositionInfo.Position.firstPileInTableau);
                    PositionHandler sevenOfSpades = PositionHandler.get(PositionInfo.Position.secondPileInTableau);

                    // An empty foundation takes only an ace, and a started one only the same suit
                    // one rank up.
                    Assert.True(emptyFoundation.canCardFollow(card(CardType.CardTypeEnum.club, CardRank.CardRankEnum.ace)));
                    Assert.False(emptyFoundation.canCardFollow(card(CardType.CardTypeEnum.club, CardRank.CardRankEnum.two)));
                    Assert.True(heartFoundation.canCardFollow(card(CardType.CardTypeEnum.heart, CardRank.CardRankEnum.two)));
                    Assert.False(heartFoundation.canCardFollow(card(CardType.CardTypeEnum.diamond, CardRank.CardRankEnum.two)));
                    Assert.False(heartFoundation.canCardFollow(card(CardType.CardTypeEnum.heart, CardRank.CardRankEnum.three)));

                    // An empty pile takes only a king; a card takes the other colour one rank
                    // down, so 7S accepts either red six but not 6C or 8H.
                    Assert.True(emptyPile.canCardFollow(card(CardType.CardTypeEnum.diamond, CardRank.CardRankEnum.king)));
                    Assert.False(emptyPile.canCardFollow(card(CardType.CardTypeEnum.diamond, CardRank.CardRankEnum.queen)));
                    Assert.True(sevenOfSpades.canCardFollow(card(CardType.CardTypeEnum.heart, CardRank.CardRankEnum.six)));
                    Assert.True(sevenOfSpades.canCardFollow(card(CardType.CardTypeEnum.diamond, CardRank.CardRankEnum.six)));
                    Assert.False(sevenOfSpades.canCardFollow(card(CardType.CardTypeEnum.club, CardRank.CardRankEnum.six)));
                    Assert.False(sevenOfSpades.canCardFollow(card(CardType.CardTypeEnum.heart, CardRank.CardRankEnum.eight)));

                    CardModel king = card(CardType.CardTypeEnum.spade, CardRank.CardRankEnum.king);
                    // Stock and talon never take a card, whatever its rank.
                    Assert.False(PositionHandler.get(PositionInfo.Position.stock).canCardFollow(king));
                    Assert.False(PositionHandler.get(PositionInfo.Position.thirdTalon).canCardFollow(card(CardType.CardTypeEnum.club, CardRank.CardRankEnum.two)));
                }
                finally
                {
                    PositionHandler.create(GameBoardManager.instance.model);
                }
            });
        }

        [Fact]
        public void aNewGameDealsSevenPilesWithTheirTopCardUpAndTheRestToTheStock()
        {
            InProcess.run(player =>
            {
                GameData.instance.playANewGame();
                player.settle();
                GameBoardModel board = GameBoardManager.instance.model;

                for (int i = 0; i < 7; ++i)
                {
                    List<CardModel> pile = board.tableau[i];
                    Assert.Equal(i + 1, pile.Count);
                    Assert.True(pile.Last().faceUp);
                    Assert.All(pile.Take(i), card => Assert.False(card.faceUp));
                }
                Assert.Equal(24, board.stock.Count);
                Assert.All(board.stock, card => Assert.False(card.faceUp));
                Assert.Empty(board.talon);
                Assert.All(board.foundations, foundation => Assert.Empty(foundation));
                // 28 tableau cards and 24 stock cards, all distinct, make 52, so no card is dealt
                // twice.
                Assert.Equal(52, board.tableau.SelectMany(pile => pile).Concat(board.stock).Distinct().Count());
            });
        }

        [Fact]
        public void aBoardWithItsUndoHistoryComesBackFromItsJson()
        {
            InProcess.run(player =>
            {
                GameData.instance.playANewGame();
                player.settle();
                player.execute("tap stock");
                player.execute("tap stock");
                GameBoardModel board = GameBoardManager.instance.model;
                // The JSON is taken after two draws, so the undo history holds two operations.
                string json = board.toJsonString();

                GameBoardModel copy = GameBoardModel.create(json);

                // Serializing the copy gives back the same text, so nothing is lost on the way.
                Assert.Equal(json, copy.toJsonString());
                Assert.Equal(2, copy.cardOperations.count);
                Assert.Equal(board.talon, copy.talon);
                CardOperationModel draw = copy.undo();
                Assert.Equal(PositionInfo.Position.stock, draw.from);
                // Assert.Same requires that the copy's undo return the very CardModel that lies on
                // top of the live talon.
                Assert.Same(board.talon.Last(), draw.cardModel);
                // A draw turns no tableau card, so it carries no flipOver.
                Assert.Null(draw.flipOver);
                Assert.Contains("\"stage\":\"playing\"", json);
            });
        }

        private static CardModel card(CardType.CardTypeEnum type, CardRank.CardRankEnum rank)
        {
            // Face-up cards, as canCardFollow is asked about cards in play.
            return CardModel.create(type, rank, true);
        }
    }
}
