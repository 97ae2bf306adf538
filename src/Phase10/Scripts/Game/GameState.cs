/*
 * Holds the whole state of a game: phases, players, the discard pile, whose turn it is and
 * per-turn flags. Cards are dealt from an endless random stock rather than a fixed deck. A turn
 * draws through TakeCardFromStock or TakeCardFromDisposePile, which set cardDrawn, then discards
 * through DisposeCard, and SelectNextPlayer clears both flags. StartNextRound resets the table and
 * advances players who completed their phase, and ComputeCardPoints records round points at most
 * once per round. Copies and saved games go through BinaryFormatter, and a type binder restricts
 * what deserialization may create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Phase10
{
    [Serializable]
    public class GameState
    {
        private const int INITIAL_HAND_CARDS = 10;
        /// <summary>
        /// Scales gameSettings.Difficulty into a percentage chance that a card dealt to a player
        /// after the first becomes a wild card. With a Difficulty of 40 the threshold is 20, so
        /// about one such card in five is turned.
        /// </summary>
        private static float DIFFICULTY_PERCENT_FACTOR = 0.5f;
        
        // game data
        public List<Phase> Phases = new List<Phase>();

        public int currentPlayerIndex;
        public List<PlayerState> PlayerStates = new List<PlayerState>();

        /// <summary>
        /// Per-turn flags: cardDrawn blocks a second draw in the same turn, and cardDisposed
        /// records that a card went to the discard pile. SelectNextPlayer and StartNextRound clear
        /// both.
        /// </summary>
        public bool cardDrawn = false;
        public bool cardDisposed = false;

        /// <summary>
        /// Grows for every generated card, including cards that GetNextCardFromStock rejects, so
        /// Ids are unique but not contiguous.
        /// </summary>
        public int cardIdSequence = 0;
        public int currentRound = 0;
        public Pile discardPile = new Pile();

        public GameSettings gameSettings;
        /// <summary>
        /// This field is static, so every GameState shares it and it is not part of the serialized
        /// state; clones draw from the same generator.
        /// </summary>
        private static System.Random stockPileRandom = new System.Random();
        
        public GameState()
        {

        }

        /// <summary>
        /// Copies the state by serializing it into memory and reading it back. The clone therefore
        /// shares no cards or lists with this instance, and it passes through the same type binder
        /// as loaded data.
        /// </summary>
        public GameState DeepClone ()
        {
            using (var ms = new MemoryStream())
            {
                Serialize(ms);
                ms.Position = 0;

                return Deserialize(ms);
            }
        }

        public void Serialize(Stream output)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(output, this);
        }

        public static GameState Deserialize(Stream input)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new GameStateBinder();
            return (GameState) bf.Deserialize(input);
        }

        // only the game's own types, primitives and generic collections may be restored
        private sealed class GameStateBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type first by its assembly-qualified name and then by name inside the
            /// game's own assembly. It throws SerializationException, which aborts Deserialize,
            /// when neither lookup finds the type or IsAllowed rejects it.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false)
                    ?? typeof(GameState).Assembly.GetType(typeName, false);

                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not allowed in game state: " + typeName);

                return type;
            }

            /// <summary>
            /// Checks recursively: an array is judged by its element type, and a generic type must
            /// come from System.Collections.Generic with every argument allowed. List&lt;Card&gt;
            /// passes, while a generic type from another namespace fails. Other types pass only if
            /// they are primitive, string, System.Random or declared in the game's assembly.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                if (type.IsGenericType)
                {
                    if (type.Namespace != "System.Collections.Generic")
                        return false;

                    foreach (Type argument in type.GetGenericArguments())
                        if (!IsAllowed(argument))
                            return false;

                    return true;
                }

                return type.IsPrimitive || type == typeof(string) || type == typeof(System.Random)
                    || type.Assembly == typeof(GameState).Assembly;
            }
        }


        // Calculated properties
        public PlayerState PhaseWinner
        {
            // Returns the first player in list order who completed the phase and holds no cards,
            // or null if there is none.
            get
            {
                foreach (var ps in PlayerStates)
                    if (ps.HasWonPhase) return ps;

                return null;
            }
        }

        public PlayerState GameWinner
        {
            get
            {
                // if there is exactly one player who has played the last phase, he is the game winner
                var lastPhasePlayers = PlayerStates.FindAll(ps => ps.currentPhaseNumber == (Phases.Count - 1));
                if (lastPhasePlayers.Count < 1) return null;

                // A single player on the last phase wins by completing it, whether or not anyone
                // has emptied their hand yet.
                if (lastPhasePlayers.Count == 1 && lastPhasePlayers[0].PhaseCompleted)
                    return lastPhasePlayers[0];

                // in case more than one player has the same opportunity to win the game, the player with the lowest points has won
                var phaseWinner = PhaseWinner;
                // Otherwise the game ends only once some player, on any phase, has won the round
                // by emptying their hand.
                if (phaseWinner == null) return null;

                // sort all players who completed the phase by the amount of points
                var playerWithCompletedPhases = lastPhasePlayers.FindAll(ps => ps.PhaseCompleted);
                if (playerWithCompletedPhases.Count < 1) return null;

                // Sorts ascending by total points, so totals of 120 and 95 put the 95-point player
                // first. List.Sort is not stable, so among equal totals list order does not decide
                // the winner.
                playerWithCompletedPhases.Sort((a, b) => a.OverallPoints - b.OverallPoints);

                // player with lowest point is the game winner
                return playerWithCompletedPhases[0];
            }
        }

        public List<PlayerState> PlayersWithCompletedPhase
        {
            get
            {
                return PlayerStates.FindAll(ps => ps.PhaseCompleted);
            }
        }

        /// <summary>
        /// Adds hand points at most once per round. In round 0 a player with no entries gets one (0
        /// &lt;= 0), and a repeated call finds Count 1 and skips that player.
        /// </summary>
        public void ComputeCardPoints()
        {
            foreach (PlayerState ps in PlayerStates)
            {
                if (ps.roundPoints.Count <= currentRound)
                    ps.AddPointsFromHandcards();
            }
        }

        public void SortCards()
        {
            foreach (PlayerState ps in PlayerStates)
                ps.SortCards();
        }

        /// <summary>
        /// Seeds the discard pile with a value card and moves players who completed their phase to
        /// the next one, keeping them on the last. It then redeals every hand, with tuning only for
        /// players after index 0. PhaseCompleted is read to advance the phase before it is cleared,
        /// so the reset has to stay at the end of the loop.
        /// </summary>
        public void StartNextRound()
        {
            currentRound++;
            currentPlayerIndex = 0;

            discardPile.Clear();
            discardPile.Push(GetNextCardFromStock(true, false));

            cardDrawn = false;
            cardDisposed = false;

            for (int i = 0; i < PlayerStates.Count; i++)
            {
                PlayerState state = PlayerStates[i];

                if (state.PhaseCompleted)
                {
                    if (state.currentPhaseNumber < (Phases.Count - 1))
                        state.currentPhaseNumber++;

                    state.CurrentPhase = Phases[state.currentPhaseNumber];
                }

                state.ActionCard = null;

                InitiateHandcards(state, i != 0);
                state.FirstGroup.Clear();
                state.SecondGroup.Clear();

                state.PhaseCompleted = false;
            }

            SortCards();
        }

        /// <summary>
        /// Puts the new player on phase 0 with a fresh hand; only the first player added is dealt
        /// without wild-card tuning. Phases must already hold a phase. For later players
        /// gameSettings must also be set, because its Difficulty is read.
        /// </summary>
        public PlayerState AddPlayer(string uuid, string name)
        {
            PlayerState playerState = new PlayerState(uuid, name);
            PlayerStates.Add(playerState);
            
            playerState.CurrentPhase = Phases[0];
            playerState.currentPhaseNumber = 0;
            
            InitiateHandcards(playerState, PlayerStates.Count > 1);

            return playerState;
        }

        public void InitiateHandcards(PlayerState ps, bool forAIPlayer)
        {
            ps.HandCards.Clear();
            for (int i = 0; i < INITIAL_HAND_CARDS; i++)
                ps.HandCards.Add(GetNextCardFromStock(false, forAIPlayer));
            
        }

        /// <summary>
        /// Tries up to 50 generated cards. With valueOnly, wild and skip cards are rejected and
        /// retried. Otherwise, when forAIPlayer is set, a card may be turned into a wild card with
        /// color 0. After 50 rejections an unfiltered card is returned, so the result is never
        /// null.
        /// </summary>
        public Card GetNextCardFromStock(bool valueOnly, bool forAIPlayer)
        {
            int i = 0;
            while (i++ < 50)
            {
                Card card = GenerateRandomCard(cardIdSequence++);

                if (valueOnly && !card.IsValueCard)
                    continue;
                
                if (!valueOnly && forAIPlayer && 
                    stockPileRandom.Next(0, 100) < (DIFFICULTY_PERCENT_FACTOR * gameSettings.Difficulty))
                {
                    Debug.Log("Tune card");
                    card.Value = Card.JOCKER_VALUE;
                    card.color = 0;
                }

                return card;
            }

            Debug.LogWarning("Break loop because of exeeding tries counter");
            return GenerateRandomCard(cardIdSequence++);

        }


        /// <summary>
        /// Draws from 108 equally likely slots: 96 give a value card whose value from 1 to 12 is
        /// drawn separately, 8 give a wild card and 4 give a skip. Wild cards and skips get color
        /// 5, while value cards keep the color from 1 to 4 drawn first.
        /// </summary>
        public Card GenerateRandomCard(int id)
        {
            // create a pile of 108 Cards, -1 is the Skip, 0 is the Joker
            int rndCardValue = stockPileRandom.Next(0, 108);

            int cardValue = 0;
            int cardColor = stockPileRandom.Next(1, 5);

            // last 12 cards are special cards
            if (rndCardValue >= 104)
            {
                // skips
                cardValue = Card.SKIP_VALUE;
                cardColor = 5;
            }
            else if (rndCardValue >= 96)
            {
                // jokers
                cardValue = Card.JOCKER_VALUE;
                cardColor = 5;
            }
            else
            {
                // normal cards
                cardValue = stockPileRandom.Next(1, 13);
            }

            return new Card(id, cardValue, cardColor);
        }

       
        public bool CanHitCardAnywhere(Card card)
        {
            foreach (PlayerState ps in PlayerStates)
                if (ps.CanHitCardHere(card))
                    return true;

            return false;
        }

        /// <summary>
        /// Builds the current player's compliant groups for each goal and sorts them longest first.
        /// It then asks whether the card can extend that longest group; no other group is tried.
        /// </summary>
        private bool MakesTheCardTheLongestGroupLonger(List<Card> cards, Card card)
        {
            Phase phase = CurrentPlayerState.CurrentPhase;
            List<List<Card>> groups = phase.FirstGoal.FindCompliantGroups(cards);
            if (groups.Count > 0)
            {
                // sort deending group count
                groups.Sort((List<Card> a, List<Card> b) => b.Count - a.Count);

                if (phase.FirstGoal.CanAddCardToGroup(groups[0], card))
                    return true;
            }

            if (phase.SecondGoal != null)
            {
                groups = phase.SecondGoal.FindCompliantGroups(cards);
                if (groups.Count > 0)
                {
                    groups.Sort((List<Card> a, List<Card> b) => b.Count - a.Count);

                    if (phase.SecondGoal.CanAddCardToGroup(groups[0], card))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Draws at most once per turn, and the stock card gets no value filter and no wild-card
        /// tuning.
        /// </summary>
        public void TakeCardFromStock()
        {
            if (cardDrawn)
                return;

            cardDrawn = true;

            var cps = CurrentPlayerState;
            Card card = GetNextCardFromStock(false, false);

            cps.HandCards.Add(card);
        }

        public void TakeCardFromDisposePile()
        {
            if (cardDrawn || discardPile.Count < 1)
                return;

            cardDrawn = true;

            var card = discardPile.Pop();
            var ps = GetPlayerState(currentPlayerIndex);

            ps.HandCards.Add(card);
        }

        /// <summary>
        /// Takes the card out of any player's hand or groups before pushing it, so it never sits in
        /// two places. cardDisposed stays set until SelectNextPlayer or StartNextRound.
        /// </summary>
        public void DisposeCard(Card card)
        {
            RemoveCard(card);

            discardPile.Push(card);
            cardDisposed = true;
        }

        public void SelectNextPlayer()
        {
            currentPlayerIndex = NextPlayerIndex;
            cardDrawn = false;
            cardDisposed = false;
        }

        /// <summary>
        /// Wraps to 0 after the last player; with three players, index 2 is followed by 0.
        /// </summary>
        public int NextPlayerIndex
        {
            get
            {
                int nextIndex = currentPlayerIndex + 1;
                if (nextIndex >= PlayerStates.Count)
                    nextIndex = 0;

                return nextIndex;
            }
        }

        public PlayerState CurrentPlayerState
        {
            get
            {
                return GetPlayerState(currentPlayerIndex);
            }
        }

        public PlayerState GetPlayerState(int playerIndex)
        {
            if (playerIndex >= PlayerStates.Count)
                return null;

            return PlayerStates[playerIndex];
        }

        public int GetPlayerIndex(string playerId)
        {
            for (int i = 0; i < PlayerStates.Count; i++)
                if (PlayerStates[i].PlayerId.Equals(playerId))
                    return i;
            
            return -1;
        }

        public int GetPlayerIndex(PlayerState playerState)
        {
            return PlayerStates.IndexOf(playerState);
        }

        /// <summary>
        /// Removes the card from every player's hand and both groups. List.Remove matches through
        /// Card.Equals, that is by Id, and does nothing where the card is absent.
        /// </summary>
        public void RemoveCard(Card card)
        {
            foreach (PlayerState ps in PlayerStates)
            {
                ps.HandCards.Remove(card);

                ps.FirstGroup.Remove(card);
                ps.SecondGroup.Remove(card);
            }
        }

        
    }
}
