/*
 * Base class for teuthid states. It gives them the controller's animator wrappers, state switching
 * through the FSM, and default hooks for dying, being hurt, collisions and debug GUI buttons;
 * subclasses override the hooks they need.
 */
using UnityEngine;
using Gamekit2D;
using static UnityEngine.UI.GridLayoutGroup;

namespace Ixralin.Teuthids
{
	public class TeuthidState : MonoBehaviourState<Teuthid, Teuthid>
	{
		protected AnimController AnimParams => Controller.anim_controller_;

		protected void SetState<StateType>() where StateType : TeuthidState
		{
			Controller.fsm_.SetState<StateType>();
		}
		protected void SaveAlerted(DataContainer p)
		{
			Controller.fsm_.SaveAlerted(p);
		}
		/// <summary>
		/// True when SectionsManager reports x as connected to the teuthid's current x.
		/// </summary>
		protected bool IsAccessible(float x)
		{
			return SectionsManager.AreConnected(x, Controller.transform.position.x);
		}

		public virtual void OnDie()
		{
			SetState<StDead>();
		}

		public virtual void OnSLStateExit() { }
		public virtual void OnSLStatePreExit() { }

		public virtual void OnGUIPlaying()
		{
			if (GUILayout.Button("Die"))
				Controller.Die();
			if (GUILayout.Button("Hurt"))
				Controller.Hurt(10);
		}

		public virtual void OnCollisionEnter(Collision2D collision)
		{
		}

		public virtual void OnNextState()
		{
		}

		/// <summary>
		/// Default hurt reaction: speed 0 for 0.2 s and the Hurt trigger.
		/// </summary>
		public virtual void OnHurt()
		{
			Controller.SetTemporalSpeed(0f, 0.2f);
			AnimParams.Hurt.Set();
		}

		public virtual void OnPlayerAppeared()
		{
		}
	}
}
