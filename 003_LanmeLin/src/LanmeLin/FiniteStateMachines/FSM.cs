/*
 * A finite state machine keyed by integer IDs. AddState registers each state and links it back to
 * the machine. State changes are only requested: the pending ID waits for the next update call.
 * Each update variant runs Exit on the old state, swaps in the pending one and runs Enter, then
 * runs the current state's Update and CheckTransition in an order that differs per variant. The
 * constructor calls the virtual BuildDerivedStateMachine and SetDefaultState, so derived overrides
 * run before the derived constructor body.
 */
using System.Collections.Generic;


namespace LanmeLin.FiniteStateMachines
{
  public class FSMFiniteStateMachine
  {
    private Dictionary<int, FSMState> states;
    private FSMState currentState;
    private int currentStateIndex;
    private int pendingStateIndex;
    private bool isChangePending;

    private bool runNextStateThisTimeAround;   // Only for the moving states, we don't want normal AI CheckTransition()'s run multiple times in the one go.

    public bool IsChangePending
    {
      get
      {
        return isChangePending;
      }
    }


    // CROSS REFERENCED IN "FSM", "CareManAI", NoTreesAIFSM and in the Comments.
    public virtual void Update_Version2_ForAIMachine()
    {
        HackForAIMachine_UpdateHumanTargetInfo(); // THIS GOES AT THE START, as there might be a change of states at the end because of it!


        // Handles a change requested during the previous call or by the target-info update just
        // above.
        if (isChangePending)
        {
            if (currentState != null)
            {
                currentState.Exit();
            }

            ChangeState();

            if (currentState != null)
            {
                currentState.Enter();
            }
        }

        if (currentState != null)
        {
            currentState.CheckTransition();           // check transitions happens EVERY CYCLE!

            // This comes AFTER the check so that we don't update the state if the check changes us over to another state.
            if (isChangePending == false) currentState.Update();
        }
    }

    public virtual void HackForAIMachine_UpdateHumanTargetInfo() { }



    public virtual void Update_ForMoveStates()
    {
      // Runs again in the same call only when the last CheckTransition asked for a change through
      // the two-argument request with true; a one-argument request leaves the flag false, so that
      // switch waits for the next call.
      do
      {
        runNextStateThisTimeAround = false;

        if (isChangePending)
        {
          if (currentState != null)
          {
            currentState.Exit();
          }

          ChangeState();

          if (currentState != null)
          {
            currentState.Enter();
          }
        }

        if (currentState != null)
        {
          // Here Update comes before CheckTransition; isChangePending can be true at this point
          // only if Enter requested a change.
          if (isChangePending == false) currentState.Update();
          currentState.CheckTransition();
        }
      }
      while (isChangePending == true && runNextStateThisTimeAround == true);
    }

    public virtual void TransisitonState() { }


    public string DebugHelper_GetCurrentStatesClassName()
    {
      if ( currentState == null ) return "Null";
      return currentState.ToString();
    }


    public FSMFiniteStateMachine()
    {
      states = new Dictionary<int, FSMState>();
      currentState = null;
      currentStateIndex = 0;
      pendingStateIndex = 0;
      isChangePending = false;
      runNextStateThisTimeAround = false;

      BuildDerivedStateMachine();

      SetDefaultState();
    }

    protected void ResetToNoStateSet()
    {
      currentState = null;
      currentStateIndex = 0;
      pendingStateIndex = 0;
      isChangePending = false;
      runNextStateThisTimeAround = false;
    }

    public virtual void Reset()
    {
    }

    #region SetupStateMachines

    protected virtual void SetDefaultState()
    {
    }

    protected virtual void BuildDerivedStateMachine()
    {
    }
    #endregion

    public void RequestStateChange(int stateID)
    {
      pendingStateIndex = stateID;
      isChangePending = true;
    }

    public void RequestStateChange(int stateID, bool runNextStateAfterThisOne)   // only needed for the moving states on the first runthrough, then goes back to normal  :)
    {
      pendingStateIndex = stateID;
      isChangePending = true;
      runNextStateThisTimeAround = runNextStateAfterThisOne;
    }

    private void ChangeState()
    {
      FSMState foundState;
      // An ID that was never added leaves the machine with no current state and ID 0, and updates
      // then do nothing until another request.
      if (states.TryGetValue(pendingStateIndex, out foundState) == true)
      {
        currentState = foundState;
        currentStateIndex = pendingStateIndex;
      }
      else
      {
        currentState = null;
        currentStateIndex = 0;
      }
      pendingStateIndex = 0;
      isChangePending = false;
    }

    public void AddState(int stateID, FSMState state)
    {
      // Dictionary.Add throws on a repeated ID, before the state is linked to this machine.
      states.Add(stateID, state);
      state.AddParentLink(this);
    }

    public int GetCurrentStateID()
    {
      return currentStateIndex;
    }

    public FSMState GetState(int stateID)
    {
      FSMState retState;
      // Unlike ChangeState, an unknown ID here throws KeyNotFoundException.
      retState = states[stateID];

      return retState;
    }

    public virtual void Update()
    {
      // Repeats within the same call while a change is pending, so a chain of transitions settles
      // before returning; the loop ends only when a CheckTransition makes no request.
      do
      {
        if (isChangePending)
        {
          if (currentState != null)
          {
            currentState.Exit();
          }

          ChangeState();

          if (currentState != null)
          {
            currentState.Enter();
          }
        }

        if (currentState != null)
        {
          if (isChangePending == false) currentState.Update();
          currentState.CheckTransition();
        }
      }
      while (isChangePending);
    }
  }



  public abstract class FSMState
  {
    protected FSMFiniteStateMachine parentMachine;

    protected bool IsStateChangePending { get { return parentMachine.IsChangePending; } }      // Shorter way of writing parentMachine.IsChangePending


    public FSMState()
    {
      // Initialise runs from this constructor, before the derived constructor body and before the
      // state has a parent machine.
      parentMachine = null;
      Initialise();
    }

    public virtual void Initialise()
    {
    }


    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void CheckTransition()
    {
    }

    public void RequestStateChange(int stateID)
    {
      // Does nothing while the state has not been added to a machine.
      if (parentMachine != null)
      {
        parentMachine.RequestStateChange(stateID);
      }
    }

    public void RequestStateChange(int stateID, bool runNextState)
    {
      if (parentMachine != null)
      {
        parentMachine.RequestStateChange(stateID, runNextState);
      }
    }

    public FSMState GetState(int stateID)
    {
      if (parentMachine != null)
      {
        return parentMachine.GetState(stateID);
      }
      else
      {
        return null;
      }
    }

    internal void AddParentLink(FSMFiniteStateMachine parent)
    {
      // Called by AddState; the derived hook runs after the link is set, so it can use
      // parentMachine.
      this.parentMachine = parent;
      AddDerivedClassesParentLink();
    }

    protected virtual void AddDerivedClassesParentLink()
    {
    }
  }
}
