/*
 * Runs a three-step tutorial state machine: Drive, then Shoot, then End. Awake hides both labels
 * and requests Drive, and Update applies each state's entry actions once, when the current state
 * differs from the previous one. Each step waits for its joystick to move, then runs a
 * three-second countdown before advancing, whatever the player does meanwhile. End deactivates the
 * tutorial and raises onTutorialEnd.
 */
using UnityEngine;
using System;

public class Tutorial : MonoBehaviour
{

	public event Action onTutorialEnd;

	enum State
	{
		Drive,
		Shoot,
		End,
		None
	}

    public GameObject driveLabel;
    public GameObject shootLabel;

    public Hud hud;

	/// <summary>
	/// previousState starts at None, so the first Update always runs the Drive entry actions.
	/// </summary>
	State currentState = State.None;
	State previousState = State.None;

	float stateTimer;
	bool startTimer;

    void Awake()
    {
        driveLabel.SetActiveRecursively(false);
        shootLabel.SetActiveRecursively(false);

        ChangeState(State.Drive);
    }

	void ChangeState(State state){
		currentState = state;
	}

	void Update()
	{

        // Entry actions run only on a state change, so labels and joysticks are toggled once
        // rather than every frame.
        if (currentState != previousState){
            switch(currentState){
                case State.Drive:
                    shootLabel.SetActiveRecursively(false);
                    hud.joystickRight.gameObject.SetActiveRecursively(false);
                    if (Blackboard.IsScreenSmall())
                    {
                        // On small screens the label is moved up 100 units each time this state is
                        // entered.
                        driveLabel.transform.Translate(Vector3.up * 100);
                    }
                    driveLabel.SetActiveRecursively(true);
                    hud.joystickLeft.gameObject.SetActiveRecursively(true);
                    startTimer = false;
                    stateTimer = 0; 
                    break;
                case State.Shoot:
                    driveLabel.SetActiveRecursively(false);
                    if (Blackboard.IsScreenSmall())
                    {
                        shootLabel.transform.Translate(Vector3.up * 100);
                    }
                    shootLabel.SetActiveRecursively(true);
                    hud.joystickRight.gameObject.SetActiveRecursively(true);
                    startTimer = false;
                    stateTimer = 0;
                    break;              
                case State.End:
                    gameObject.SetActiveRecursively(false);

                    // vengoSplash is set only when a listener is attached, just before the event
                    // is raised.
                    if (onTutorialEnd != null)
                    {
                        AdmobMelriDex.vengoSplash = true;
                        onTutorialEnd.Invoke();
                    }
                    break;      

            }
            previousState = currentState;
        }

		switch(currentState){
			case State.Drive:
                bool state1Satified = (hud.joystickLeft.Direction.sqrMagnitude > 0);
				// The first frame with stick input starts the timer; later frames only count it
				// down, so releasing the stick does not cancel it.
				if (!startTimer && state1Satified){
                    stateTimer = 3.0f;
                    startTimer = true;
                }
                else if (startTimer)
                {
                    stateTimer -= Time.deltaTime;
                    // Clamping to zero makes the exact equality test reliable: starting at 3 and
                    // subtracting frame times, it reaches 0 about three seconds later and moves to
                    // Shoot.
                    stateTimer = stateTimer < 0 ? 0 : stateTimer;
                    if (stateTimer == 0){
                        ChangeState(State.Shoot);
                    }
                }
			break; 

            case State.Shoot:
                bool state2Satified = (hud.joystickRight.Direction.sqrMagnitude > 0);
                if (!startTimer && state2Satified)
                {
                    stateTimer = 3.0f;
                    startTimer = true;
                }
                else if (startTimer)
                {
                    stateTimer -= Time.deltaTime;
                    stateTimer = stateTimer < 0 ? 0 : stateTimer;
                    if (stateTimer == 0)
                    {
                        // End's entry actions run on the next Update, which deactivates this
                        // object and stops further updates.
                        ChangeState(State.End);
                    }
                }
            break;
		}
	}
}
