/*
 * Handles groups of one color: a group needs neededLenght cards sharing a color, wild cards may
 * fill in and any skip card spoils it. Candidate groups come from bucketing the hand by color.
 * Freezing a group gives every card the color of its first value card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phase10
{
    [Serializable]
    public class SameColorGoal : PhaseGoal
    {

        public SameColorGoal() : base()
        {
        }

        public SameColorGoal(int cardAmount) : base(cardAmount) { }

        public override bool IsGroupValide(List<Card> group)
        {
            if (group.Count < neededLenght)
                return false;

            // color holds the first non-wild color seen, and hasColor makes a group of only wild
            // cards fail.
            int color = -1;
            bool hasColor = false;

            foreach (Card card in group)
            {
                if (card.IsSkipCard)
                    return false;

                if (card.IsWildCard)
                    continue;

                hasColor = true;
                if (color < 1)
                {
                    color = card.color;
                }
                else if (color != card.color)
                {
                    return false;
                }
            }

            return hasColor;
        }

        /// <summary>
        /// Buckets value cards by color and drops skips. Wild cards are pooled, and each short
        /// group takes the first ones it needs without using them up, so the same wild cards can
        /// pad several groups. A group is padded only if the pool covers its whole shortfall. For
        /// example, with needed 4, three red cards, two blue cards and one wild card, red gets the
        /// wild card and blue stays at two.
        /// </summary>
        public override List<List<Card>> FindCompliantGroups(List<Card> cards)
        {
            Dictionary<int, List<Card>> colorDictionary = new Dictionary<int, List<Card>>();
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
                colorDictionary.TryGetValue(card.color, out list);
                if (list == null)
                {
                    list = new List<Card>();
                    colorDictionary[card.color] = list;
                }

                list.Add(card);
            }

            // The result holds the dictionary's own lists, so padding them below changes the
            // returned groups.
            List<List<Card>> compliantGroups = new List<List<Card>>(colorDictionary.Values);

            // add jokers to any group that is not complete
            if (jockerList.Count > 0)
            {
                foreach (List<Card> group in compliantGroups)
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
            switch (I18nText.SystemLanguage)
            {
                default:
                    return neededLenght + " cards of one color";
                case SystemLanguage.Arabic:
                    return neededLenght + " cards of one color";
                case SystemLanguage.French:
                    return neededLenght + " cartes d'une même couleur";
                case SystemLanguage.German:
                    return neededLenght + " Karten einer Farbe";
                case SystemLanguage.Italian:
                    return neededLenght + " carte dello stesso colore";
                case SystemLanguage.Spanish:
                    return neededLenght + " tarjetas de un color";
                case SystemLanguage.Belarusian:
                case SystemLanguage.Russian:
                case SystemLanguage.Ukrainian:
                    return neededLenght + " карты одного цвета";
            }
        }

        /// <summary>
        /// Gives the whole group the color of its first value card, and wild cards also get a value
        /// from Game.RND. With no value card nothing changes.
        /// </summary>
        public override void FreezeGroup(List<Card> group)
        {
            // find the first value card of the group
            Card colorCard = group.Find(c => c.IsValueCard);
            if (colorCard == null)
            {
                // this should not be possible
                return;
            }

            foreach (Card card in group)
            {
                if (card.IsWildCard)
                {
                    card.Value = Game.RND.Next(1, 13);
                }

                card.color = colorCard.color;
            }

        }
    }
}
