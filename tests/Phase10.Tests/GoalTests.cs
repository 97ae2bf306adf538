/*
 * Tests the goal rules (set, run and same color) on small hand-built card lists. The Deck helper
 * gives cards rising ids from 1000 and builds GameStates for the rule tests in other files.
 * IsGroupValide judges a group in the order given. FindFullGroup picks a valid group out of a
 * hand, or returns null. CanAppendToGroup and CanPrependToGroup test whether one card would extend
 * a run at its ends.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Phase10.Tests
{
    // cards and states for the rule tests; ids from 1000 on never meet the stock's ids
    internal static class Deck
    {
        /// <summary>
        /// One counter shared by every test makes every card id in the run unique.
        /// </summary>
        private static int nextId = 1000;

        // value 0 = joker, -1 = skip (both of color 5)
        public static Card C(int value, int color = 1)
        {
            // For a joker or skip the color argument is ignored, so C(0, 3) still has color 5.
            return new Card(nextId++, value, value < 1 ? 5 : color);
        }

        public static List<Card> Of(params int[] values)
        {
            return values.Select(v => C(v)).ToList();
        }

        // players with random hands on phase 0 (set of 3 + run of 4); one value card on the discard pile
        public static GameState NewState(int players)
        {
            var state = new GameState
            {
                gameSettings = new GameSettings(),
                Phases = new List<Phase>
                {
                    new Phase(new SetGoal(3), new RunGoal(4)),
                    new Phase(new RunGoal(7), null)
                }
            };
            for (int i = 0; i < players; i++)
            {
                state.AddPlayer(i.ToString(), "");
            }
            // The discard pile starts with one value card, a 9.
            state.discardPile.Push(C(9));
            return state;
        }
    }

    public class GoalTests
    {
        [Theory]
        [InlineData(new[] { 7, 0, 7 }, true)]
        [InlineData(new[] { 7, 7 }, false)]
        [InlineData(new[] { -1, 7, 7 }, false)]
        [InlineData(new[] { 7, 8, 7 }, false)]
        [InlineData(new[] { 0, 0, 0 }, false)]
        public void SetGoal_IsGroupValide(int[] values, bool valid)
        {
            Assert.Equal(valid, new SetGoal(3).IsGroupValide(Deck.Of(values)));
        }

        [Theory]
        [InlineData(new[] { 0, 2, 0, 4 }, true)]
        [InlineData(new[] { 0, 1, 2, 3 }, false)]
        [InlineData(new[] { 10, 11, 12, 0 }, false)]
        [InlineData(new[] { 3, 4, -1, 6 }, false)]
        [InlineData(new[] { 3, 5, 6, 7 }, false)]
        [InlineData(new[] { 3, 4, 5 }, false)]
        [InlineData(new[] { 0, 0, 0, 0 }, false)]
        public void RunGoal_IsGroupValide(int[] values, bool valid)
        {
            Assert.Equal(valid, new RunGoal(4).IsGroupValide(Deck.Of(values)));
        }

        // colors; 0 = joker, -1 = skip
        [Theory]
        [InlineData(new[] { 2, 0, 2 }, true)]
        [InlineData(new[] { 2, 3, 2 }, false)]
        [InlineData(new[] { -1, 0, 0 }, false)]
        [InlineData(new[] { 0, 0, 0 }, false)]
        public void SameColorGoal_IsGroupValide(int[] colors, bool valid)
        {
            // Ordinary cards get distinct values (index + 4), so only their colors can make the
            // group valid. Jokers and skips use their value as passed.
            var group = colors.Select((c, i) => Deck.C(c < 1 ? c : i + 4, c)).ToList();

            Assert.Equal(valid, new SameColorGoal(3).IsGroupValide(group));
        }

        [Fact]
        public void FindFullGroup_JokersFillGroups_SkipsStayOut()
        {
            // The set takes both 5s and the joker. The run takes 3, 5 and 6 with the joker as the
            // 4 and leaves the skip out. The color group takes the two color-2 cards and the
            // joker.
            var set = new SetGoal(3).FindFullGroup(Deck.Of(5, -1, 8, 0, 5));
            var run = new RunGoal(4).FindFullGroup(Deck.Of(9, 6, -1, 3, 0, 5));
            var color = new SameColorGoal(3).FindFullGroup(
                new List<Card> { Deck.C(4, 2), Deck.C(-1), Deck.C(9, 3), Deck.C(0), Deck.C(1, 2) });

            Assert.Equal(new[] { 5, 5, 0 }, set.Select(c => c.Value));
            Assert.Equal(new[] { 3, 0, 5, 6 }, run.Select(c => c.Value));
            Assert.Equal(new[] { 4, 1, 0 }, color.Select(c => c.Value));
            // Two 5s and two skips make no set: skips never fill a place the way jokers do.
            Assert.Null(new SetGoal(3).FindFullGroup(Deck.Of(5, 5, -1, -1)));
        }

        [Fact]
        public void RunGoal_FindFullGroup_PutsJokersBelowTwelve()
        {
            // Both jokers go before 11 and 12, standing for 9 and 10, because no value above 12
            // exists.
            var run = new RunGoal(4).FindFullGroup(Deck.Of(0, 11, 0, 12));

            Assert.Equal(new[] { 0, 0, 11, 12 }, run.Select(c => c.Value));
            Assert.True(new RunGoal(4).IsGroupValide(run));
        }

        [Fact]
        public void RunGoal_AppendPrepend_KeepBoundsAndLeaveGroupUnchanged()
        {
            var goal = new RunGoal(3);
            var high = Deck.Of(10, 11, 12);
            var low = Deck.Of(1, 2, 3);
            var highBefore = high.ToList();
            var lowBefore = low.ToList();

            // Nothing comes after 12, so a joker can only go before 10, as can a 9, while an 8 is
            // not next to 10. The low run 1 to 3 takes no joker below 1 and a 4 above it, and a
            // skip never fits.
            Assert.False(goal.CanAppendToGroup(high, Deck.C(0)));
            Assert.True(goal.CanPrependToGroup(high, Deck.C(0)));
            Assert.True(goal.CanPrependToGroup(high, Deck.C(9)));
            Assert.False(goal.CanPrependToGroup(high, Deck.C(8)));
            Assert.False(goal.CanPrependToGroup(low, Deck.C(0)));
            Assert.True(goal.CanAppendToGroup(low, Deck.C(4)));
            Assert.False(goal.CanAppendToGroup(low, Deck.C(-1)));
            // Both checks leave the group lists unchanged.
            Assert.Equal(highBefore, high);
            Assert.Equal(lowBefore, low);
        }
    }
}
