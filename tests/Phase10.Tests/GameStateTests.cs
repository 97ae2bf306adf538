/*
 * Checks GameState and Game rules directly, without scenes: dealing, the one-draw limit, moving to
 * the next round, counting points, finding the phase and game winners, deep cloning and reading
 * back saved states. States come either from Game.StartNewGame, with random cards, or from
 * Deck.NewState, which has two phases and a 9 on the discard pile. Tests then set hands, groups
 * and flags by hand before calling one method and checking the result.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Phase10.Tests
{
    public class GameStateTests
    {
        [Fact]
        public void StartNewGame_DealsTenCardsEachAndAValueCardToDiscard()
        {
            // random cards: forty games make a non-value card on the discard pile show up
            for (int game = 0; game < 40; game++)
            {
                var state = Game.StartNewGame(new GameSettings { Players = 3 });

                Assert.Equal(3, state.PlayerStates.Count);
                Assert.All(state.PlayerStates, p => Assert.Equal(10, p.HandCards.Count));
                Assert.Equal(1, state.discardPile.Count);
                Assert.True(state.discardPile.Peek().IsValueCard);
                var ids = state.PlayerStates.SelectMany(p => p.HandCards).Select(c => c.Id).ToList();
                ids.Add(state.discardPile.Peek().Id);
                // No id repeats across the three hands and the discard pile, so no card is dealt
                // twice.
                Assert.Equal(ids.Count, ids.Distinct().Count());
            }
        }

        [Fact]
        public void OneDrawPerTurn()
        {
            var state = Deck.NewState(2);
            var top = state.discardPile.Peek();
            var hand = state.PlayerStates[0].HandCards;

            // After the discard-pile draw, the stock draw is refused.
            state.TakeCardFromDisposePile();
            state.TakeCardFromStock();

            Assert.Equal(11, hand.Count);
            Assert.Contains(top, hand);
            Assert.Equal(0, state.discardPile.Count);

            // A discard and SelectNextPlayer give player 1 its turn. Of its three draws only the
            // first counts: it holds 11 cards and the discarded card stays on the pile.
            state.DisposeCard(hand[0]);
            state.SelectNextPlayer();
            state.TakeCardFromStock();
            state.TakeCardFromStock();
            state.TakeCardFromDisposePile();

            Assert.Equal(11, state.PlayerStates[1].HandCards.Count);
            Assert.Equal(1, state.discardPile.Count);
        }

        [Fact]
        public void StartNextRound_MovesCompletedPlayersOn()
        {
            var state = Game.StartNewGame(new GameSettings { Players = 3 });
            var last = state.Phases.Count - 1;
            var p = state.PlayerStates;
            // Player 0 starts the round holding a skip, did not complete its phase and should stay
            // on phase 0.
            p[0].ActionCard = Deck.C(-1);
            p[1].PhaseCompleted = true;
            p[1].FirstGroup = Deck.Of(4, 4, 4);
            p[1].SecondGroup = Deck.Of(8, 8, 8);
            p[1].HandCards.Clear();
            // Player 2 completed the last phase, so it has nowhere further to go.
            p[2].PhaseCompleted = true;
            p[2].currentPhaseNumber = last;
            p[2].CurrentPhase = state.Phases[last];
            state.currentPlayerIndex = 1;
            state.cardDrawn = true;

            state.StartNextRound();

            // Only players who completed move on: player 0 stays at 0, player 1 goes from 0 to 1,
            // and player 2 stays at the last index.
            Assert.Equal(new[] { 0, 1, last }, p.Select(s => s.currentPhaseNumber));
            Assert.Equal(new[] { state.Phases[0], state.Phases[1], state.Phases[last] }, p.Select(s => s.CurrentPhase));
            Assert.All(p, s =>
            {
                Assert.Equal(10, s.HandCards.Count);
                Assert.Empty(s.FirstGroup);
                Assert.Empty(s.SecondGroup);
                Assert.Null(s.ActionCard);
                Assert.False(s.PhaseCompleted);
            });
            // The new round starts with player 0 to draw, whoever played last, and with a new
            // single value card on the discard pile.
            Assert.Equal(0, state.currentPlayerIndex);
            Assert.False(state.cardDrawn);
            Assert.True(state.discardPile.Peek().IsValueCard);
            Assert.Equal(1, state.discardPile.Count);
        }

        [Fact]
        public void ComputeCardPoints_CountsGroupsOnlyOfIncompletePhases()
        {
            var state = Deck.NewState(2);
            var open = state.PlayerStates[0];
            var done = state.PlayerStates[1];
            open.HandCards = Deck.Of(1, 10, 11, 12, -1, 0);
            open.FirstGroup = Deck.Of(3, 3, 3);
            done.HandCards = Deck.Of(12);
            done.FirstGroup = Deck.Of(8, 8, 8);
            done.PhaseCompleted = true;

            state.ComputeCardPoints();
            // After two calls each player still has exactly one entry, so a repeated call adds no
            // second entry.
            state.ComputeCardPoints();

            // The sum lists the points of hand cards 1, 10, 11, 12, -1 and 0 in that order, then
            // 15 for the open group of three 3s.
            Assert.Equal(new[] { 5 + 10 + 10 + 10 + 15 + 20 + 15 }, open.roundPoints);
            // Only the 12 left in the hand is charged. The group of a completed phase is free.
            Assert.Equal(new[] { 10 }, done.roundPoints);
        }

        [Fact]
        public void PhaseWinner_HasCompletedAndNoHandCards()
        {
            var state = Deck.NewState(3);
            // An empty hand without a completed phase, or a completed phase with cards still in
            // hand, does not win. Player 2 below has both.
            state.PlayerStates[0].HandCards.Clear();
            state.PlayerStates[1].PhaseCompleted = true;

            Assert.Null(state.PhaseWinner);

            state.PlayerStates[2].PhaseCompleted = true;
            state.PlayerStates[2].HandCards.Clear();

            Assert.Same(state.PlayerStates[2], state.PhaseWinner);
        }

        [Fact]
        public void GameWinner_CompletedLastPhaseWithFewestPoints()
        {
            var state = Deck.NewState(3);
            var p = state.PlayerStates;
            p[0].PhaseCompleted = true;
            p[0].HandCards.Clear();

            Assert.Null(state.GameWinner);

            // Deck.NewState has two phases, so phase number 1 is the last. Player 0 emptied its
            // hand but is on phase 0, and player 1 is on the last phase but has not completed it.
            p[1].currentPhaseNumber = 1;
            Assert.Null(state.GameWinner);

            p[1].PhaseCompleted = true;
            // The game winner needs no empty hand, only a completed last phase.
            Assert.Same(p[1], state.GameWinner);

            p[0].currentPhaseNumber = 1;
            p[0].roundPoints.Add(50);
            p[1].roundPoints.AddRange(new[] { 10, 5 });
            // With both players done on the last phase, the lower total wins: player 1 has 10 + 5
            // = 15 and player 0 has 50.
            Assert.Same(p[1], state.GameWinner);
        }

        [Fact]
        public void DeepClone_PlaysOnAlike()
        {
            var state = Game.StartNewGame(new GameSettings { Players = 3 });

            var clone = state.DeepClone();

            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(state.PlayerStates[i].HandCards.Select(c => c.Value),
                    clone.PlayerStates[i].HandCards.Select(c => c.Value));
                // Each clone player's CurrentPhase is the clone's own Phases[0] object, so the
                // links between objects are rebuilt inside the clone.
                Assert.Same(clone.Phases[0], clone.PlayerStates[i].CurrentPhase);
            }
            Assert.Equal(state.Phases, clone.Phases);
            Assert.Equal(state.discardPile.AsList, clone.discardPile.AsList);

            // The clone plays on alone: it draws, discards and changes a card value, and the
            // original's hand, pile, flags and values stay as they were.
            clone.TakeCardFromStock();
            var hand = clone.PlayerStates[0].HandCards;
            Assert.Equal(11, hand.Count);
            Assert.Equal(hand.Count, hand.Distinct().Count());
            clone.DisposeCard(hand[0]);
            clone.PlayerStates[1].HandCards[0].Value = 99;

            Assert.Equal(10, clone.PlayerStates[0].HandCards.Count);
            Assert.Equal(2, clone.discardPile.Count);
            Assert.Equal(10, state.PlayerStates[0].HandCards.Count);
            Assert.Equal(1, state.discardPile.Count);
            Assert.False(state.cardDrawn);
            Assert.NotEqual(99, state.PlayerStates[1].HandCards[0].Value);
        }

        [Fact]
        public void Deserialize_RefusesForeignTypes()
        {
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, new ArrayList { 1 });
                ms.Position = 0;

                // A stream holding any other type is refused, and the exception message names the
                // type.
                var e = Assert.Throws<SerializationException>(() => GameState.Deserialize(ms));
                Assert.Contains("ArrayList", e.Message);
            }
        }
    }
}
