/*
 * Waits a set number of seconds, in scaled or unscaled time, and then finishes. Prepare resets the
 * elapsed time so each run starts from zero, and UpdateAction adds the frame delta until it passes
 * the duration.
 */
using UnityEngine;


namespace Ixralin.Commands
{
	class xCmdDelay : Command
	{
		[SerializeField]
		private	float				delay_time_;
		[SerializeField]
		private	bool				unscaled_;
		[SerializeField]
        private float				time_elapsed_;

		public	override void ExecAction()
		{}
		
		public	override void Prepare(CommandParams _params)
		{
			time_elapsed_	= 0;
			delay_time_		= _params.GetFirst<float>();
			unscaled_		= _params.GetNext<bool>();
		}
		
		public	override void UpdateAction()
		{
			time_elapsed_ += unscaled_ ? Time.unscaledDeltaTime : Time.deltaTime;

			// The comparison is strict. Example: a 0.5 s delay with 0.2 s frames gives 0.2, 0.4,
			// then 0.6 > 0.5, so it finishes on the third update.
			if ( time_elapsed_ > delay_time_ )
				FinishOk();
		}
		
	}


    [AddComponentMenu("Ixralin/Commands/Sequencement/CmdDelay")]
	class CmdDelay: UserCommand<xCmdDelay>
    {
		[SerializeField]
        public	CmdFloatParam		delayTime	= new CmdFloatParam("duration");
		public bool unscaled;

		protected	override	void	FillParams()
		{
			AddParam(delayTime);
			parms.Add(unscaled);
		}

    }

}
