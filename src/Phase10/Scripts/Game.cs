/*
 * Holds the rule logic of the card game: it builds a new GameState with classic or randomly
 * generated phases, and plays computer turns one step at a time through ComputeNextStep. Each step
 * does one thing: it consumes a pending action card, passes the turn on, draws a card, lays the
 * phase, hits one card onto laid groups, or discards. A draw takes the discard when that card
 * helps and a stock card otherwise, and skip cards are handed to a chosen opponent. All methods
 * are static, work only on the GameState passed in, and share one Random instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phase10
{
    public class Game
    {
        /// <summary>
        /// Source of every random choice in this class: phase generation, goal types and the
        /// fallback skip-card target.
        /// </summary>
        public static readonly System.Random RND = new System.Random();

        /// <summary>
        /// StartNewGame indexes this by player number, so it supplies names for up to four players,
        /// with player 0 getting an empty name.
        /// </summary>
        private static readonly string[] DEFAULT_PLAYER_NAMES = {string.Empty, "Mara", "Lotta", "Jonas"};

        /// <summary>
        /// Builds a fresh state: it stores the settings, picks the phase list, adds one player per
        /// setting with its index as text and a default name, turns one stock card onto the discard
        /// pile, and sorts the cards last.
        /// </summary>
        public static GameState StartNewGame(GameSettings settings)
        {
            GameState state = new GameState {gameSettings = settings};

            if (settings.RandomPhases)
            {
                state.Phases = GenerateRandomPhases();
            }
            else
            {
                state.Phases = GetClassicPhases();
            }

            for (int i = 0; i < settings.Players; i++)
            {
                state.AddPlayer(i.ToString(), DEFAULT_PLAYER_NAMES[i]);
            }

            state.discardPile.Push(state.GetNextCardFromStock(true, false));

            state.SortCards();

            return state;
        }

        /// <summary>
        /// Keeps drawing random phases until ten distinct ones exist; a phase that equals one
        /// already in the list is dropped and drawn again.
        /// </summary>
        private static List<Phase> GenerateRandomPhases()
        {
            int minValueCards = 4;
            int maxValueCards = 8;
            var result = new List<Phase>();

            while (result.Count < 10)
            {
                Phase phase = null;
                // Each phase asks for 4 to 8 cards in total; the upper bound of Next is exclusive,
                // hence the +1.
                var total = RND.Next(minValueCards, maxValueCards + 1);

                // Half the phases have one goal over all the cards, and the other half split the
                // total across two goals.
                if (RND.Next(0, 2) == 0)
                {
                    phase = new Phase(GenerateRandomGoal(total), null);
                }
                else
                {
                    // An odd total gives the second goal the extra card: a total of 7 gives 3 and
                    // 4, and 8 gives 4 and 4.
                    var part1 = total / 2;
                    var part2 = part1 + total % 2; // make sure part1 and part2 sum up correctly
                    phase = new Phase(GenerateRandomGoal(part1), GenerateRandomGoal(part2));
                }

                if (!result.Contains(phase))
                {
                    result.Add(phase);
                }
            }

            return result;
        }

        /// <summary>
        /// Case 0 and the default both produce a set, so sets come up half the time and runs and
        /// same-colour goals a quarter each. Sets are capped at 5 cards, so a set phase can ask for
        /// fewer cards than the drawn total.
        /// </summary>
        private static PhaseGoal GenerateRandomGoal(int cards)
        {
            switch (RND.Next(0, 4))
            {
                case 0:
                    cards = Math.Min(5, cards);
                    return new SetGoal(cards);
                case 1:
                    return new RunGoal(cards);
                case 2:
                    return new SameColorGoal(cards);
                default:
                    return new SetGoal(Math.Min(5, cards));
            }
        }

        /// <summary>
        /// The ten fixed phases in play order, each with a first goal and an optional second goal.
        /// </summary>
        private static List<Phase> GetClassicPhases()
        {
            var result = new List<Phase>();

            result.Add(new Phase(new SetGoal(3), new SetGoal(3)));
            result.Add(new Phase(new SetGoal(3), new RunGoal(4)));
            result.Add(new Phase(new RunGoal(4), new RunGoal(4)));
            result.Add(new Phase(new RunGoal(7), null));
            result.Add(new Phase(new SameColorGoal(7), null));
            result.Add(new Phase(new RunGoal(8), null));
            result.Add(new Phase(new RunGoal(4), new SetGoal(4)));
            result.Add(new Phase(new RunGoal(9), null));
            result.Add(new Phase(new SetGoal(4), new SameColorGoal(4)));
            result.Add(new Phase(new SetGoal(5), new SetGoal(3)));

            return result;
        }

        /// <summary>
        /// Advances a computer turn by one action and returns true when something changed, so a
        /// caller can repeat it until it returns false. It returns false when the phase has a
        /// winner, when it is player 0's turn, or when no step applies. A typical opponent turn is
        /// a draw, then the phase laid or one hit per call, then a discard; the call after that
        /// moves to the next player.
        /// </summary>
        public static bool ComputeNextStep(GameState state)
        {
            if (state.PhaseWinner != null)
            {
                return false;
            }

            var playerState = state.CurrentPlayerState;

            // A pending action card costs the whole turn: it is cleared and the turn is marked as
            // drawn and discarded, so the next call passes play on.
            if (playerState.ActionCard != null)
            {
                playerState.ActionCard = null;
                state.cardDisposed = true;
                state.cardDrawn = true;

                return true;
            }

            // Both turn actions are done, so the turn goes to the next player and the flags are
            // reset for them.
            if (state.cardDrawn && state.cardDisposed)
            {
                state.SelectNextPlayer();
                state.cardDrawn = false;
                state.cardDisposed = false;
                return true;
            }

            if (state.currentPlayerIndex == 0)
            {
                return false; // is players turn, ai cant compute
            }
            else if (!state.cardDrawn)
            {
                TakeBestCard(state);
                state.cardDrawn = true;
                return true;
            }
            else if (playerState.PhaseCompleted)
            {
                // Hits at most one card per call; once nothing can be hit, control falls through
                // to the discard.
                if (HitCard(state))
                {
                    return true;
                }
            }
            else
            {
                // Lays the phase down if the hand allows; otherwise control falls through to
                // discarding.
                if (CompletePhase(state))
                {
                    return true;
                }
            }

            // The discard ends the computer's turn, and the next call sees both flags set and
            // moves on to the next player.
            if (!state.cardDisposed)
            {
                DisposeCard(state);
                state.cardDisposed = true;
                return true;
            }

            Debug.LogError("Unexpected state. Abort AI loop");
            return false; // all attempts failed, abort
        }

        /// <summary>
        /// Chooses and discards one card from the current player's hand. A skip card goes first and
        /// is given to an opponent. Before the phase is down, every non-wild card is scored by
        /// removing it and evaluating the rest against the current phase, and the card whose
        /// removal leaves the highest positive score is dropped. Without a pick, the first value
        /// card is used, then the first card in hand.
        /// </summary>
        public static void DisposeCard(GameState state)
        {
            var playerState = state.CurrentPlayerState;
            // An empty hand discards nothing.
            if (playerState.HandCards.Count < 1)
            {
                return;
            }

            Card cardToDispose;
            cardToDispose = playerState.HandCards.Find(c => c.IsSkipCard);
            if (cardToDispose != null)
            {
                state.RemoveCard(cardToDispose);
                DisposeSkipCard(state, cardToDispose);
                return;
            }

            var followingPlayerState = state.GetPlayerState(state.NextPlayerIndex);
            if (!playerState.PhaseCompleted)
            {
                // try to determine best card based on card scoring algorithm
                var selectedScore = 0;
                List<Card> firstGroup, secondGroup; // we dont care where the cards fall into
                for (var i = 0; i < playerState.HandCards.Count; i++)
                {
                    var card = playerState.HandCards[i];
                    if (card.IsWildCard)
                    {
                        continue;
                    }

                    // Keeps back a card that a next player who has already laid their phase could
                    // hit somewhere.
                    if (followingPlayerState.PhaseCompleted && state.CanHitCardAnywhere(card))
                    {
                        continue;
                    }

                    // The card is removed and then reinserted at the same index, so the hand order
                    // and the loop index stay intact.
                    playerState.HandCards.RemoveAt(i);
                    var curScore = playerState.CurrentPhase.EvaluateCards(playerState.HandCards, out firstGroup,
                        out secondGroup);
                    // Only a strictly higher score replaces the pick, starting from 0: ties keep
                    // the earlier card, and a score of 0 never selects a card.
                    if (curScore > selectedScore)
                    {
                        selectedScore = curScore;
                        cardToDispose = card;
                    }

                    playerState.HandCards.Insert(i, card);
                }
            }

            if (cardToDispose == null)
            {
                // try to dispose a value card
                cardToDispose = playerState.HandCards.Find(c => c.IsValueCard);
                if (cardToDispose == null)
                {
                    // all well, just pick the first card
                    cardToDispose = playerState.HandCards[0];
                }
            }

            // Skip cards go to an opponent, and every other card goes onto the discard pile.
            state.RemoveCard(cardToDispose);
            if (cardToDispose.IsSkipCard)
            {
                DisposeSkipCard(state, cardToDispose);
            }
            else
            {
                state.discardPile.Push(cardToDispose);
            }
        }

        /// <summary>
        /// Decides which opponent gets a skip card, looking only at opponents without a pending
        /// action card. The one with the fewest hand cards gets it if they have laid their phase.
        /// Otherwise it goes to the opponent furthest ahead in phase number, if any is ahead of the
        /// current player. Failing that a random eligible opponent gets it, and with no eligible
        /// opponent the card goes onto the discard pile.
        /// </summary>
        public static void DisposeSkipCard(GameState state, Card cardToDispose)
        {
            var playerState = state.CurrentPlayerState;
            PlayerState targetState = null;
            var receivers = state.PlayerStates.FindAll(s => (s != playerState && s.ActionCard == null));
            foreach (var otherState in receivers)
            {
                if (targetState == null)
                {
                    targetState = otherState;
                    continue;
                }

                // Only strictly fewer cards replaces the pick, so among equal counts the earliest
                // player stays.
                if (targetState.HandCards.Count > otherState.HandCards.Count)
                {
                    targetState = otherState;
                }
            }

            if (targetState != null && targetState.PhaseCompleted)
            {
                targetState.ActionCard = cardToDispose;
                return;
            }

            targetState = null;
            foreach (var otherState in state.PlayerStates)
            {
                if ((otherState == playerState) || otherState.ActionCard != null)
                {
                    continue;
                }

                // Only opponents ahead of the current player count; the highest phase wins and the
                // later player wins a tie. Example: current phase 2 and opponents at 3, 5, 5 picks
                // the last one at 5.
                if (otherState.currentPhaseNumber > playerState.currentPhaseNumber)
                {
                    if (targetState != null && targetState.currentPhaseNumber > otherState.currentPhaseNumber)
                    {
                        continue;
                    }

                    targetState = otherState;
                }
            }

            if (targetState != null)
            {
                targetState.ActionCard = cardToDispose;
                return;
            }

            if (receivers.Count < 1)
            {
                state.discardPile.Push(cardToDispose);
                return;
            }

            targetState = receivers[RND.Next(0, receivers.Count)];
            targetState.ActionCard = cardToDispose;
        }

        /// <summary>
        /// Tries to lay the current phase: when evaluation returns a first group, its cards, and
        /// for two-goal phases the second group's cards, move from the hand to the player's laid
        /// groups and the phase is marked complete.
        /// </summary>
        private static bool CompletePhase(GameState state)
        {
            var playerState = state.CurrentPlayerState;
            List<Card> firstGroup, secondGroup;
            playerState.CurrentPhase.EvaluateCards(playerState.HandCards, out firstGroup, out secondGroup);
            if (firstGroup != null)
            {
                playerState.FirstGroup.AddRange(firstGroup);
                RemoveAll(playerState.HandCards, firstGroup);
                if (playerState.CurrentPhase.SecondGoal != null)
                {
                    playerState.SecondGroup.AddRange(secondGroup);
                    RemoveAll(playerState.HandCards, secondGroup);
                }

                playerState.PhaseCompleted = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes one matching element per entry, so duplicates in toBeRemoved remove that many
        /// copies.
        /// </summary>
        private static void RemoveAll<T>(List<T> removeFrom, List<T> toBeRemoved)
        {
            foreach (var obj in toBeRemoved)
            {
                removeFrom.Remove(obj);
            }
        }

        public static bool HitCard(GameState state)
        {
            var playerState = state.CurrentPlayerState;

            // Iterates over a copy because a successful TryHit takes the card out of the live
            // hand; returns after the first hit.
            foreach (var card in playerState.HandCards.ToArray())
            {
                if (TryHit(card, state, false))
                {
                    return true;
                }
            }

            return false;
        }

        private static void TakeBestCard(GameState state)
        {
            // hit on anyone's phase
            // trying to complete my own phase
            SelectBestCardToDrawn(state);
        }

        /// <summary>
        /// Draws with the aim that fits the player's progress: hitting on laid groups once their
        /// own phase is down, and completing it otherwise.
        /// </summary>
        private static void SelectBestCardToDrawn(GameState state)
        {
            if (state.CurrentPlayerState.PhaseCompleted)
            {
                SelectBestCardToDrawnToHit(state);
            }
            else
            {
                SelectBestCardToDrawnToCompletePhase(state);
            }
        }

        /// <summary>
        /// Takes the top discard only if a dry run shows it can be hit on some laid phase;
        /// otherwise draws from stock.
        /// </summary>
        private static void SelectBestCardToDrawnToHit(GameState state)
        {
            var playerState = state.CurrentPlayerState;
            Card cardToDraw = null;
            if (state.discardPile.Count > 0 && TryHit(state.discardPile.Peek(), state, true))
            {
                cardToDraw = state.discardPile.Pop();
            }

            if (cardToDraw == null)
            {
                cardToDraw = state.GetNextCardFromStock(false, true);
            }

            state.RemoveCard(cardToDraw);
            playerState.HandCards.Add(cardToDraw);
        }

        /// <summary>
        /// Finds the first laid group, across all players in order, that the card can extend,
        /// trying the end of the first goal's group, then its start, then the same for the second
        /// goal. With dryRun only the answer is returned; otherwise the card goes through
        /// RemoveCard and is placed at that end of the group. Skip cards are never hit.
        /// </summary>
        private static bool TryHit(Card card, GameState state, bool dryRun)
        {
            if (card.IsSkipCard)
            {
                return false;
            }

            foreach (var playerState in state.PlayerStates)
            {
                // Only players who have laid their phase have groups to hit on.
                if (!playerState.PhaseCompleted)
                {
                    continue;
                }

                if (playerState.CurrentPhase.FirstGoal.CanAppendToGroup(playerState.FirstGroup, card))
                {
                    if (!dryRun)
                    {
                        state.RemoveCard(card);
                        playerState.FirstGroup.Add(card);
                    }

                    return true;
                }
                else if (playerState.CurrentPhase.FirstGoal.CanPrependToGroup(playerState.FirstGroup, card))
                {
                    if (!dryRun)
                    {
                        state.RemoveCard(card);
                        playerState.FirstGroup.Insert(0, card);
                    }

                    return true;
                }

                if (playerState.CurrentPhase.SecondGoal == null)
                {
                    continue;
                }

                if (playerState.CurrentPhase.SecondGoal.CanAppendToGroup(playerState.SecondGroup, card))
                {
                    if (!dryRun)
                    {
                        state.RemoveCard(card);
                        playerState.SecondGroup.Add(card);
                    }

                    return true;
                }
                else if (playerState.CurrentPhase.SecondGoal.CanPrependToGroup(playerState.SecondGroup, card))
                {
                    if (!dryRun)
                    {
                        state.RemoveCard(card);
                        playerState.SecondGroup.Insert(0, card);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares the hand's phase score before and after adding the top discard for a trial, and
        /// keeps the discard only for a gain above 4. A score going from 10 to 16 keeps it, while
        /// 10 to 14 puts it back and draws from stock. An empty discard pile means a plain stock
        /// draw.
        /// </summary>
        public static void SelectBestCardToDrawnToCompletePhase(GameState state)
        {
            var playerState = state.CurrentPlayerState;

            if (state.discardPile.Count < 1)
            {
                playerState.HandCards.Add(state.GetNextCardFromStock(false, true));
                return;
            }

            List<Card> firstGroupCheck, secondGroupCheck;
            var currentScore = playerState.CurrentPhase.EvaluateCards(playerState.HandCards, out firstGroupCheck,
                out secondGroupCheck);
            var pilecard = state.discardPile.Pop();
            playerState.HandCards.Add(pilecard);
            var newScore = playerState.CurrentPhase.EvaluateCards(playerState.HandCards, out firstGroupCheck,
                out secondGroupCheck);
            if ((newScore - currentScore) > 4)
            {
                return; // taking the new card brings a substantial progress!
            }
            else
            {
                // do not use the new card and take a card from the stack instead
                playerState.HandCards.RemoveAt(playerState.HandCards.Count - 1);
                // The discard was the last card added, so removing the last hand entry and pushing
                // it back restores both as they were.
                state.discardPile.Push(pilecard);
                playerState.HandCards.Add(state.GetNextCardFromStock(false, true));
            }
        }
    }
}
