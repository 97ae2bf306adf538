/*
 * Tests Game.ComputeNextStep, which moves the computer player on turn forward one step per call.
 * It returns false when it is player 0's turn and does nothing then. One call does one of these
 * steps: use up a skip, draw, lay the phase, hit on a group, or discard or give away a skip card.
 * The phase in Deck.NewState asks for a set of three and a run of four, and Drawn sets player 1 on
 * turn after its draw.
 */
using System.Linq;
using Xunit;

namespace Phase10.Tests
{
    public class GameTests
    {
        // player 1 on turn, having drawn, with the given hand
        private static GameState Drawn(params int[] hand)
        {
            var state = Deck.NewState(3);
            state.currentPlayerIndex = 1;
            state.cardDrawn = true;
            state.PlayerStates[1].HandCards = Deck.Of(hand);
            return state;
        }

        [Fact]
        public void ComputeNextStep_StopsOnPlayerZerosTurn()
        {
            var state = Deck.NewState(3);

            // Player 0 must play by hand: the call returns false, draws nothing and leaves
            // cardDrawn unset.
            Assert.False(Game.ComputeNextStep(state));
            Assert.Equal(10, state.PlayerStates[0].HandCards.Count);
            Assert.False(state.cardDrawn);
        }

        [Fact]
        public void ComputeNextStep_SkippedPlayerLosesTurn()
        {
            var state = Deck.NewState(3);
            state.currentPlayerIndex = 1;
            state.PlayerStates[1].ActionCard = Deck.C(-1);

            // The first call only uses up the skip. The second passes the turn to player 2 without
            // a draw, so player 1 keeps 10 cards.
            Assert.True(Game.ComputeNextStep(state));
            Assert.Null(state.PlayerStates[1].ActionCard);
            Assert.True(Game.ComputeNextStep(state));
            Assert.Equal(2, state.currentPlayerIndex);
            Assert.Equal(10, state.PlayerStates[1].HandCards.Count);
            Assert.False(state.cardDrawn);
        }

        [Fact]
        public void ComputeNextStep_Draws()
        {
            var state = Deck.NewState(3);
            state.currentPlayerIndex = 1;

            // A call on a fresh turn draws one card and does nothing more, so the turn is not
            // ended yet.
            Assert.True(Game.ComputeNextStep(state));
            Assert.Equal(11, state.PlayerStates[1].HandCards.Count);
            Assert.True(state.cardDrawn);
            Assert.False(state.cardDisposed);
        }

        [Fact]
        public void ComputeNextStep_CompletesPhase()
        {
            // The 11 cards can make a set of three and a run of four, with the joker (0) free to
            // fill a gap. Laying 7 cards leaves 4 in the hand.
            var state = Drawn(5, 11, 5, 5, 6, 0, 5, 8, -1, 12, 1);
            var ps = state.PlayerStates[1];

            Assert.True(Game.ComputeNextStep(state));
            Assert.True(ps.PhaseCompleted);
            Assert.True(ps.CurrentPhase.IsGoalReached(ps.FirstGroup, ps.SecondGroup));
            Assert.Equal(4, ps.HandCards.Count);
            // No card is both in the hand and in a group, so laid cards are moved, not copied.
            Assert.Empty(ps.HandCards.Intersect(ps.FirstGroup.Concat(ps.SecondGroup)));
        }

        [Fact]
        public void ComputeNextStep_HitsOntoCompletedGroup()
        {
            var state = Drawn(11, 6);
            var ps = state.PlayerStates[1];
            ps.PhaseCompleted = true;
            ps.FirstGroup = Deck.Of(7, 7, 7);
            ps.SecondGroup = Deck.Of(2, 3, 4, 5);

            Assert.True(Game.ComputeNextStep(state));
            // The 6 extends the run 2 to 5 at its top end. The 11 fits neither group and stays in
            // the hand, and the set of 7s is untouched.
            Assert.Equal(new[] { 2, 3, 4, 5, 6 }, ps.SecondGroup.Select(c => c.Value));
            Assert.Equal(new[] { 11 }, ps.HandCards.Select(c => c.Value));
            Assert.Equal(3, ps.FirstGroup.Count);
        }

        [Fact]
        public void ComputeNextStep_Discards()
        {
            // These cards can make neither the set nor the run, so the step discards: the pile
            // grows from 1 to 2 and the hand shrinks from 11 to 10.
            var state = Drawn(1, 3, 5, 7, 9, 11, 2, 6, 10, 12, 1);
            var hand = state.PlayerStates[1].HandCards.ToList();

            Assert.True(Game.ComputeNextStep(state));
            Assert.True(state.cardDisposed);
            Assert.Equal(2, state.discardPile.Count);
            Assert.Contains(state.discardPile.Peek(), hand);
            Assert.DoesNotContain(state.discardPile.Peek(), state.PlayerStates[1].HandCards);
            Assert.Equal(10, state.PlayerStates[1].HandCards.Count);
        }

        [Fact]
        public void ComputeNextStep_GivesSkipCardToAnotherPlayer()
        {
            var state = Drawn(1, 3, 5, 7, 9, -1, 2, 6, 10, 12, 1);
            var skip = state.PlayerStates[1].HandCards[5];

            // The skip card is given to exactly one other player instead of going to the pile, and
            // that still counts as the turn's discard.
            Assert.True(Game.ComputeNextStep(state));
            Assert.True(state.cardDisposed);
            Assert.Equal(1, state.discardPile.Count);
            Assert.DoesNotContain(skip, state.PlayerStates[1].HandCards);
            Assert.Single(state.PlayerStates, p => p.ActionCard == skip);
            Assert.Null(state.PlayerStates[1].ActionCard);
        }
    }
}
