/*
 * Full-screen map panel driven by a state machine with five states: Hidden, Showing (slide in,
 * then a loading wait), Idle (floor browsing and closing), ChangingFloor (a short transition) and
 * Hiding (slide out). Each state is an object in `states`; SetState calls Leave on the old state
 * and Enter on the new one. Showing forbids pause and player input, and Hiding and Hidden give
 * them back. InitMap reads the current LevelData and writes the player's sector and floor to
 * global variables. DisplayFloor then shows zone details only for the sector-floor pairs marked
 * through SetMapAvailable.
 */
using Gamekit2D;
using Ixralin.Inputs;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Ixralin
{
	public class UIMap : MonoBehaviour, IForbidder
	{
		/// <summary>
		/// A later Awake destroys the previous instance's GameObject, so the newest map wins.
		/// </summary>
		public static UIMap Instance;

		/// <summary>
		/// One-shot listeners: each event is cleared right after it is invoked.
		/// </summary>
		public static event Action OnNextMapOpened;
		public static event Action OnNextMapClosed;

		[SerializeField] GameObject MapRoot = null;
		[SerializeField] GameObject GoDataAvailable = null;
		[SerializeField] GameObject GoNoData = null;
		[SerializeField] GameObject ZonesRoot = null;
		[SerializeField] GameObject ChangingMap = null;

		[SerializeField] GameObject characterToken = null;

		[SerializeField] GameObject ButtonUp = null;
		[SerializeField] GameObject ButtonDown = null;
		/// <summary>
		/// Both floor bounds are inclusive in ChangeFloorByDelta.
		/// </summary>
		[SerializeField] int minFloor = 0;
		[SerializeField] int maxFloor = 3;

		[Serializable]
		class Idiomatics
		{
			public string SectorLabel = "UI.Map.Sector.Label";
			public string SectorName = "UI.Map.Sector.Name";
			public string Floor = "UI.Map.Floor";
		}
		[SerializeField] Idiomatics m_Idiomatics = new Idiomatics();

		[Serializable]
		class VarNames
		{
			public string SelectedFloor = "Global.Map.Floor.Selected";
			public string PlayerSector = "Global.Map.Sector.Player";
			public string PlayerFloor = "Global.Map.Floor.Player";
		}
		[SerializeField] VarNames m_VarNames = new VarNames();

		[Serializable]
		public class Timings
		{
			public float Show = 0.4f;
			public float Loading = 1f;
			public float Hide = 0.4f;
			public float ChangingMap = 0.5f;
			public float ButtonRelease = 0.1f;
		}
		public Timings m_Timings = new Timings();

		[Serializable]
		public class Texts
		{
			public TextMeshProUGUI SectorLabel;
			public TextMeshProUGUI SectorValue;
			public TextMeshProUGUI FloorLabel;
			public TextMeshProUGUI FloorValue;
		}
		public Texts m_Texts = new Texts();

		[SerializeField] LevelData levelData;


		[SerializeField] MapZone mapZone;

		/// <summary>
		/// Sector-floor pairs whose map details are unlocked; adding a duplicate has no effect.
		/// </summary>
		HashSet<KeyValuePair<int, int>> m_MapSectorAvailables = new HashSet<KeyValuePair<int, int>>();

		/// <summary>
		/// Kept so the next InitMap can untrack the token before tracking it again.
		/// </summary>
		Transform m_TrackedPlayer = null;

		#region State
		enum State
		{
			Hidden, Showing, Idle, ChangingFloor, Hiding
		}
		State m_State;

		class IUIMapState : MonoBehaviourState_OLD<UIMap>
		{
			public virtual void OnHideMap(UIMap m)
			{
				throw new UnityException("OnHideMap not supported on: "+m.m_State.ToString());
			}
		}

		class StHidden : IUIMapState
		{
			protected override void _Enter(UIMap m)
			{
				// Fires the close listeners once, then drops them.
				OnNextMapClosed?.Invoke();
				OnNextMapClosed = null;

				PauseManager.Instance?.UnforbidPause(m);
			}

			protected override IEnumerator _Update(UIMap m)
			{
				yield return null;
			}
			public override void OnHideMap(UIMap m) {}
		}

		class StShowing : IUIMapState
		{
			float startY, targetY, x, z;
			float alfa;
			bool hide;

			protected override void _Enter(UIMap m)
			{
				PauseManager.Instance?.ForbidPause(m);
				PlayerCharacter.PlayerInstance?.SetArmAnimation(true);

				m.InitMap();
				PlayerInput.Instance.Forbid(m);

                Vector3 pos = m.MapRoot.transform.position;
				alfa = 0;
				targetY = pos.y;
				// The slide starts at the mirrored height and ends at the original one; a root at
				// y 3 moves from −3 to 3.
				pos.y = -pos.y;
                m.MapRoot.transform.position = pos;
				startY = pos.y;
                x = pos.x;
                z = pos.z;

				m.MapRoot.SetActive(true);


			}

			protected override IEnumerator _Update(UIMap m)
			{
				while(alfa < 1)
				{
					// Advances by frame time divided by the Show timing, so the slide lasts about
					// m_Timings.Show seconds.
					alfa += Time.deltaTime / m.m_Timings.Show;
					alfa = Mathf.Min(1, alfa);
					float a = MathUtils.LinealToCurve(alfa, MathUtils.LerpType.Smooth);
					float y = Mathf.Lerp(startY, targetY, a);
					m.MapRoot.transform.position = new Vector3(x, y, z);
					yield return null;
				}

				// The map key is enabled only after the slide, so closing is possible during the
				// loading wait.
				PlayerInput.Instance.Map.Unforbid(m);

				float t = 0;
				while(t < m.m_Timings.Loading)
				{
					// Pressing the map key during the loading wait asks for Hiding.
					if(PlayerInput.Instance.Map.Down)
					{
						m.SetState(State.Hiding);
						yield return null;
					}
					t += Time.deltaTime;
					yield return null;
				}

				OnNextMapOpened?.Invoke();
				OnNextMapOpened = null;

				// The flag is set by a Hide request that arrives while showing; it is honoured
				// only once loading ends.
				if (hide)
				{
					hide = false;
					m.SetState(State.Hiding);
				}
				else
				{
					m.SetState(State.Idle);
				}
			}

			public override void OnHideMap(UIMap m)
			{
				hide = true;
			}
		}

		class StIdle : IUIMapState
		{
			float tWaitingButton;

			protected override void _Enter(UIMap m)
			{
				tWaitingButton = 0;
			}

			protected override IEnumerator _Update(UIMap m)
			{
				while (true)
                {
					// Either the map key or the UI cancel closes the map.
					if (PlayerInput.Instance.Map.Down || UIInput.Instance.Cancel.Down)
					{
						m.SetState( State.Hiding );
						break;
					}

					if(UIInput.Instance.Vertical.Value < 0
						&& VerticalInput(m , -1))
					{
						break;
					}

					if (UIInput.Instance.Vertical.Value > 0
						&& VerticalInput(m, +1))
					{
						break;
					}

					// After a rejected floor change, the lit arrow stays visible for ButtonRelease
					// seconds, then both arrows are hidden.
					if (tWaitingButton > 0)
					{
						tWaitingButton -= Time.deltaTime;
						if(tWaitingButton <= 0)
						{
							m.ButtonUp?.SetActive(false);
							m.ButtonDown?.SetActive(false);
						}
					}

					yield return null;
				}
			}

			/// <summary>
			/// Returns true and enters ChangingFloor when the floor actually changed; otherwise it
			/// only starts the arrow timer.
			/// </summary>
			bool VerticalInput(UIMap m, int delta)
			{
				if (m.ChangeFloorByDelta(delta))
				{
					m.SetState(State.ChangingFloor);
					return true;
				}
				tWaitingButton = m.m_Timings.ButtonRelease;
				return false;
			}

			public override void OnHideMap(UIMap m)
			{
				m.SetState(State.Hiding);
			}
		}

		class StChangingFloor : IUIMapState
		{
			bool hide;
			protected override void _Enter(UIMap m)
            {
				m.ChangingMap?.SetActive(true);
            }

			protected override MonoBehaviourState_OLD<UIMap>.CoroutineMode GetCoroutineMode()
			{ 
				return CoroutineMode.Double;
			}

			protected override IEnumerator _Update(UIMap m)
			{
				yield return new WaitForSeconds(m.m_Timings.ChangingMap);
				if (hide)
				{
					hide = false;
					m.SetState(State.Hiding);
				}
				else
				{
					m.SetState(State.Idle);
				}
			}

			protected override IEnumerator _Update2(UIMap m)
			{
				// Turns the arrows off after ButtonRelease, while _Update waits for the
				// ChangingMap timing before leaving.
				yield return new WaitForSeconds(m.m_Timings.ButtonRelease);
				m.ButtonDown?.SetActive(false);
				m.ButtonUp?.SetActive(false);
			}

			protected override void _Leave(UIMap m)
            {
				m.ChangingMap?.SetActive(false);
				m.ButtonDown?.SetActive(false);
				m.ButtonUp?.SetActive(false);
			}
			public override void OnHideMap(UIMap m)
			{
				hide = true;
			}
		}

		class StHiding : IUIMapState
		{
			float alfa;
			float startY, targetY, x, z;
			protected override void _Enter(UIMap m)
			{
				PlayerCharacter.PlayerInstance?.SetArmAnimation(false);
				Vector3 pos = m.MapRoot.transform.position;
				alfa = 0;
                startY = pos.y;
				// Slides to the mirrored height. The original height is restored once hidden, so
				// the next Show mirrors from the same place.
				targetY = -startY;
                x = pos.x;
                z = pos.z;
			}

			protected override IEnumerator _Update(UIMap m)
			{
				while (alfa < 1)
				{
					alfa += Time.deltaTime / m.m_Timings.Hide;
					alfa = Mathf.Min(1, alfa);
					float a = MathUtils.LinealToCurve(alfa, MathUtils.LerpType.Smooth);
					float y = Mathf.Lerp(startY, targetY, a);
					m.MapRoot.transform.position = new Vector3(x, y, z);
					yield return null;
				}

				// Gives back the player input that was forbidden when showing began.
				PlayerInput.Instance.Unforbid(m);

				m.MapRoot.SetActive(false);
				m.MapRoot.transform.position = new Vector3(x, startY, z);

				m.SetState(State.Hidden);
			}

			public override void OnHideMap(UIMap m) {}
		}

		Dictionary<State, IUIMapState> states = new Dictionary<State, IUIMapState> {
			{ State.Hidden, new StHidden() },
			{ State.Showing, new StShowing() },
			{ State.Idle, new StIdle() },
			{ State.ChangingFloor, new StChangingFloor() },
			{ State.Hiding, new StHiding() },
		};
		#endregion

		#region Init
		private void Awake()
		{
			if (Instance)
			{
				Destroy(Instance.gameObject);
			}
			Instance = this;

			MapRoot.SetActive(false);
            ChangingMap?.SetActive(false);
			ButtonDown?.SetActive(false);
			ButtonUp?.SetActive(false);
			m_State = State.Hidden;
		}
		private void OnEnable()
		{
			// Being captured or dying closes the map through the same Hide path.
			PlayerCharacter.OnPlayerCaptured += Hide;
			PlayerCharacter.OnPlayerDied += Hide;
		}
		private void OnDisable()
		{
			PlayerCharacter.OnPlayerCaptured -= Hide;
			PlayerCharacter.OnPlayerDied -= Hide;
		}
        #endregion

        #region API
        public void Show()
		{
			// Showing is ignored unless the map is fully hidden.
			if( m_State != State.Hidden )
			{
				return;
			}
			SetState(State.Showing);
		}

		public void SetMapAvailable(int sector, int floor, bool available)
		{
			var key = new KeyValuePair<int, int>(sector, floor);
			if (available)
			{
				m_MapSectorAvailables.Add(key);
			}
			else
			{
				m_MapSectorAvailables.Remove(key);
			}
		}

		/// <summary>
		/// These overloads fill the missing sector or floor from the current LevelData and do
		/// nothing when there is none.
		/// </summary>
		public void SetMapAvailable(int sector, bool available)
		{
			var level_data = LevelData.GetCurrent();
			if (level_data)
			{
				SetMapAvailable(sector, level_data.floor, available);
			}
		}

		public void SetMapAvailable(bool available)
		{
			var level_data = LevelData.GetCurrent();
			if (level_data)
			{
				SetMapAvailable(level_data.sector, level_data.floor, available);
			}
		}

		public void Hide()
		{
			// Lets the current state decide: Hidden and Hiding ignore the request, while Showing
			// and ChangingFloor defer it.
			states[m_State].OnHideMap(this);
		}



		void InitMap()
		{
            // Drops the previous token from the old zone before a new zone is looked up.
            if (m_TrackedPlayer)
            {
                mapZone.UntrackAgent(m_TrackedPlayer);
                m_TrackedPlayer = null;
            }

			levelData = LevelData.GetCurrent();
			if (!levelData)
			{
				Debug.LogError("No level data found");
			}

			mapZone = GetCurrentMapZone();

			GlobalVars.Set(m_VarNames.PlayerSector, levelData.sector);
			GlobalVars.Set(m_VarNames.PlayerFloor, levelData.floor);

			m_Texts.SectorLabel.text = Translator.Instance[m_Idiomatics.SectorLabel];
			m_Texts.SectorValue.text = Translator.Instance[m_Idiomatics.SectorName, levelData.sector];
			m_Texts.FloorLabel.text = Translator.Instance[m_Idiomatics.Floor];
			
			DisplayFloor(levelData.floor);
		}

		MapZone GetCurrentMapZone()
		{
			// The zone is the child of ZonesRoot whose name equals levelData.zone; the result is
			// null when there is no such child.
			var zone_transform = ZonesRoot.transform.Find(levelData.zone);
			if (zone_transform)
			{
				return zone_transform.GetComponent<MapZone>();
			}
			return null;
		}

		void DisplayFloor(int floor)
		{
			GlobalVars.Set(m_VarNames.SelectedFloor, floor);
			m_Texts.FloorValue.text = floor.ToString();

			// Details need a zone and an unlocked pair, and the player token needs the player's
			// own floor. In sector 2 with the player on floor 1 and (2,1) unlocked, floor 1 shows
			// the token and floor 2 shows the no-data view.
			var b_details = mapZone && m_MapSectorAvailables.Contains(new KeyValuePair<int, int>(levelData.sector, floor));
			var is_current_floor = floor == levelData.floor;
			var player = PlayerCharacter.PlayerInstance;
			if (player && is_current_floor && b_details)
			{
				mapZone.SetSceneData(levelData.Left, levelData.Right, levelData.Reference);
				m_TrackedPlayer = characterToken.transform;
				mapZone.TrackAgent(m_TrackedPlayer, player.transform);
			}
			characterToken.SetActive(b_details && is_current_floor);
			GoDataAvailable.SetActive(b_details);
			GoNoData.SetActive(!b_details);
		}

		bool ChangeFloorByDelta(int delta)
		{
			// The arrow for the requested direction lights up even when the move is rejected.
			ButtonDown?.SetActive(delta<0);
			ButtonUp?.SetActive(delta > 0);
			// With the selected floor at 3 and maxFloor 3, a delta of +1 gives 4, which is
			// rejected, and false is returned.
			int floor = GlobalVars.Get<int>(m_VarNames.SelectedFloor) + delta;
			if (floor >= minFloor && floor <= maxFloor)
			{
				DisplayFloor(floor);
				return true;
			}
			return false;
		}
        #endregion

        #region State
        void SetState(State newState)
		{
			// Re-entering the current state is ignored, so Leave and Enter never run for the same
			// state.
			if (m_State == newState)
			{
				return;
			}

			Debug.Log("UIMap state change: " + m_State.ToString() + "-->" + newState.ToString());
			if (states.ContainsKey(m_State))
			{
				states[m_State].Leave();
			}

			m_State = newState;

			if (states.ContainsKey(m_State))
			{
				states[m_State].Enter(this);
			}

		}
		#endregion
	}

}
