/*
 * Resolves an interaction with a door by its state: it reloads the state, applies the door's first
 * state when none was stored, then runs the matching door event or opens the door. CommandFinished
 * ends this command with success whenever a command started with it as listener finishes. The code
 * panel path reports back through the code-panel callbacks.
 */
using UnityEngine;
using Ixralin.Utils;

namespace Ixralin.Commands
{
    class xDoor : Command, ICommandListener, ICodePanelListener
    {
        private Door m_Door;

        public override void Prepare(CommandParams _params)
        {
            m_Door = _params.GetFirst<Door>();
        }

        public override void ExecAction()
        {
            // Refreshes the state from storage first; Unexplored (0) means never set, so the door's
            // configured first state is applied before branching.
            m_Door.DoorState = m_Door.ReadDoorState();
            if( m_Door.DoorState == Door.eDoorState.Unexplored )
            {
                m_Door.SetDoorState( (Door.eDoorState)m_Door.FirstDoorState );
            }            

            switch( m_Door.DoorState )
            {
                // Still Unexplored here means the configured first state was Unexplored too, so
                // the command ends in error.
                case Door.eDoorState.Unexplored:
                    FinishError();
                    break;
                
                case Door.eDoorState.Opened:
                    m_Door.OnOpened.Exec(m_Context, this);
                    break;

                case Door.eDoorState.Closed:
                    // A closed door checks a code asset first, then a required item; with neither
                    // it runs OnClosed.
                    if( m_Door.CodeAsset )
                    {
                        // The pre-panel event runs before the code panel opens, and the panel
                        // reports back to this command.
                        m_Door.OnPreCodePanel.ExecSafe( null, () =>
                        {
                            UICodePanel.Instance?.ReadCode( this, m_Door.CodeAsset );                            
                        });
                    }
                    else if( !string.IsNullOrWhiteSpace( m_Door.RequiredItem ) )
                    {
                        bool has_item = Gamekit2D.PlayerCharacter.PlayerInstance.InventoryController.HasItem( m_Door.RequiredItem, 1 );

                        if( has_item )
                        {
                            VarList vars = new VarList();
                            // The Message variable is a dialog key with the result of
                            // ItemManager.GetItemName appended after '$', passed in a child
                            // context so the unlock event can read it.
                            vars.Add( "Message", "Dialog.Door.UnlockByItem$" + ItemManager.GetItemName( m_Door.RequiredItem ) );

                            Context context = new Context( m_Context, vars );

                            // The unlock event starts before the state is set to Opened and before
                            // the item is taken when ConsumeItem is set.
                            m_Door.OnUnlockedByItem.Exec(context, this);
                            m_Door.SetDoorState( Door.eDoorState.Opened );

                            if( m_Door.ConsumeItem )
                            {
                                Gamekit2D.PlayerCharacter.PlayerInstance?.InventoryController?.RemoveItem(m_Door.RequiredItem, 1);
                            }
                        }
                        else
                        {
                            m_Door.OnClosed.Exec(m_Context, this);
                        }
                    }
                    else
                    {
                        m_Door.OnClosed.Exec(m_Context, this);
                    }
                    break;

                case Door.eDoorState.Blocked:
                    m_Door.OnBlocked.Exec(m_Context, this);
                    break;

                case Door.eDoorState.LockedFromHere:
                    ExecLockedFromSide(true);
                    break;
                
                case Door.eDoorState.LockedFromOtherSide:
                    ExecLockedFromSide(false);
                    break;

                // Opens only when the player stands left of the door: player x 3 and door x 5 give
                // -2, the correct side. Equal x gives 0, which counts as the wrong side for both
                // left and right locks.
                case Door.eDoorState.LockedFromLeft:
                {
                    float relative_player_pos = GetDeltaPlayerX();

                    ExecLockedFromSide( relative_player_pos < 0.0f );
                }
                    break;

                case Door.eDoorState.LockedFromRight:
                {
                    float relative_player_pos = GetDeltaPlayerX();

                    ExecLockedFromSide( relative_player_pos > 0.0f );
                }
                    break;
            }
        }

        private float GetDeltaPlayerX()
        {
            return Gamekit2D.PlayerCharacter.PlayerInstance.transform.position.x - m_Door.transform.position.x;
        }

        /// <summary>
        /// The correct side opens the door and runs OnLockedFromHere; the wrong side only runs
        /// OnLockedFromOtherSide and leaves the state as it was. LockedFromHere therefore always
        /// opens, and LockedFromOtherSide never does.
        /// </summary>
        private void ExecLockedFromSide( bool is_correct_side )
        {
            if( is_correct_side )
            {
                m_Door.SetDoorState( Door.eDoorState.Opened );
                m_Door.OnLockedFromHere.Exec(m_Context, this);
            }
            else
            {
                m_Door.OnLockedFromOtherSide.Exec(m_Context, this);
            }
        }

        public override void UpdateAction()
        {
        }

        void ICommandListener.CommandFinished(CommandAction ca)
        {
            FinishOk();
        }

        void ICodePanelListener.OnCodeReaded(bool is_ok)
        {
            // A right code runs the unlock event and opens the door; a wrong one runs OnWrongCode
            // and the door stays Closed.
            if( is_ok )
            {
                m_Door.OnUnlockedByCode.Exec(null, this);
                m_Door.SetDoorState( Door.eDoorState.Opened );
            }
            else
            {
                m_Door.OnWrongCode.Exec(null, this);
            }
        }

        void ICodePanelListener.OnCodeCancelled()
        {
            m_Door.OnCancelledCode.Exec(null, this);
        }
    }
}
