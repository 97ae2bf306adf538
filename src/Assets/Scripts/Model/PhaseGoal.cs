using System;
using System.Collections.Generic;
using System.Linq;

namespace Phase10
{
    /// <summary>
    /// Base for goal kinds. Subclasses decide which card lists form a compliant group and how one
    /// is frozen.
    /// </summary>
    [Serializable]
    public abstract class PhaseGoal
    {
        /// <summary>
        /// Valid group lenght to complete the goal
        /// </summary>
        public int neededLenght;

        /// <summary>
        /// Returns alle valide groups for this goal.
        /// </summary>
        public abstract List<List<Card>> FindCompliantGroups(List<Card> cards);

        public abstract void FreezeGroup(List<Card> group);

        public abstract bool IsGroupValide(List<Card> group);

        public PhaseGoal() { }

        public PhaseGoal(int cardsAmount)
        {
            this.neededLenght = cardsAmount;
        }

        /// <summary>
        /// The default keeps input order and returns a copy, so callers may reorder it without
        /// touching the source.
        /// </summary>
        public virtual List<Card> SortCards(List<Card> cards)
        {
            return new List<Card>(cards);
        }

        /// <summary>
        /// Finds the first full group if found otherwise null.
        /// </summary>
        /// <returns>The full group.</returns>
        /// <param name="cards">Cards.</param>
        public List<Card> FindFullGroup(List<Card> cards)
        {
            // Picks the longest compliant group of at least neededLenght. On ties, the earliest
            // one found wins.
            List<Card> result = new List<Card>(0);

            foreach (List<Card> list in FindCompliantGroups(cards))
            {
                if (list.Count >= neededLenght && list.Count > result.Count)
                {
                    result = list;
                }
            }

            return result.Count < neededLenght ? null : result;
        }

        /// <summary>
        /// Checks whether the card can be added to the group.
        /// The group is left unmodified.
        /// </summary>
        /// <returns><c>true</c>, if card can be added to the group, <c>false</c> otherwise.</returns>
        /// <param name="group">Group.</param>
        public virtual bool CanAddCardToGroup(List<Card> group, Card additionalCard)
        {
            // group is changed in place during the check and restored before returning.
            group.Add(additionalCard);
            
            //evaluates only one group
            List<List<Card>> found = FindCompliantGroups(group);
            group.RemoveAt(group.Count - 1);

            // True only when the extended list forms exactly one compliant group.
            return found.Count == 1;
        }

        public bool CanPrependToGroup(List<Card> group, Card card)
        {
            group.Insert(0, card);
            bool success = IsGroupValide(group);
            group.RemoveAt(0);

            return success;
        }

        public bool CanAppendToGroup(List<Card> group, Card card)
        {
            group.Add(card);
            bool success = IsGroupValide(group);
            group.RemoveAt(group.Count - 1);

            return success;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            // Goals of different concrete types never compare equal, even with the same length.
            if (GetType() != other.GetType())
            {
                return false;
            }

            var goal = other as PhaseGoal;
            return neededLenght == goal.neededLenght;
        }
    }
}
