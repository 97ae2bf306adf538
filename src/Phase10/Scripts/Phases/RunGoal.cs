/*
 * Handles runs: cards of consecutive values within 1 to 12, where wild cards stand in for missing
 * values and a skip card spoils the group. A hand is split into candidate runs that are padded
 * with wild cards. A laid-out group is checked position by position against the value its start
 * implies. Once accepted, the group is frozen so that each wild card takes the value of its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Phase10
{
    [Serializable]
    public class RunGoal : PhaseGoal
    {

        public RunGoal() : base()
        {
        }

        public RunGoal(int cardAmount) : base(cardAmount) { }

        /**
         * Sort all cards, start with value cards and insert the wild card where needed
         */ 
        public override List<Card> SortCards(List<Card> cards)
        {
            // Fewer than two cards come back as a copy in the same order.
            if (cards.Count < 2)
                return new List<Card>(cards);

            // wild cards that follow the first value card
            var wildCards = cards.SkipWhile(c => !c.IsValueCard).Where(c => c.IsWildCard);

            // sort all value cards 
            var valueCards = cards.SkipWhile(c => !c.IsValueCard).Where(c => c.IsValueCard).OrderBy(c => c.Value).ToList();

            // get wild cards from the beginning
            var sortedList = new List<Card>(cards.TakeWhile(c => !c.IsValueCard));

            // With no value card, TakeWhile has already copied every card and both ranges are
            // empty, so the input order comes back unchanged.
            if (valueCards.Count < 1)
            {
                sortedList.AddRange(valueCards);
                sortedList.AddRange(wildCards);

                return sortedList;
            }

            var wildCardEnumerator = wildCards.GetEnumerator();

            // Holds the top value before any gap filling, and decides below where leftover wild
            // cards go.
            int highestCard = valueCards.Last().Value;
            int lowestCard = -1;
            foreach (var card in valueCards)
            {
                if (lowestCard == -1)
                {
                    // very first card

                    lowestCard = card.Value;

                    sortedList.Add(card);

                    continue;
                }

                // Fills the gap before this card with wild cards while they last, so values 3 and
                // 6 become 3, W, W, 6. Equal values such as 5 and 5 end up side by side with no
                // wild card between them.
                while (card.Value - lowestCard > 1)
                {
                    // Once the wild cards run out, the gap stays open and the card is added
                    // anyway.
                    if (wildCardEnumerator.MoveNext() == false)
                        break;

                    sortedList.Add(wildCardEnumerator.Current);
                    lowestCard++;
                }

                sortedList.Add(card);

                lowestCard = card.Value;
            }

            // Leftover wild cards extend the run upward until it would pass 12, then go to the
            // front. For example, 11 and 12 plus one wild card give W, 11, 12.
            while (wildCardEnumerator.MoveNext())
            {
                if (highestCard < 12)
                {
                    sortedList.Add(wildCardEnumerator.Current);
                    highestCard++;
                }
                else
                {
                    sortedList.Insert(0, wildCardEnumerator.Current);
                }

            }

            return sortedList;
        }

        public override bool IsGroupValide(List<Card> group)
        {
            if (group.Count < neededLenght)
                return false;

            // Starts with inverted bounds so the loop narrows them to the positions of the first
            // and last value cards.
            int firstCardIndex = group.Count - 1;
            int lastCardIndex = 0;
            bool hasValue = false;


            for (int i = 0; i < group.Count; i++)
            {
                Card card = group[i];

                if (card.IsSkipCard)
                    return false;

                if (card.IsValueCard)
                {
                    hasValue = true;

                    firstCardIndex = Math.Min(firstCardIndex, i);
                    lastCardIndex = Math.Max(lastCardIndex, i);
                }
            }

            if (!hasValue)
                return false;

            // calculate which value the first card should have
            int shouldCardValue = group[firstCardIndex].Value - firstCardIndex;
            // For W, 4, W, 6 the start is 4 - 1 = 3 and the top is 6, so the loop expects 3, 4, 5,
            // 6 and accepts the group. W, W, 2 would start at 0 and fails here.
            if (shouldCardValue < 1)
                return false;

            // check if the last card will no exceed the uper bound
            int lastCardValue = group[lastCardIndex].Value + (group.Count - lastCardIndex - 1);
            if (lastCardValue > 12)
                return false;

            // check if a card has a passible value
            foreach (Card card in group)
            {
                // Wild cards take whatever value their position implies; only value cards must
                // match it.
                if (card.IsValueCard && card.Value != shouldCardValue)
                {
                    return false;
                }
                shouldCardValue++;
            }

            return true;
        }

        /// <summary>
        /// Works on a copy, so the caller's list is untouched. Groups are built along the sorted
        /// values, and a gap is bridged with wild cards if enough remain for the current group.
        /// Otherwise the group is closed and a new one begins. The wild-card budget resets for each
        /// new group, so one wild card object can appear in several returned groups.
        /// </summary>
        public override List<List<Card>> FindCompliantGroups(List<Card> cards)
        {
            List<List<Card>> compliantGroups = new List<List<Card>>();

            // remove all skip cards
            cards = new List<Card>(cards);

            // find all joker first
            List<Card> wildCards = cards.FindAll(c => c.IsWildCard);
            // Removes wild and skip cards alike, leaving only value cards to sort.
            cards.RemoveAll(c => !c.IsValueCard);

            // sort rest by value
            cards.Sort((Card l1, Card l2) => l1.Value - l2.Value);

            if (cards.Count < 1) return compliantGroups;

            // build groups call holes between value with jockers
            List<Card> group = new List<Card>();
            int previousCardValue = cards[0].Value;
            int availibleJokers = wildCards.Count;

            foreach (Card card in cards)
            {
                if (card.Value == previousCardValue)
                {
                    // first card
                    group.Add(card);
                    previousCardValue++;

                    continue;
                }

                int jockersInHole = card.Value - previousCardValue;


                // just a card with lower value than start - fill hole form the left
                if (jockersInHole < 0)
                {
                    // A duplicate value becomes a group of its own: a second 5 arrives after the
                    // first 5 has moved the expectation to 6, which gives -1.
                    compliantGroups.Add(new List<Card>() { card });

                    continue;
                }

                // can we fill the hole with wild cards?
                else if (jockersInHole > 0 && jockersInHole <= availibleJokers)
                {
                    // Takes wild cards from the end of the list, one per missing value; 2 and then
                    // 4 with one wild card give 2, W, 4.
                    for (; availibleJokers > 0 && card.Value != previousCardValue; previousCardValue++, availibleJokers--)
                    {
                        group.Add(wildCards[availibleJokers - 1]);
                    }

                    group.Add(card);
                    previousCardValue++;
                }
                else
                {
                    // Listing the group before padding works because FillGroupToMinLength changes
                    // the same list in place.
                    compliantGroups.Add(group);

                    FillGroupToMinLength(group, availibleJokers, wildCards);

                    availibleJokers = wildCards.Count;
                    group = new List<Card>();
                    group.Add(card);
                    previousCardValue = card.Value + 1;
                }
            }

            compliantGroups.Add(group);
            FillGroupToMinLength(group, availibleJokers, wildCards);

            return compliantGroups;

        }

        /// <summary>
        /// Pads a short group only when the remaining wild cards can bring it to neededLenght, and
        /// then adds all of them. Each goes to the side with more room up to 12 or down to 1, and
        /// ties go to the front. For example, with needed 4, the group 10, 11 and two wild cards
        /// has room 1 above and 9 below, so both go in front: W, W, 10, 11.
        /// </summary>
        private void FillGroupToMinLength(List<Card> group, int availableJockers, List<Card> wildCards)
        {
            if (group.Count >= neededLenght || (group.Count + availableJockers) < neededLenght)
                return;

            int highestValue = group[group.Count - 1].Value;
            int lowestValue = group[0].Value;

            for (; availableJockers > 0; availableJockers--)
            {
                int upperSpace = 12 - highestValue;
                int lowerSpace = lowestValue - 1;

                if (upperSpace > lowerSpace)
                {
                    highestValue++;
                    group.Add(wildCards[availableJockers - 1]);
                }
                else
                {
                    lowestValue--;
                    group.Insert(0, wildCards[availableJockers - 1]);
                }
            }
        }

        /// <summary>
        /// Fixes every card's value from the run's start, taken as the first value card's value
        /// minus its position and raised to at least 1. Wild cards also get a color from Game.RND,
        /// and afterwards they hold a value of 1 or more, so they stop counting as wild cards. For
        /// example, W, 5, W becomes 4, 5, 6.
        /// </summary>
        public override void FreezeGroup(List<Card> group)
        {
            // calculate card value range
            int minValue = 0;
            for (int i = 0; i < group.Count; i++)
            {
                Card card = group[i];
                if (card.IsValueCard)
                {
                    minValue = card.Value - i;
                    break;
                }
            }

            if (minValue < 1)
            {
                minValue = 1;
            }


            // Jokers have to get a specifies value, we use the lowest value + index of the beginning of the group 
            foreach (Card card in group)
            {
                if (card.IsWildCard)
                {
                    card.color = Game.RND.Next(1, 5);
                }
                card.Value = minValue++;
            }
        }

        public override string ToString()
        {
            // Chooses the label by I18nText.SystemLanguage. Languages without a case fall back to
            // English, and German uses a single word for lengths 2 to 10.
            switch (I18nText.SystemLanguage)
            {
                default:
                    return "Run of " + neededLenght;
                case SystemLanguage.Arabic:
                    return "Run of " + neededLenght;
                case SystemLanguage.French:
                    return "Suite de " + neededLenght + " cartes";
                case SystemLanguage.German:
                    switch (neededLenght)
                    {
                        case 2:
                            return "Zweierfolge";
                        case 3:
                            return "Dreierfolge";
                        case 4:
                            return "Viererfolge";
                        case 5:
                            return "Fünferfolge";
                        case 6:
                            return "Sechserfolge";
                        case 7:
                            return "Siebenerfolge";
                        case 8:
                            return "Achterfolge";
                        case 9:
                            return "Neunerfolge";
                        case 10:
                            return "Zehnerfolge";
                        default:
                            return "Folge von " + neededLenght + " Karten";
                    }
                case SystemLanguage.Italian:
                    return "Eseguire di " + neededLenght + " carte";
                case SystemLanguage.Spanish:
                    return "Carrera de " + neededLenght + " cartas";
                case SystemLanguage.Belarusian:
                case SystemLanguage.Russian:
                case SystemLanguage.Ukrainian:
                    return "Стрит из " + neededLenght + " карт";
            }
        }
    }
}
