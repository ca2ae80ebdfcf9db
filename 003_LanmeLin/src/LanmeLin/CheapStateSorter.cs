using System.Linq;

namespace LanmeLin
{
    /// <summary>
    /// Pseudo-interface
    /// Useful if an object has only a handful of states, and you want to do things slightly different, based on these states:
    /// E.g. an enemy could have these states: "State_A, State_B, State_C, State_D".
    /// 
    /// This would be very efficient, because you can literally just check IF statements from furthest away to closest, and depending
    /// on where it sits between the bounds it will trigger. This will use less code, and be simpler and faster to run, completely
    /// excludingi the massive overhead of trying to use (e.g. perform dynamic_cast) methods to implement a full interface/state machine.
    /// 
    /// These cheap states are quite different from basic states, as they will not have state transitions, since they are decided by
    /// external mechanisms - and therefore this is more suitable for a cheap state...something to show the difference based on values
    /// it finds itself within in the world.
    /// 
    /// --------------------------------
    /// Pseudo-algorithm:
    /// 1. Status Check bounds, set on instantiation. E.g. status bound = 20, incrementing.
    /// 2. Each frame, increase the count...until a natural cap based on what the state is.
    /// 3. Draw using correct counterpart for current state??? the only issue there is scaling would also need to be checked depending on the context.
    /// </summary>
    public static class CheapStateSorter
    {
        /// <summary>
        /// Calls an action as part of what conditional state the game is in right now.
        /// The way this works is the object checks where its current count value is, within the bounds specified, by comparing it against the bounds specified,
        /// and then doing something as a result of the state it ends up in.
        /// 
        /// A good example of this is to create differently animated versions of enemies based on how long they've been alive.
        /// </summary>
        /// <param name="valueToCheck">The value of interest that needs to be assessed.</param>
        /// <param name="A_lowerBound">Lower bound corresponding to cheap state A. When the value of interest is within this range, the cheap state will be deemed A.</param>
        /// <param name="B_lowerBound">Lower bound corresponding to cheap state B. When the value of interest is within this range, the cheap state will be deemed B.</param>
        /// <param name="C_lowerBound">Lower bound corresponding to cheap state C. When the value of interest is within this range, the cheap state will be deemed C.</param>
        /// <param name="D_lowerBound">Lower bound corresponding to cheap state D. Values at or above it are not assigned a state.</param>
        public static CheapStates FindState(int valueToCheck, int A_lowerBound, int B_lowerBound, int C_lowerBound, int D_lowerBound)
        {
            // Check state is A.
            if (valueToCheck >= A_lowerBound && valueToCheck < B_lowerBound) { return CheapStates.state_A; }
            // Check state is B.
            else if (valueToCheck >= B_lowerBound && valueToCheck < C_lowerBound) { return CheapStates.state_B; }
            // Check state is C.
            else if (valueToCheck >= C_lowerBound && valueToCheck < D_lowerBound) { return CheapStates.state_C; }
            return CheapStates.NotSet;
        }
    }
}
