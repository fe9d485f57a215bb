/*
 * Holds two switch commands. xCmdSetSwitch sets one lettered entry of a SwitchState to a bool and
 * finishes. xCmdSwitch asks a SwitchMap for an invokable: a command definition is run and awaited,
 * any other invokable is called and the command finishes at once, and no selection finishes
 * immediately. CmdSetSwitch looks up its SwitchState with GetFirstAncestor when none is set, and
 * CmdSwitch builds its map from its own GameObject in Awake.
 */
using UnityEngine;

namespace Ixralin.Commands
{
	class xCmdSetSwitch : Command
	{
        [SerializeField]
        private	SwitchState	_switch_state;
        private SwitchEnum _letter;
        private bool	_value;

        
        public	override	void	Prepare( CommandParams _params )
		{
            _switch_state = _params.GetFirst<SwitchState>();
            _letter = _params.GetNext<SwitchEnum>();
            _value = _params.GetNext<bool>();
        }

        public	override	void	ExecAction()
        {
            _switch_state.Set(_letter, _value);
            FinishOk();
        }


        public	override	void	UpdateAction()
        {}
    }

}


namespace Ixralin.Commands
{
	class xCmdSwitch : Command, ICommandListener
	{
        [SerializeField]
        private	SwitchMap	_switch_map;

        public	override	void	Prepare( CommandParams _params )
		{
			_switch_map		= _params.GetFirst<SwitchMap>();
		}

		public	override	void	ExecAction()
		{
            IInvokable  invokable = _switch_map.SelectInvokable();

            // No selection is not an error; the command just finishes.
            if (invokable == null)
                FinishOk();
            else
                ResolveInvokable(invokable);
        }


        void ResolveInvokable(IInvokable invokable)
        {
            // Command definitions run with this command's context and with this command as
            // listener, so the switch ends when they do.
            CmdDefinition cmdDef = invokable as CmdDefinition;
            if (cmdDef)
                cmdDef.Exec(m_Context, this);
            else
            {
                invokable.Invoke();
                FinishOk();
            }
        }


        public	override	void	UpdateAction()
		{}

		public	void		CommandFinished( Ixralin.Commands.CommandAction ca )
		{
			FinishOk();
		}
	}

    [AddComponentMenu("Ixralin/Commands/Sequencement/CmdSetSwitch")]
    class CmdSetSwitch: UserCommand<xCmdSetSwitch>
    {
        [TooltipAttribute("Left null for autofind parent SwitchState")]
        public SwitchState _switch_state;
        public SwitchEnum letter;
        public CmdBoolParam value = new CmdBoolParam("value", true);


        /// <summary>
        /// Runs the lookup before any FillParams call, so an empty field gets a value first.
        /// </summary>
        void	Awake()
		{
			AutoDetectSwitchState();
        }

		public	void	AutoDetectSwitchState()
		{
			if ( !_switch_state )
				_switch_state = transform.GetFirstAncestor<SwitchState>();
		}


        protected	override	void	FillParams()
        {
            // The order must match xCmdSetSwitch.Prepare: state, letter, value.
            parms.Add(_switch_state);
            parms.Add(letter);
			AddParam(value);
		}
    }

    [AddComponentMenu("Ixralin/Commands/Sequencement/CmdSwitch")]
    class CmdSwitch : UserCommand<xCmdSwitch>
    {
        private	SwitchMap	_switch_map     = new SwitchMap();


		void	Awake()
		{
            ResetSwitchMap();
        }

        /// <summary>
        /// Rebuilds the map from this GameObject. It is called in Awake and can be called again
        /// later.
        /// </summary>
        public	void	ResetSwitchMap()
        {
            _switch_map.SetFromGameObject(gameObject);
        }


        protected	override	void	FillParams()
        {
            parms.Add(_switch_map);
        }
    }

}
