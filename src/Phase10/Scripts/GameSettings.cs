/*
 * Serializable game options that default to four players, classic phases and difficulty 0;
 * ToString formats them as a single bracketed line.
 */
using System;

namespace Phase10
{
    [Serializable()]
    public class GameSettings
    {
        public int Players = 4;
        public bool RandomPhases = false;
        public float Difficulty = 0;

        public override string ToString()
        {
            return string.Format("[GameSettings: RandomPhases={0}, Difficulty={1}, Players={2}]",
                RandomPhases, Difficulty, Players);
        }
    }
}
