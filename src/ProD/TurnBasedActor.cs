/*
 * Declares one startTurn method for turn-based actors to implement.
 */
using UnityEngine;

namespace ProD
{
    public interface TurnBasedActor
    {
        void startTurn();
    }
}
