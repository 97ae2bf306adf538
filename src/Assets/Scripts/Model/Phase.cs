/*
 * Holds a phase made of one or two goals and works out how cards can be split to meet them.
 * IsGoalReached checks groups a player has already built. EvaluateCards searches a hand: it asks
 * each PhaseGoal for candidate groups, scores them, then looks for a pair of full groups that
 * don't compete for the same value cards. DistributeJockers then rewrites wildcard slots with the
 * hand's own wildcard cards. Equals treats two phases whose goals match in swapped order as equal.
 */
using System;
using System.Collections.Generic;

namespace Phase10
{
    [Serializable]
    public class Phase
    {
        /// <summary>
        /// EvaluateCards and Equals call FirstGoal directly, while a null SecondGoal means the
        /// phase has only one goal.
        /// </summary>
        public PhaseGoal FirstGoal;
        public PhaseGoal SecondGoal;

        public Phase()
        {
        }

        public Phase(PhaseGoal firstGoal, PhaseGoal secondGoal)
        {
            this.FirstGoal = firstGoal;
            this.SecondGoal = secondGoal;
        }

        public override string ToString()
        {
            return string.Format("[Phase: FirstGoal={0}, SecondGoal={1}]", FirstGoal, SecondGoal);
        }

        /// <summary>
        /// A null goal counts as met, so a single-goal phase ignores secondGroup entirely.
        /// </summary>
        public bool IsGoalReached(List<Card> firstGroup, List<Card> secondGroup)
        {
            //check if first goal is reached
            if (FirstGoal != null && !FirstGoal.IsGroupValide(firstGroup))
            {
                return false;
            }

            // check if secnod goal is reached
            if (SecondGoal != null && !SecondGoal.IsGroupValide(secondGroup))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a heuristic score and, through the out parameters, the split it found or nulls.
        /// The score is computed before short groups are discarded, so partial progress still
        /// counts. The groups are set only when every present goal has a full group. With a single
        /// goal, group2 becomes an empty list rather than null.
        /// </summary>
        public int EvaluateCards(List<Card> cards, out List<Card> group1, out List<Card> group2)
        {
            // An empty hand scores 0 and yields no groups.
            if (cards.Count == 0)
            {
                group1 = null;
                group2 = null;
                return 0;
            }

            //find all compliant groups for first goal
            List<List<Card>> groups1 = FirstGoal.FindCompliantGroups(cards);
            int score = ComputeGroupsScore(groups1, FirstGoal.neededLenght);
            // From here on, only full-length groups remain as candidates for the split.
            groups1.RemoveAll(g => g.Count < FirstGoal.neededLenght);

            List<List<Card>> groups2;
            if (SecondGoal != null)
            {
                groups2 = SecondGoal.FindCompliantGroups(cards);
                score += ComputeGroupsScore(groups2, SecondGoal.neededLenght);
                groups2.RemoveAll(g => g.Count < SecondGoal.neededLenght);
            }
            else
            {
                // if there is no second goal, the logic is only based on
                // the validation of the first one
                groups2 = new List<List<Card>>();
            }

            // check if some of the does not have neccessary cards
            // to reach any goal
            if (groups1.Count < 1 || (SecondGoal != null && groups2.Count < 1))
            {
                // A present goal without any full group means no split is possible, but the
                // partial score is still returned.
                group1 = null;
                group2 = null;
                return score;
            }

            if (groups1.Count > 0 && SecondGoal == null)
            {
                // Single-goal phase: the first full candidate is taken as is, and no wildcard
                // redistribution happens on this path.
                group1 = groups1[0];
                group2 = new List<Card>();
                return score;
            }

            foreach (List<Card> firstGroup in groups1)
            {
                foreach (List<Card> secondGroup in groups2)
                {
                    // Pairs are tried in the order the goals returned them, and the first workable
                    // pair wins.
                    int jockersAmount = CountJockers(cards);

                    // if both contain same, floats check if other group can be filled
                    int groupCount = CountJockers(firstGroup) + CountJockers(secondGroup);
                    // Skips the pair when both groups together claim more wildcards than the hand
                    // holds. For example, 2 in one group and 1 in the other with only 2 in hand
                    // would make DistributeJockers throw.
                    if (groupCount > jockersAmount)
                    {
                        continue;
                    }

                    // Only shared cards whose IsValueCard is true count as a conflict between the
                    // two groups.
                    List<Card> commonElements = FilterNotValueCards(CommonElements(firstGroup, secondGroup));

                    if (commonElements.Count < 1)
                    {
                        group1 = firstGroup;
                        group2 = secondGroup;
                        DistributeJockers(cards, group1, group2);
                        return score;
                    }

                    // On overlap, this keeps secondGroup and tries to build a full first group
                    // from the cards secondGroup leaves unused.
                    List<Card> nextCards = ExtractElements(cards, secondGroup);
                    var foundGroup = FirstGoal.FindFullGroup(nextCards);

                    if (foundGroup != null)
                    {
                        group1 = foundGroup;
                        group2 = secondGroup;
                        DistributeJockers(cards, group1, group2);
                        return score;
                    }

                    // Failing that, it keeps firstGroup and builds the second goal from the cards
                    // firstGroup leaves unused.
                    nextCards = ExtractElements(cards, firstGroup);
                    foundGroup = SecondGoal.FindFullGroup(nextCards);

                    if (foundGroup != null)
                    {
                        group1 = firstGroup;
                        group2 = foundGroup;
                        DistributeJockers(cards, group1, group2);
                        return score;
                    }
                }
            }

            // nothing found so left all cards in stock
            group1 = null;
            group2 = null;
            return score;
        }

        /// <summary>
        /// Replaces every wildcard slot in group1, then group2, with the next wildcard taken from
        /// cards in hand order. Each slot therefore gets a different wildcard object from the hand.
        /// Throws when the groups hold more wildcard slots than cards contains, which EvaluateCards
        /// screens out beforehand.
        /// </summary>
        static void DistributeJockers(List<Card> cards, List<Card> group1, List<Card> group2)
        {
            var allJockers = cards.FindAll(c => c.IsWildCard);
            var jockerEnum = allJockers.GetEnumerator();

            for (int i = 0; i < group1.Count; i++)
            {
                var card = group1[i];

                if (!card.IsWildCard)
                {
                    continue;
                }

                if (!jockerEnum.MoveNext())
                {
                    throw new Exception("No more jockers");
                }

                group1[i] = jockerEnum.Current;
            }

            for (int i = 0; i < group2.Count; i++)
            {
                var card = group2[i];

                if (!card.IsWildCard)
                {
                    continue;
                }

                if (!jockerEnum.MoveNext())
                {
                    throw new Exception("No more jockers");

                }

                group2[i] = jockerEnum.Current;
            }
        }

        /// <summary>
        /// Computes the score of given groups.
        /// </summary>
        /// <returns>The score of a group.</returns>
        static int ComputeGroupsScore(List<List<Card>> groups, int groupLength)
        {
            // Each group adds the square of its size capped at groupLength. For groupLength 3 and
            // groups of 2 and 4 cards: min(3,2)² = 4 plus min(3,4)² = 9 gives 13, so one longer
            // group outweighs several short ones.
            int score = 0;
            foreach (List<Card> group in groups)
            {
                var tmpCount = Math.Min(groupLength, group.Count);
                score += tmpCount * tmpCount;
            }
            return score;
        }

        static int CountJockers(List<Card> cards)
        {
            int counter = 0;
            foreach (var card in cards)
            {
                if (card.IsWildCard)
                {
                    ++counter;
                }
            }

            return counter;
        }

        /// <summary>
        /// Keeps the order of extractFrom. Membership uses List.Contains, so the result depends on
        /// Card's equality.
        /// </summary>
        public static List<T> ExtractElements<T>(List<T> extractFrom, List<T> toExtract)
        {
            return extractFrom.FindAll(e => !toExtract.Contains(e));
        }

        /// <summary>
        /// Returns elements of l1 that also occur in l2, in l1's order, keeping any duplicates in
        /// l1.
        /// </summary>
        public static List<T> CommonElements<T>(List<T> l1, List<T> l2)
        {
            return l1.FindAll(e => l2.Contains(e));
        }

        /// <summary>
        /// Keeps only the cards whose IsValueCard is true.
        /// </summary>
        static List<Card> FilterNotValueCards(List<Card> cards)
        {
            return cards.FindAll(c => c.IsValueCard);
        }

        /// <summary>
        /// First compares the goals as an unordered pair, so A+B equals B+A. Otherwise FirstGoal
        /// must match, and SecondGoal must be null on both sides or equal.
        /// </summary>
        public override bool Equals(object other)
        {
            var otherPhase = other as Phase;

            if (otherPhase == null)
            {
                return false;
            }

            if (SecondGoal != null && otherPhase.SecondGoal != null
                && FirstGoal.Equals(otherPhase.SecondGoal)
                && SecondGoal.Equals(otherPhase.FirstGoal)
            )
            {
                return true;
            }

            if (!FirstGoal.Equals(otherPhase.FirstGoal))
            {
                return false;
            }

            if (SecondGoal == null && otherPhase.SecondGoal == null)
            {
                return true;
            }

            if ((SecondGoal == null && otherPhase.SecondGoal != null)
                || (SecondGoal != null && otherPhase.SecondGoal == null))
            {
                return false;
            }

            return SecondGoal.Equals(otherPhase.SecondGoal);
        }
    }
}
