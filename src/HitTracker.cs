/*
 * Scores kills during a round. Each kill adds to a hit streak, adds its score multiplied by the
 * streak (capped at 50), updates the HUD and enters Count. Update runs a two-state machine:
 * whenever the state changes, it calls the old state's exit handler and the new state's enter
 * handler. Count ends once no kill comes within two seconds, and then the streak resets and the
 * arena host is encouraged. While in None, the host is discouraged every ten seconds when idle.
 * The score starts from the scene data when present.
 */
using UnityEngine;

public class HitTracker : MonoBehaviour 
{
		public const float minTimeBetweenKills=2f;
		public const float minTimeBetweenBoring=10f;
		
		private ArenaHost arenaHost;
		private float stateTimer = minTimeBetweenBoring;
		
		static Vector3 VAR_POS_TRACKER = new Vector3(2f,2.5f,0);

		private Hud hud;
		
		public float comboTimer=0f;
		
		private int hits;
		private int totalZombiesKilled;
		private int totalScore;

		public int TotalZombiesKilled 
		{
			get
			{
				return totalZombiesKilled;
			}
		}
	
		public int TotalScore
		{
			get
			{
				return totalScore;
			}
		}

		#region Internal state class

		private enum State
		{
				Count,
				None,
		}

		#endregion

		#region State variables
		
		/// <summary>
		/// The state field currentState starts as Count, the first enum value, but Start sets it to
		/// None. So the first Update finds no change and runs no enter handler.
		/// </summary>
		private State previousState = State.None;
		private State currentState;

		#endregion

		#region Public methods

		void Start ()
		{
				this.hits = 0;
				this.totalZombiesKilled=0;
				this.totalScore=0;
				this.comboTimer=0;
				
				if(Blackboard.Instance.CurrentSceneData != null)
				{
					totalScore = Blackboard.Instance.CurrentSceneData.score;
				}
				
				hud = FindObjectOfType(typeof(Hud)) as Hud;
				hud.ShowHitCounter(false);
				hud.SetScore(totalScore);
				
				arenaHost = FindObjectOfType(typeof(ArenaHost)) as ArenaHost;
				
				this.ChangeState (State.None);
		}

		void Update ()
		{
				if (this.currentState != this.previousState) {
						switch (this.previousState) {
								case State.Count :
										this.OnCountExit ();
										break;
						}

						switch (this.currentState) {
								case State.None :
										this.OnNoneEnter ();
										break;
								case State.Count :
										this.OnCountEnter ();
										break;
						}

						this.previousState = this.currentState;
				}

				switch (this.currentState) {
						case State.None :
								this.OnNoneUpdate ();
								break;
						case State.Count :
								this.OnCountUpdate ();
								break;
				}
				
		}

		#region Events notifications
		public void NotifyZombieKilled(int zombieScore, Vector3 _pos, Vector3 _ref)
		{		
				this.hits++;
				
				if(Blackboard.Instance.Mission != null)
				{
					Blackboard.Instance.Mission.ThreatKillingSpree(this.hits);
				}
				
				this.totalZombiesKilled++;
				
				// Example: a 10-point zombie as the 7th hit scores 70, and from the 50th hit on
				// each one scores 500.
				int score = zombieScore * Mathf.Min(this.hits, 50);
				this.totalScore+=score;
				
				this.hud.SetHitCounter(Mathf.Min(this.hits,50), _pos + Vector3.up * 5.5f + Utils.RandomVector3(VAR_POS_TRACKER),_ref);
				// Every kill restarts the two-second combo window. A kill made while already in
				// Count changes nothing, so the enter handler does not run again.
				comboTimer=minTimeBetweenKills;
				this.hud.SetScore(totalScore);

				// Propabilidad de effecto de laughter 
				if(Random.Range(0.0f,1.0f)<=0.15f && arenaHost.IsPlaying()==false)
				{
					arenaHost.Laught();
				}
				
				this.ChangeState (State.Count);
		}
		#endregion

		#endregion

		#region Utility methods

		private void ChangeState (State state)
		{
				this.currentState = state;
		}

		#endregion

		#region Handlers

		#region None handlers

		private void OnNoneEnter ()
		{
			stateTimer=minTimeBetweenBoring;
		}

		/// <summary>
		/// The timer is clamped at zero so the equality check can succeed, and it restarts at ten
		/// seconds whether or not the host reacts.
		/// </summary>
		private void OnNoneUpdate ()
		{
			stateTimer-=Time.deltaTime;
			stateTimer=stateTimer<0f ? 0f : stateTimer;
			
			// Propability to disapointment
			if(stateTimer==0f)
			{
				stateTimer=minTimeBetweenBoring;
				if(arenaHost.IsPlaying()==false)
				{
					arenaHost.Discouraged();
				}
			}
		}

		#endregion

		#region Count handlers

		private void OnCountEnter ()
		{
				this.hud.ShowHitCounter (true);
		}

		private void OnCountUpdate ()
		{
				this.comboTimer-=Time.deltaTime;
				this.comboTimer=this.comboTimer<0f ? 0f : this.comboTimer;
				if(this.comboTimer==0f)
				{
					this.ChangeState(State.None);
				}
		}
		
		/// <summary>
		/// The streak resets only here, when a combo ends, so the next kill's multiplier starts
		/// from 1 again.
		/// </summary>
		private void OnCountExit()
		{
				this.hits = 0;
				this.hud.ShowHitCounter (false);
				
				arenaHost.Encouraged();
		}
		
		#endregion

		#endregion
}
