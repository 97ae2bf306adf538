/*
 * Handles sets: a group needs neededLenght cards of one value, wild cards may fill in and skip
 * cards spoil it. Candidate groups come from bucketing the hand by value. Freezing gives every
 * card in a group the value of its first value card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phase10
{
    [Serializable]
    public class SetGoal : PhaseGoal
    {
        public SetGoal() : base()
        {
        }

        public SetGoal(int cardAmount) : base(cardAmount) { }

        public override bool IsGroupValide(List<Card> group)
        {
            if (group.Count < neededLenght)
                return false;
            
            // value takes the first non-wild value seen, and hasValue makes a group of only wild
            // cards fail. With needed 3, the group 7, W, 7 passes, while 7, W, 8 fails at the 8.
            int value = -1;
            bool hasValue = false;

            foreach (Card card in group)
            {
                if (card.IsSkipCard)
                    return false;

                if (card.IsWildCard)
                    continue;

                hasValue = true;
                if (value < 1)
                {
                    value = card.Value;
                }
                else if (value != card.Value)
                {
                    return false;
                }
            }

            return hasValue;
        }

        /// <summary>
        /// Buckets value cards by value and drops skips. Wild cards are pooled, and each short
        /// group takes the first ones it needs without using them up, so one wild card can pad
        /// several groups. For example, with needed 3, two 4s, one 9 and one wild card, the 4s get
        /// the wild card and the 9, needing two, stays alone.
        /// </summary>
        public override List<List<Card>> FindCompliantGroups(List<Card> cards)
        {
            Dictionary<int, List<Card>> valuesDictionary = new Dictionary<int, List<Card>>();
            List<Card> jockerList = new List<Card>();

            // sort cards
            foreach (Card card in cards)
            {
                if (card.IsSkipCard)
                    continue;
                else if (card.IsWildCard)
                {
                    jockerList.Add(card);
                    continue;
                }

                List<Card> list = null;
                valuesDictionary.TryGetValue(card.Value, out list);
                if (list == null)
                {
                    list = new List<Card>();
                    valuesDictionary[card.Value] = list;
                }

                list.Add(card);
            }

            // Built from the dictionary's lists before padding. The loop below pads those same
            // lists, so the returned groups include the wild cards.
            List<List<Card>> compliantGroups = new List<List<Card>>(valuesDictionary.Values);

            // add jokers to any group that is not complete
            if (jockerList.Count > 0)
            {
                foreach (List<Card> group in valuesDictionary.Values)
                {
                    int jockersNeeded = neededLenght - group.Count;
                    if (jockersNeeded > 0 && jockersNeeded <= jockerList.Count)
                    {
                        group.AddRange(jockerList.GetRange(0, jockersNeeded));
                    }
                }
            }

            return compliantGroups;
        }

        public override string ToString()
        {
            // Chooses the label by I18nText.SystemLanguage. Unlisted languages fall back to
            // English, and German uses a single word for lengths 2 to 9.
            switch (I18nText.SystemLanguage)
            {
                default:
                    return "Set of " + neededLenght;
                case SystemLanguage.Arabic:
                    return "Set of " + neededLenght;
                case SystemLanguage.French:
                    return neededLenght + " cartes d'une même valeurs";
                case SystemLanguage.German:
                    switch (neededLenght)
                    {
                        case 2:
                            return "Zwillinge";
                        case 3:
                            return "Drillinge";
                        case 4:
                            return "Vierlinge";
                        case 5:
                            return "Fünflinge";
                        case 6:
                            return "Sechslinge";
                        case 7:
                            return "Siebenlinge";
                        case 8:
                            return "Achtlinge";
                        case 9:
                            return "Neunlinge";
                        default:
                            return neededLenght + " gleichen Karten";
                    }
                case SystemLanguage.Italian:
                    return neededLenght + " stesse carte";
                case SystemLanguage.Spanish:
                    return neededLenght + " mismas tarjetas";
                case SystemLanguage.Belarusian:
                case SystemLanguage.Russian:
                case SystemLanguage.Ukrainian:
                    return "Набор из " + neededLenght + " карт";
            }
        }

        /// <summary>
        /// Gives every card the value of the first value card, and wild cards also get a color from
        /// Game.RND. Afterwards those wild cards no longer count as wild. With no value card the
        /// group is left as it is.
        /// </summary>
        public override void FreezeGroup(List<Card> group)
        {
            // find the first value card of the group
            Card valueCard = group.Find(c => c.IsValueCard);
            if (valueCard == null)
            {
                // this should not be possible
                return;
            }

            foreach (Card card in group)
            {
                if (card.IsWildCard)
                {
                    card.color = Game.RND.Next(1, 5);
                }

                card.Value = valueCard.Value;
            }
            
            // Otherwise a joker in the group may take another value while the starting card moves to another pile 
            foreach (Card card in group)
            {
                card.Value = valueCard.Value;
            }
        }
    }
}
