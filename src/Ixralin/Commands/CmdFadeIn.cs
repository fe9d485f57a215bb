/*
 * Screen fade commands: each editor component pushes a layer, a use-default flag, a custom
 * duration and a scaled-time flag, and its runtime command reads them back in that order in
 * Prepare. ExecAction asks ScreenFader for the fade and reports success only from the fader's
 * completion callback, so the command stays running until the fade ends while UpdateAction does
 * nothing.
 */
using UnityEngine;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Screen/CmdFadeIn")]
    class CmdFadeIn : UserCommand<xCmdFadeIn>
    {
        [SerializeField]
        private bool unscaled;
        [SerializeField]
        private Layer layer;
        [SerializeField]
        private CmdBoolParam useDefaultDuration = new CmdBoolParam( "Default Duration", true );
        [SerializeField]
        private CmdFloatParam duration = new CmdFloatParam( "Custom Duration" );


        /// <summary>
        /// The push order here is the order Prepare reads: layer, default flag, duration, scaled
        /// flag.
        /// </summary>
        protected override void FillParams()
        {
            parms.Add(layer);
            AddParam(this.useDefaultDuration);
            AddParam(this.duration);
            // The editor asks for unscaled time while the command takes scaled_time, so the flag
            // is inverted: left unchecked means scaled time.
            parms.Add(!unscaled);
        }
    }

    [AddComponentMenu("Ixralin/Commands/Screen/CmdFadeOut")]
    class CmdFadeOut : UserCommand<xCmdFadeOut>
    {
        [SerializeField]
        private Layer layer;
        [SerializeField]
        private bool unscaled;
        [SerializeField]
        private CmdBoolParam useDefaultDuration = new CmdBoolParam( "Default Duration", true );
        [SerializeField]
        private CmdFloatParam duration = new CmdFloatParam( "Custom Duration" );


        /// <summary>
        /// The fields are declared in another order than in CmdFadeIn, but only this push order
        /// reaches Prepare, and it matches.
        /// </summary>
        protected override void FillParams()
        {
            parms.Add(layer);
            AddParam(this.useDefaultDuration);
            AddParam(this.duration);
            parms.Add(!unscaled);
        }
    }

    class xCmdFadeIn : Command
    {
        [SerializeField]
        private bool defaultDuration;
        [SerializeField]
        private float duration;
        [SerializeField]
        private bool scaled_time;
        [SerializeField]
        private Layer layer;

        public override void ExecAction()
        {
            // With the default flag set, the fader's own duration is used and the custom duration
            // read in Prepare is ignored.
            if( defaultDuration )
            {
                ScreenFader.Instance.FadeIn( layer, scaled_time, () => 
                {
                    FinishOk();
                } );
            }
            else
            {
                ScreenFader.Instance.FadeIn( layer, duration, scaled_time, () => 
                {
                    FinishOk();
                } );
            }
        }

        public override void Prepare(CommandParams _params)
        {
#pragma warning disable
            layer = _params.GetFirst<Layer>();
            defaultDuration = _params.GetNext<bool>();
            duration = _params.GetNext<float>();
            scaled_time = _params.GetNext<bool>();
#pragma warning restore
        }

        public override void UpdateAction()
        {
        }
    }

    class xCmdFadeOut : Command
    {
        [SerializeField]
        private Layer layer;
        [SerializeField]
        private bool defaultDuration;
        [SerializeField]
        private float duration;
        [SerializeField]
        private bool scaled_time;

        public override void ExecAction()
        {
            // Same choice as the fade-in: default duration when flagged, the custom duration
            // otherwise.
            if( defaultDuration )
            {
                ScreenFader.Instance.FadeOut( layer, scaled_time, () => 
                {
                    FinishOk();
                } );
            }
            else
            {
                ScreenFader.Instance.FadeOut( layer, duration, scaled_time, () => 
                {
                    FinishOk();
                } );
            }
        }


        public override void Prepare(CommandParams _params)
        {
#pragma warning disable
            layer = _params.GetFirst<Layer>();
            defaultDuration = _params.GetNext<bool>();
            duration = _params.GetNext<float>();
            scaled_time = _params.GetNext<bool>();
#pragma warning restore
        }

        public override void UpdateAction()
        {
        }
    }
}
