/*
 * Registers every teuthid state with the state machine, and writes and reads a shared alerted flag
 * in a save container.
 */
using Gamekit2D;

namespace Ixralin.Teuthids
{
	public class FSM : MonoBehaviourFSM<Teuthid, Teuthid, TeuthidState>
	{
		public FSM(Teuthid teuthid) : base(teuthid)
		{
			Add(new StInit());
			Add(new StPatrol());

			Add(new StSeekPlayer());
			Add(new StSeekSoundDetect());
			Add(new StSeekSoundGo());
			Add(new StSeekSoundCheck());
			Add(new StSeekSoundPatrol());

			Add(new StSquivo());

			Add(new StDetectPlayer());
			Add(new StAttackPoderio());
			Add(new StAttackPrepare());
			Add(new StAttackChase());
			Add(new StAttackLoop());
			Add(new StAttackLeave());
			Add(new StStunned());
			Add(new StAttackWait());

			Add(new StDead());
		}

		public void SaveAlerted(DataContainer data)
		{
			// Stores true under the key that WasAlerted reads; the chase, attack and detection
			// states call this from their Save.
			data.StoreBool("FSM:WasAlerted", true);
		}
		public bool WasAlerted(DataContainer data)
		{
			return data.RestoreBool("FSM:WasAlerted");
		}
	}
}
