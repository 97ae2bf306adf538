/*
 * Represents one playing card whose Value encodes its kind: 0 (JOCKER_VALUE) is a wild card, -1
 * (SKIP_VALUE) is a skip, and any other value is a numbered card. Identity rests on Id alone, so
 * goals can rewrite a card's Value and color in place while list lookups and removals still find
 * it. The two shared comparers order cards by Value or by color.
 */
using System;
using System.Collections.Generic;

namespace Phase10
{
    [Serializable]
    public class Card : IEquatable<Card>
    {
        /// <summary>
        /// Shared comparers that subtract the fields, so the result is negative when x is lower;
        /// values 3 and 7, for example, give -4.
        /// </summary>
        public static IComparer<Card> valueComparer = new ValueComparer();
        public static IComparer<Card> colorComparer = new ColorComparer();

        public const int JOCKER_VALUE = 0;
        public const int SKIP_VALUE = -1;

        public int Id;
        public int Value;
        public int color;
        public String PlayerIdOwner;

        public Card()
        { }

        public Card(int id, int value, int color)
        {
            this.Id = id;
            this.Value = value;
            this.color = color;
        }

        public string StringValue
        {
            get
            {
                switch (Value)
                {
                    case JOCKER_VALUE:
                        return "*";
                    case SKIP_VALUE:
                        return "Ø";
                    default:
                        return Value.ToString();
                }
            }
        }

        public bool IsWildCard
        {
            get
            {
                return Value == JOCKER_VALUE;
            }
        }
        public bool IsSkipCard
        {
            get
            {
                return Value == SKIP_VALUE;
            }
        }

        public bool IsValueCard
        {
            get
            {
                return Value != SKIP_VALUE && Value != JOCKER_VALUE;
            }
        }

        public int Color
        {
            get
            {
                return color;
            }
        }

        /// <summary>
        /// Penalty points counted against a player at round end: 20 for a wild card, 15 for a skip,
        /// 10 for values of 10 and above, and 5 otherwise. A 9 scores 5 and an 11 scores 10.
        /// </summary>
        public int Points
        {
            get
            {
                if (IsWildCard)
                    return 20;
                else if (IsSkipCard)
                    return 15;
                else if (Value >= 10)
                    return 10;

                return 5;
            }
        }

        public override string ToString()
        {
            return string.Format("[Card: Id={0}, Value={1}, color={2}]", Id, Value, color);
        }

        /// <summary>
        /// Equality and the hash use only Id, so List.Remove and IndexOf match a card by Id even
        /// after FreezeGroup has changed its Value or color.
        /// </summary>
        public bool Equals(Card other)
        {
            if (other == null)
                return false;

            return this.Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        private class ValueComparer : Comparer<Card>
        {
            public ValueComparer() : base()
            { }
            public override int Compare(Card x, Card y)
            {
                return x.Value - y.Value;
            }
        }

        private class ColorComparer : Comparer<Card>
        {
            public ColorComparer() : base()
            { }
            public override int Compare(Card x, Card y)
            {
                return x.color - y.color;
            }
        }
    }
}
