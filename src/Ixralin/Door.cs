/*
 * Holds a door's state and drives the animators beneath it. It passes itself as the only parameter
 * of the command it runs through the UserCommand base. The state is kept in DoorState and mirrored
 * into a variable named after DoorName with a ".State" suffix. That variable lives either in the
 * global variable store or in the LocalVars component, as UseDoorName selects, and ReadDoorState
 * reads it back. Awake collects the child animators once, so OpenAnim and CloseAnim rely on it
 * having run before they set parameters on them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


namespace Ixralin
{
    class Door : Ixralin.Commands.UserCommand<Ixralin.Commands.xDoor> {

		[Tooltip("Set true if you need link doors of different scenes")]
		public bool UseDoorName = true;

        [DrawIf("UseDoorName", true, DrawIfAttribute.DisablingType.DontDraw)]
		public string DoorName = "";

        [DrawIf("UseDoorName", false, DrawIfAttribute.DisablingType.DontDraw)]
		public LocalVars local_var_;
		
		/// <summary>
		/// The values are stored as plain ints. Values 1 to 7 line up member for member with
		/// eInternalDoorState, which has no Unexplored.
		/// </summary>
		public enum eDoorState
		{
			Unexplored = 0,
			Opened = 1,
			Closed = 2,
			Blocked = 3,
			LockedFromOtherSide = 4,
			LockedFromHere = 5,
			LockedFromLeft = 6,
			LockedFromRight = 7
		}
		public enum eInternalDoorState
		{
			Opened = 1,
			Closed = 2,
			Blocked = 3,
			LockedFromOtherSide = 4,
			LockedFromHere = 5,
			LockedFromLeft = 6,
			LockedFromRight = 7
		}

		/// <summary>
		/// Static, so every door shares these parameter objects instead of building its own.
		/// </summary>
		static AnimTriggerParam anim_open = new AnimTriggerParam("Open");
		static AnimBoolParam anim_is_open = new AnimBoolParam("is_open");
		static AnimTriggerParam anim_close = new AnimTriggerParam("Close");

		[ReadOnly]
		public eDoorState DoorState = eDoorState.Opened;

        public eInternalDoorState FirstDoorState = eInternalDoorState.Opened;
        [DrawIf("FirstDoorState", eDoorState.Closed, DrawIfAttribute.DisablingType.DontDraw)]
        public string RequiredItem = "";

        [DrawIf("FirstDoorState", eDoorState.Closed, DrawIfAttribute.DisablingType.DontDraw)]
        public bool ConsumeItem = false;

        [DrawIf("FirstDoorState", eDoorState.Closed, DrawIfAttribute.DisablingType.DontDraw)]
        public DoorCodeAsset CodeAsset;
        
        public Ixralin.Commands.CmdDefinition OnOpened;
        public Ixralin.Commands.CmdDefinition OnClosed;
        public Ixralin.Commands.CmdDefinition OnBlocked;
        public Ixralin.Commands.CmdDefinition OnLockedFromHere;
        public Ixralin.Commands.CmdDefinition OnLockedFromOtherSide;
        public Ixralin.Commands.CmdDefinition OnPreCodePanel;
		[Tooltip("Var 'Message' = Dialog.Door.UnlockByItem$+RequiredItemName")]
		public Ixralin.Commands.CmdDefinition OnUnlockedByItem;
        public Ixralin.Commands.CmdDefinition OnUnlockedByCode;
        public Ixralin.Commands.CmdDefinition OnWrongCode;
        public Ixralin.Commands.CmdDefinition OnCancelledCode;


		/// <summary>
		/// Filled in Awake and null until then.
		/// </summary>
		List<Animator> animators_in_children_ = null;



        /// <summary>
        /// Example: DoorName "Cellar" gives the variable name "Cellar.State".
        /// </summary>
        string DoorStateVar { get { return DoorName + ".State"; } }
		/// <summary>
		/// Sets the field first and then the stored variable as the enum's int value. The LocalVars
		/// branch needs local_var_ assigned whenever UseDoorName is false.
		/// </summary>
		public void SetDoorState(eDoorState state)
		{
			DoorState  = state;
			if(UseDoorName)
			{
				GlobalVars.Set<int>(DoorStateVar, (int)state);
			}
			else
			{
				local_var_.SetVar<int>(DoorStateVar, (int)state);
			}
		}
		/// <summary>
		/// Reads only the stored variable, not the DoorState field, and casts the int back to the
		/// enum.
		/// </summary>
		public eDoorState ReadDoorState()
		{
			if(UseDoorName)
			{
				return (eDoorState)GlobalVars.Get<int>(DoorStateVar);
			}
			else
			{
				return (eDoorState)local_var_.GetVar<int>(DoorStateVar);
			}
		}

        void Awake()
        {
			// GetComponentsInChildren also returns an Animator on this GameObject itself. Warning
			// logging is then turned off on each one found.
			animators_in_children_ = gameObject.GetComponentsInChildren<Animator>().ToList();
			foreach(Animator an in animators_in_children_)
			{
				an.logWarnings = false;
			}
        }




		/// <summary>
		/// Sets both the Open trigger and the is_open bool, so a child animator driven by either
		/// one follows the door.
		/// </summary>
		public void OpenAnim()
		{
			InternalAnimation(anim_open);
			InternalAnimation(anim_is_open, true);
		}
		
		public void CloseAnim()
		{
			InternalAnimation(anim_close);
			InternalAnimation(anim_is_open, false);
		}
		
		/// <summary>
		/// Each overload applies one parameter to every animator collected in Awake.
		/// </summary>
		void InternalAnimation(AnimTriggerParam anim)
		{
			foreach(Animator animator in animators_in_children_)
			{
				anim.Set(animator);
			}
		}
		
		void InternalAnimation(AnimBoolParam anim, bool value)
		{
			foreach(Animator animator in animators_in_children_)
			{
				anim.Set(animator, value);
			}
		}

        /// <summary>
        /// The command's parameter list receives the door itself.
        /// </summary>
        protected override void FillParams()
        {
            parms.Add(this);
        }
    }
}
