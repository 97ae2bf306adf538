/*
 * A serializable stack of cards kept in a public list whose end is the top. Peek and Pop return
 * null instead of throwing when the pile is empty. AsList returns a new list, so adding to or
 * removing from it leaves the pile unchanged.
 */
using System;
using System.Collections.Generic;

namespace Phase10
{
    [Serializable()]
    public class Pile
    {
        public List<Card> pile = new List<Card>();

        public int Count
        {
            get { return pile.Count; }
        }

        public void Push(Card c)
        {
            pile.Add(c);
        }

        public Card Peek()
        {
            if (pile.Count < 1)
            {
                return null;
            }

            return pile[pile.Count - 1];
        }

        public Card Pop()
        {
            if (pile.Count < 1)
            {
                return null;
            }

            Card result = pile[pile.Count - 1];
            pile.RemoveAt(pile.Count - 1);
            return result;
        }

        public void Clear()
        {
            pile.Clear();
        }

        public List<Card> AsList
        {
            get { return new List<Card>(pile); }
        }
    }
}
