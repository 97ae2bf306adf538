/*
 * Holds one player's hand, the two groups laid out for the current phase, the phase reached and
 * the points recorded per round. The groups matter twice: they count as penalty points until the
 * phase is completed, and after that other cards may be hit onto them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Phase10
{
    [Serializable]
    public class PlayerState
    {
        public PlayerState()
        {
        }
        public PlayerState(string uuid, string name)
        {
            PlayerId = uuid;
            Name = name;
        }

        public string PlayerId;
        public string Name;
        public List<Card> HandCards = new List<Card>();
        public Phase CurrentPhase;
        public int currentPhaseNumber;
        public List<Card> FirstGroup = new List<Card>();
        public List<Card> SecondGroup = new List<Card>();
        public Card ActionCard = null;
        public bool PhaseCompleted = false;
        public List<int> roundPoints = new List<int>();

        public int OverallPoints
        {
            get
            {
                int points = 0;
                foreach (int pts in roundPoints)
                    points += pts;

                return points;
            }
        }

        public string CurrentPhaseName
        {
            get
            {
                // currentPhaseNumber is zero-based, so 0 shows as "Phase 1".
                return "Phase " + (currentPhaseNumber + 1);
            }
        }

        public bool HasWonPhase
        {
            get
            {
                return PhaseCompleted && HandCards.Count < 1;
            }
        }

        /// <summary>
        /// Index 0 is the hand, 1 the first group and 2 the second group; any other index throws.
        /// </summary>
        public List<Card> GetPile(int index)
        {
            switch (index)
            {
                case 0:
                    return HandCards;
                case 1:
                    return FirstGroup;
                case 2:
                    return SecondGroup;
                default:
                    throw new Exception("Illegal pile index " + index);
            }
        }

        /// <summary>
        /// Laid-out groups count against a player only while the phase is not completed. An
        /// uncompleted player holding one wild card, with a first group of 3 and 11, gets 20 + 5 +
        /// 10 = 35.
        /// </summary>
        public void AddPointsFromHandcards()
        {
            int pointCount = 0;
            foreach (Card card in HandCards)
                pointCount += card.Points;

            if (!PhaseCompleted)
            {
                foreach (Card card in FirstGroup)
                    pointCount += card.Points;

                foreach (Card card in SecondGroup)
                    pointCount += card.Points;
            }

            roundPoints.Add(pointCount);
        }

        public bool CanHitCardHere(Card card)
        {
            // Cards can be hit onto a player's groups only after the phase is completed, and the
            // second group is tried only when the phase has a second goal.
            if (!PhaseCompleted)
                return false;

            List<Card> cards = FirstGroup;
            if (CurrentPhase.FirstGoal.CanAddCardToGroup(cards, card))
                return true;

            if (CurrentPhase.SecondGoal != null)
            {
                cards = SecondGroup;
                if (CurrentPhase.SecondGoal.CanAddCardToGroup(cards, card))
                    return true;
            }

            return false;
        }

        public void SortCards()
        {
            // The stable ascending order by Value puts skips (-1) first, then wild cards (0), then
            // values 1 to 12. Refilling the same list keeps other references to HandCards valid.
            var list = HandCards.OrderBy(c => c.Value).ToList();
            HandCards.Clear();
            HandCards.AddRange(list);
        }
    }
}
