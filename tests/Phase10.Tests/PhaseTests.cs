/*
 * Tests how Phase splits a hand with EvaluateCards and how Phase equality works. The split must
 * give one group per goal, with no card in both groups and every card taken from the hand. When
 * the hand cannot satisfy both goals, both groups come back null. Every test shares the same
 * static phase.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Phase10.Tests
{
    public class PhaseTests
    {
        /// <summary>
        /// a set of three plus a run of four, used by all three tests
        /// </summary>
        private static readonly Phase SetRun = new Phase(new SetGoal(3), new RunGoal(4));

        [Fact]
        public void EvaluateCards_FindsTwoDisjointGroups()
        {
            // the run [5, 6, *, 8] takes one of the fives, the set gets the other three
            var hand = Deck.Of(5, 5, 5, 5, 6, 0, 8, -1);
            List<Card> first, second;

            SetRun.EvaluateCards(hand, out first, out second);

            Assert.True(SetRun.FirstGoal.IsGroupValide(first));
            Assert.True(SetRun.SecondGoal.IsGroupValide(second));
            // the groups must not share a card
            Assert.Empty(first.Intersect(second));
            // every grouped card must come from the hand
            Assert.Subset(new HashSet<Card>(hand), new HashSet<Card>(first.Concat(second)));
        }

        // no cards; no run at all; each goal alone but not both
        [Theory]
        [InlineData(new int[0])]
        [InlineData(new[] { 5, 5, 5, 9, 11, 2, -1 })]
        [InlineData(new[] { 5, 5, 5, 6, 0, 8, -1, 11 })]
        public void EvaluateCards_HandThatCannotMakeThePhase_GivesNoGroups(int[] values)
        {
            List<Card> first, second;

            SetRun.EvaluateCards(Deck.Of(values), out first, out second);

            // failure gives null groups, not empty lists
            Assert.Null(first);
            Assert.Null(second);
        }

        [Fact]
        public void Equals_IgnoresGoalOrder()
        {
            Assert.Equal(SetRun, new Phase(new RunGoal(4), new SetGoal(3)));
            Assert.Equal(SetRun, new Phase(new SetGoal(3), new RunGoal(4)));
            // the goal kinds must match, not just the goal count
            Assert.NotEqual(SetRun, new Phase(new SetGoal(3), new SetGoal(3)));
            Assert.NotEqual(SetRun, new Phase(new SetGoal(3), new RunGoal(5)));
            // a null goal is checked on both sides of Equals
            Assert.NotEqual(SetRun, new Phase(new SetGoal(3), null));
            Assert.NotEqual(new Phase(new SetGoal(3), null), SetRun);
            // phases whose second goals are both null are equal
            Assert.Equal(new Phase(new RunGoal(7), null), new Phase(new RunGoal(7), null));
        }
    }
}
