/*
 * Runs the inventory screen. Awake builds a grid of item boxes once, each tab shows one slot group
 * of an InventoryController, and the player moves a cursor, opens a choice panel and acts on the
 * selected item. Control runs through a state machine: SetState calls Leave on the old IUIState
 * and Enter on the new one, and most states' _Update coroutines animate, read UIInput and choose
 * the next state. Hide goes to the current state's OnHideInventory, which closes at once or sets a
 * flag that is checked when that state's animation ends. All states share the UI's fields, mainly
 * m_CurrentItemBox, m_LoadedItems, m_ItemsFilter and m_WaitingEffect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixralin.Commands;
using Ixralin.Inputs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Ixralin.Inventory
{
	public class InventoryUI : MonoBehaviour, IItemEffectListener, IForbidder
	{
		/// <summary>
		/// Awake sets this to the newest instance and destroys the game object of any earlier one.
		/// </summary>
		public static InventoryUI Instance;
		public GameObject InventoryRoot;
		public int NumItemsWidth = 5;
		public int NumItemsHeight = 2;
		public int MaxItemsCommon = 10;
		public int MaxItemsKey = 20;
		public int MaxItemsDocs = 30;
		/// <summary>
		/// Set in Awake to the largest of the three per-tab limits, so one pool of boxes serves
		/// every tab.
		/// </summary>
		[ReadOnly] public int MaxItemBoxes;

		[Serializable]
		public class ItemBoxesCorners
		{
			/// <summary>
			/// Both corners are read as world positions, so Width and Height come out positive when
			/// TopLeft is above and left of BottomRight.
			/// </summary>
			public RectTransform TopLeft;
			public RectTransform BottomRight;

			public float Width() { return BottomRight.position.x - TopLeft.position.x; }
			public float Height() { return TopLeft.position.y - BottomRight.position.y; }
			/// <summary>
			/// Horizontal distance the item panel moves per page; StChangingItem multiplies it by
			/// the page index.
			/// </summary>
			public float ScrollWidth = 460;
		}

		public ItemBoxesCorners m_ItemBoxesCorners;
		public Transform m_ItemBoxesParent;
		public Transform m_ItemPanel;
		public ScrollBar m_ScrollBar;
		public InventoryItemBox m_PrefabItemBox;

		[Header("Item Info")] public GameObject InfoRoot;
		public TextMeshProUGUI InfoName;
		public TextMeshProUGUI InfoDescription;
		public TextMeshProUGUI InfoSecondItem;

		[Serializable]
		public struct IdiomaticKeys
		{
			public string ChoiceReload;
			public string ChoiceCombine;
			public string ChoiceUnequip;
			public string CombineDefault;
		}

		public IdiomaticKeys m_IdiomaticKeys;

		[Serializable]
		public class Timings
		{
			public float ShowInventory = 0.4f;
			public float Loading = 0.4f;
			public float HideInventory = 0.4f;
			public float ChangeItemSelected = 0.2f;
			public float ChangeSection = 0.2f;
			public float ShowChoices = 0.2f;
			public float HideChoices = 0.2f;
			public float ChangeChoices = 0.2f;
		}

		public Timings m_Timings;

		/// <summary>
		/// Both "Next" events are one-shot: the states that invoke them set them to null straight
		/// after, so a subscriber runs for one open or close only.
		/// </summary>
		public static event Action OnNextInventoryOpened;
		public static event Action OnNextInventoryClosed;
		public static event Action<string> OnItemSelected;
		public CmdDefinition on_change_tab_;
		public CmdDefinition on_move_;
		public CmdDefinition on_ok_;

		/// <summary>
		/// Pool of MaxItemBoxes boxes created in Awake; box i shows slot i, or filtered entry i
		/// while a second item is being picked.
		/// </summary>
		protected List<InventoryItemBox> m_InventoryItemBoxes = new List<InventoryItemBox>();
		/// <summary>
		/// Index into m_LoadedItems and into the box pool; LoadInventory sets it to Count - 1 when
		/// it is out of range, which is -1 on an empty tab.
		/// </summary>
		protected int m_CurrentItemBox;
		/// <summary>
		/// Index into m_ItemsFilter, not into the slots, while the second item of a combine is
		/// picked.
		/// </summary>
		protected int m_CurrentSecondItemBox;
		protected InventoryController m_InventoryController;
		protected SlotsGroup m_LoadedItems;
		/// <summary>
		/// Slot indices of the items that combine with the current item, filled by ResolveCombine
		/// and shown by FilterInventory.
		/// </summary>
		protected List<int> m_ItemsFilter = new List<int>();

		[Serializable]
		public struct Tab
		{
			public TextMeshProUGUI Title;
			public Image Highlight;
			public Image Bar;
			public Image Icon;
		}

		public List<Tab> Tabs;
		/// <summary>
		/// 0 shows CommonSlots, 1 KeySlots and 2 NoteSlots, as chosen in LoadInventory and
		/// UpdateAvailableChoices.
		/// </summary>
		private int CurrentTab;

		/// <summary>
		/// Snapshot of a tab's four colours, so colours can be blended after the tab's own graphics
		/// have been repainted.
		/// </summary>
		private struct ColorTab
		{
			public Color Title;
			public Color Highlight;
			public Color Bar;
			public Color Icon;

			public void SetFromTab(Tab tab)
			{
				Title = tab.Title.color;
				Highlight = tab.Highlight.color;
				Bar = tab.Bar.color;
				Icon = tab.Icon.color;
			}
		}

		public GameObject ChoicesRoot;
		/// <summary>
		/// Choice that carries the highlight colours; SetChoice and StChangingChoice keep it in
		/// step with what is drawn.
		/// </summary>
		private ChoiceMeta m_CurrentChoice;
		private ChoiceMeta m_NextChoice;

		[Serializable]
		public struct tChoices
		{
			public ChoiceMeta Common_Use;
			public ChoiceMeta Key_Equip;
			public ChoiceMeta Common_Throw;
			public ChoiceMeta Key_Reload;
			public ChoiceMeta Common_CancelUse;
			public ChoiceMeta Common_CancelEquip;
			public ChoiceMeta Key_Use;
			public ChoiceMeta Key_Combine;
			public ChoiceMeta Key_Cancel;
			public ChoiceMeta Note_Examine;
			public ChoiceMeta Note_Cancel;
		}

		public tChoices Choices;

		/// <summary>
		/// Set by UseItem before an item effect starts and cleared by OnResolved; StHidingChoices
		/// waits on it before it leaves.
		/// </summary>
		protected bool m_WaitingEffect;

		private void Awake()
		{
			if (Instance)
			{
				Destroy(Instance.gameObject);
			}

			Instance = this;

			MaxItemBoxes = Math.Max(MaxItemsCommon, Math.Max(MaxItemsKey, MaxItemsDocs));
			// Boxes are spaced evenly between the two corners, so five columns give four gaps of
			// Width()/4 each.
			var box_distance_width = m_ItemBoxesCorners.Width() / (NumItemsWidth - 1);
			var box_distance_height = m_ItemBoxesCorners.Height() / (NumItemsHeight - 1);
			var boxes_per_page = NumItemsWidth * NumItemsHeight;
			for (int i = 0; i < MaxItemBoxes; ++i)
			{
				// Pages sit side by side: with a 5x2 grid, i = 13 gives page 1, row 0 and column 3
				// + 5 = 8, so the box lands to the right of page 0.
				int page = i / boxes_per_page;
				int row = (i % boxes_per_page) / NumItemsWidth;
				int col = (i % NumItemsWidth) + page * NumItemsWidth;
				var box = Instantiate(m_PrefabItemBox, m_ItemBoxesParent);
				var pos = m_ItemBoxesCorners.TopLeft.position;

				pos.x += box_distance_width * col;
				pos.y -= box_distance_height * row;
				box.transform.position = pos;
				// Pads one-digit indices, giving names such as ItemBox_03 and ItemBox_12.
				box.name = ((i < 10) ? "ItemBox_0" : "ItemBox_") + i;
				m_InventoryItemBoxes.Add(box);
			}

			// Starting from Disabled lets SetState(Hidden) below run StHidden's Enter, which lifts
			// any pause block.
			m_State = State.Disabled;
			CurrentTab = 0;
			m_CurrentItemBox = 0;
			m_CurrentSecondItemBox = 0;
			m_CurrentChoice = Choices.Common_Use;
			ChoicesRoot.SetActive(false);

			InventoryRoot.SetActive(false);
			SetState(State.Hidden);
		}

		private void OnEnable()
		{
			// A capture or death closes the inventory through the current state's OnHideInventory;
			// OnDisable removes the same handlers.
			Gamekit2D.PlayerCharacter.OnPlayerCaptured += Hide;
			Gamekit2D.PlayerCharacter.OnPlayerDied += Hide;
		}

		private void OnDisable()
		{
			Gamekit2D.PlayerCharacter.OnPlayerCaptured -= Hide;
			Gamekit2D.PlayerCharacter.OnPlayerDied -= Hide;
		}

		public void Show(InventoryController inventoryController)
		{
			// Only opens from Hidden; calls made during any animation or while open are ignored.
			if (m_State != State.Hidden)
				return;

			// Tab and cursor go back to the first tab before LoadInventory, which reads
			// CurrentTab.
			ResetTabs();
			m_InventoryController = inventoryController;
			LoadInventory();
			SetState(State.Showing);
		}

		public void Hide()
		{
			// Each state decides how to close: at once, later through its hide flag, or not at all
			// when already hidden.
			m_States[m_State].OnHideInventory(this);
		}

		protected void LoadInventory()
		{
			switch (CurrentTab)
			{
				case 0:
					m_LoadedItems = m_InventoryController.CommonSlots;
					break;
				case 1:
					m_LoadedItems = m_InventoryController.KeySlots;
					break;
				case 2:
					m_LoadedItems = m_InventoryController.NoteSlots;
					break;
				default:
					Debug.LogError("Tab Index invalid: " + this.CurrentTab);
					break;
			}

			// Keeps the cursor inside the slot group after items were removed; an empty group
			// leaves -1, which SetItemHover and the Count check below handle.
			m_CurrentItemBox = Math.Min(m_CurrentItemBox, m_LoadedItems.Count - 1);
			int i = 0;
			for (i = 0; i < m_LoadedItems.Count; ++i)
			{
				LoadSlotToBox(i, i);
			}

			// Boxes beyond the loaded slots are cleared, so items left from a longer tab do not
			// show.
			for (int j = i; j < m_InventoryItemBoxes.Count; ++j)
			{
				m_InventoryItemBoxes[j].Clear();
			}

			SetItemHover(m_CurrentItemBox);

			if (m_LoadedItems.Count > 0)
			{
				var itemKey = m_LoadedItems.GetSlot(m_CurrentItemBox);
				UpdateNameAndDescription(itemKey);
				m_LoadedItems.SetSlotSeen(m_CurrentItemBox);
			}

			// The panel and scroll bar always return to the first page after a reload.
			m_ItemPanel.localPosition = Vector3.zero;
			m_ScrollBar.SetPage(0, NumPages());
		}

		private void LoadSlotToBox(int slot, int box)
		{
			int amount;
			// Fills one box from one slot; slot and box differ only when FilterInventory maps
			// filtered slots onto the first boxes.
			var itemKey = m_LoadedItems.GetSlot(slot, out amount);
			var status = m_InventoryController.GetItemStatus(itemKey);
			var equip = m_InventoryController.IsItemEquipped(itemKey);
			m_InventoryItemBoxes[box].SetData(itemKey, amount, status, equip);
			m_InventoryItemBoxes[box].SetIdle();
		}

		private void SetItemHover(int index)
		{
			// An empty tab has no box to hover, so only the info text is blanked.
			if (m_LoadedItems.Count == 0)
			{
				InfoName.text = "";
				InfoDescription.text = "";
				return;
			}

			// Clamps into 0..Count-1 before hovering, and marks that slot as seen.
			index = Math.Max(0, index);
			index = Math.Min(m_LoadedItems.Count - 1, index);
			m_InventoryItemBoxes[index].SetHover();
			m_LoadedItems.SetSlotSeen(index);
		}

		private void UpdateNameAndDescription(string itemKey)
		{
			InfoName.text = ItemManager.GetItemName(itemKey);
			InfoDescription.text = ItemManager.GetItemDescription(itemKey);
		}

		protected void SetCurrentItemActive()
		{
			m_InventoryItemBoxes[m_CurrentItemBox].SetActive();
		}

		protected string GetCurrentItem()
		{
			return m_LoadedItems.GetSlot(m_CurrentItemBox);
		}

		/// <summary>
		/// Counts pages from rows: 13 items in a 5-wide, 2-high grid make ((13 - 1) / 5) + 1 = 3
		/// rows, one more than fits, so 1 + (3 - 2) = 2 pages. An empty tab still reports one page.
		/// </summary>
		protected int NumPages()
		{
			int pages = 1;
			int num_items = m_LoadedItems.Count;
			if (num_items > 0)
			{
				int num_rows = ((num_items - 1) / NumItemsWidth) + 1;
				if (num_rows > NumItemsHeight)
				{
					pages = 1 + (num_rows - NumItemsHeight);
				}
			}

			return pages;
		}

		/// <summary>
		/// Runs action after one rendered frame and then the next physics step.
		/// </summary>
		protected IEnumerator FrameDelayedAction(Action action)
		{
			yield return null;
			yield return new WaitForFixedUpdate();
			action();
		}

		/// <summary>
		/// alpha 0 keeps Ini colours and 1 gives Fin colours; Tab holds component references, so
		/// writing through the copy changes the real graphics.
		/// </summary>
		private static void LerpTabColor(Tab tab, ColorTab Ini, ColorTab Fin, float alpha)
		{
			tab.Title.color = Color.Lerp(Ini.Title, Fin.Title, alpha);
			tab.Highlight.color = Color.Lerp(Ini.Highlight, Fin.Highlight, alpha);
			tab.Bar.color = Color.Lerp(Ini.Bar, Fin.Bar, alpha);
			tab.Icon.color = Color.Lerp(Ini.Icon, Fin.Icon, alpha);
		}

		protected void ResetTabs()
		{
			// Both tabs' colours are captured before either is written; at alpha 1 the two lerps
			// swap them, giving tab 0 the look the old current tab had.
			if (CurrentTab != 0)
			{
				var OldTab = Tabs[CurrentTab];
				var FirstTab = Tabs[0];
				ColorTab oldColor = new ColorTab();
				ColorTab firstColor = new ColorTab();
				oldColor.SetFromTab(OldTab);
				firstColor.SetFromTab(FirstTab);

				LerpTabColor(OldTab, oldColor, firstColor, 1);
				LerpTabColor(FirstTab, firstColor, oldColor, 1);
			}

			CurrentTab = 0;
			m_CurrentItemBox = 0;
		}

		private void UpdateAvailableChoices()
		{
			var itemKey = GetCurrentItem();
			// Every choice is turned off first, so only the entries of the list chosen below
			// remain active.
			foreach (Choice choice in ChoicesRoot.GetComponentsInChildren<Choice>())
			{
				choice.gameObject.SetActive(false);
			}

			List<ChoiceMeta> choices = null;
			string relabelKey = "";
			switch (CurrentTab)
			{
				case 0:
				{
					// On tab 0, equippable items get the key-item equip list instead of use/throw,
					// and the first entry reads "unequip" when the item is already equipped.
					if (ItemManager.IsEquippable(itemKey))
					{
						choices = new List<ChoiceMeta>()
						{
							Choices.Key_Equip,
							Choices.Key_Reload,
							Choices.Common_CancelEquip,
						};
						if (m_InventoryController.HasEquipped(itemKey))
						{
							relabelKey = m_IdiomaticKeys.ChoiceUnequip;
						}
					}
					else
					{
						choices = new List<ChoiceMeta>()
						{
							Choices.Common_Use,
							Choices.Common_Throw,
							Choices.Common_CancelUse,
						};
						// Ammo items relabel the first entry as reload, combinable ones as
						// combine; UseItem checks combine before ammo, so an item that is both is
						// combined.
						if (ItemManager.IsAmmo(itemKey))
						{
							relabelKey = m_IdiomaticKeys.ChoiceReload;
						}
						else if (ItemManager.IsCombinable(itemKey))
						{
							relabelKey = m_IdiomaticKeys.ChoiceCombine;
						}
					}

					break;
				}
				case 1:
				{
					if (ItemManager.IsEquippable(itemKey))
					{
						choices = new List<ChoiceMeta>()
						{
							Choices.Key_Equip,
							Choices.Key_Reload,
							Choices.Common_CancelEquip,
						};
						if (m_InventoryController.HasEquipped(itemKey))
						{
							relabelKey = m_IdiomaticKeys.ChoiceUnequip;
						}
					}
					else
					{
						choices = new List<ChoiceMeta>()
						{
							Choices.Key_Use,
							Choices.Key_Combine,
							Choices.Key_Cancel,
						};
					}

					break;
				}
				case 2:
				{
					choices = new List<ChoiceMeta>()
					{
						Choices.Note_Examine,
						Choices.Note_Cancel,
					};
					break;
				}
				default:
				{
					throw new UnityException("Unexpected Tab Index!");
				}
			}

			foreach (var choice in choices)
			{
				choice.Activate();
			}

			// The first entry in each list becomes the highlighted choice, and relabelKey relabels
			// that entry. SetChoice swaps colours with the previous current choice, so exactly one
			// choice keeps the highlight colours.
			SetChoice(choices[0]);
			if (relabelKey != "")
			{
				m_CurrentChoice.Choice.Text.text = Translator.Instance[relabelKey];
			}
		}

		private void SetChoice(ChoiceMeta nextChoice)
		{
			// The new choice takes the highlight colours from the old one, and the old one takes
			// the plain colours.
			nextChoice.Choice.SwapColorsWith(m_CurrentChoice.Choice);
			m_CurrentChoice = nextChoice;
		}

		/// <summary>
		/// Called by the item effect started in UseItem; this lets StHidingChoices move on.
		/// </summary>
		void IItemEffectListener.OnResolved()
		{
			m_WaitingEffect = false;
		}

		enum ChoiceResponse
		{
			Cancel,
			Ok,
			SecondItem,
			Error
		}

		/// <summary>
		/// Maps the highlighted choice to an action. Ok and SecondItem move StOnChoice on, Cancel
		/// closes the panel, and Error, also returned for any choice not listed here, leaves the
		/// panel open.
		/// </summary>
		private ChoiceResponse ResolveChoice()
		{
			m_WaitingEffect = false;
			var itemKey = GetCurrentItem();
			if (m_CurrentChoice == Choices.Common_Use || m_CurrentChoice == Choices.Note_Examine)
			{
				return UseItem();
			}

			if (m_CurrentChoice == Choices.Common_CancelEquip
				|| m_CurrentChoice == Choices.Common_CancelUse
				|| m_CurrentChoice == Choices.Key_Cancel
				|| m_CurrentChoice == Choices.Note_Cancel
			   )
			{
				return ChoiceResponse.Cancel;
			}

			// Equip toggles: an equipped item is unequipped with PlaySound2, otherwise equipped
			// with PlaySound1. The null-conditional only skips the sound when no ItemManager
			// instance exists.
			if (m_CurrentChoice == Choices.Key_Equip)
			{
				if (m_InventoryController.HasEquipped(itemKey))
				{
					m_InventoryController.UnequipItem(itemKey);
					ItemManager.Instance?.PlaySound2(itemKey);
				}
				else
				{
					m_InventoryController.EquipItem(itemKey);
					ItemManager.Instance?.PlaySound1(itemKey);
				}

				return ChoiceResponse.Ok;
			}

			if (m_CurrentChoice == Choices.Key_Reload)
			{
				var fireWeapon = m_InventoryController.GetMonobehaviour<FireWeapon>(itemKey);
				return ReloadWeapon(fireWeapon);
			}

			if (m_CurrentChoice == Choices.Common_Throw)
			{
				// Throwing empties the whole slot at the cursor; the next LoadInventory in
				// StRefreshing shows the change.
				m_LoadedItems.ClearSlot(m_CurrentItemBox);
				ItemManager.Instance?.PlaySound2(itemKey);
				return ChoiceResponse.Ok;
			}

			return ChoiceResponse.Error;
		}

		private ChoiceResponse ResolveCombine()
		{
			// A combine needs a second item in the same group, so fewer than two slots fail at
			// once.
			if (m_LoadedItems.Count < 2)
			{
				return ChoiceResponse.Error;
			}

			m_ItemsFilter.Clear();
			// Collects every other slot whose item combines with the current one: with items [A,
			// B, C], cursor 0, and only A+C valid, the filter becomes [2].
			for (int i = 0; i < m_LoadedItems.Count; ++i)
			{
				if (i == m_CurrentItemBox)
					continue;
				if (ItemManager.TryCombine(GetCurrentItem(), m_LoadedItems.GetSlot(i)) != null)
				{
					m_ItemsFilter.Add(i);
				}
			}

			if (m_ItemsFilter.Count > 0)
			{
				var SecondMessage = ItemManager.GetIdiomaticCombine(GetCurrentItem());
				InfoSecondItem.SetText(SecondMessage);
				return ChoiceResponse.SecondItem;
			}
			else
			{
				return ChoiceResponse.Error;
			}
		}

		private ChoiceResponse UseItem()
		{
			var itemKey = GetCurrentItem();
			// Checks run in order combine, ammo, use, so the first property an item has decides
			// the action.
			if (ItemManager.IsCombinable(itemKey))
			{
				return ResolveCombine();
			}

			if (ItemManager.IsAmmo(itemKey))
			{
				var fireWeapon = m_InventoryController.FindWeaponWithAmmo(itemKey);
				return ReloadWeapon(fireWeapon);
			}

			if (ItemManager.IsUsable(itemKey))
			{
				// The flag is raised before UseItemBySlot so an OnResolved callback from inside
				// that call is not overwritten.
				m_WaitingEffect = true;
				m_LoadedItems.UseItemBySlot(m_CurrentItemBox, this);
				ItemManager.Instance?.PlaySound1(itemKey);
				return ChoiceResponse.Ok;
			}

			return ChoiceResponse.Error;
		}

		private ChoiceResponse ReloadWeapon(FireWeapon fireWeapon)
		{
			// The Unity object bool check turns a missing weapon, or one FindWeaponWithAmmo did
			// not find, into Error without calling TryReload.
			if (fireWeapon && fireWeapon.TryReload(null, m_InventoryController))
			{
				fireWeapon.OnReloaded(m_InventoryController);
				ItemManager.Instance?.PlaySound1(fireWeapon.AmmoItemKey);
				return ChoiceResponse.Ok;
			}

			return ChoiceResponse.Error;
		}

		/// <summary>
		/// Returns the box reached from prev_item by the held direction inside a list of size
		/// entries, on the side-by-side page layout from Awake. Horizontal input wins over
		/// vertical, and the result is clamped to 0..size-1.
		/// </summary>
		private int GetNextItemByInput(int prev_item, int size)
		{
			int result_item = prev_item;
			// Left moves within the row. From the first column, it jumps back one page to the last
			// column of the matching row, at prev_item-1-width.
			if (UIInput.Instance.Horizontal.Value < 0)
			{
				// In a 5x2 grid, Left from box 10 (page 1, row 0, column 0) gives 10 - 1 - 5 = 4,
				// the last column of row 0 on page 0. From box 5 the result -1 is not above 0, so
				// the cursor stays.
				if ((prev_item % NumItemsWidth) > 0)
				{ // To the left
					result_item = prev_item - 1;
				}
				else if ((prev_item - 1 - NumItemsWidth) > 0)
				{
					// Wrap Left to right
					result_item = prev_item - 1 - NumItemsWidth;
				}
			}
			else if (UIInput.Instance.Horizontal.Value > 0)
			{
				if (prev_item % NumItemsWidth < NumItemsWidth - 1)
				{ // Not at the end
					result_item = prev_item + 1;
				}
				else
				{
					// From the last column it tries the same row on the next page: from box 4 with
					// 13 items, 4 + 1 + 5 = 10 is on page 1 and is taken. If the capped index
					// stays on the same page, the move is cancelled.
					result_item = Math.Min(prev_item + 1 + NumItemsWidth, size - 1);
					var prev_page = prev_item / (NumItemsWidth * NumItemsHeight);
					var next_page = result_item / (NumItemsWidth * NumItemsHeight);
					if (prev_page == next_page)
					{
						result_item = prev_item;
					}
					else if (result_item == size - 1)
					{
						// Wrap right to left
						result_item = next_page * (NumItemsWidth * NumItemsHeight);
					}
				}
			}
			else if (UIInput.Instance.Vertical.Value < 0)
			{
				// Negative Vertical moves one row down inside the page; the bottom row has no
				// move.
				int boxes_per_page = NumItemsWidth * NumItemsHeight;
				int prev_row = (prev_item % boxes_per_page) / NumItemsWidth;
				if (prev_row < NumItemsHeight - 1)
				{ // Not at the end
					result_item = prev_item + NumItemsWidth;
					// When no item sits below, the cursor stays if the last item is in the same
					// row, and otherwise goes to the last item: with 7 items, from box 3 to 6.
					if (result_item >= size)
					{
						// Wrap up to down
						var last_row = (size - 1) % boxes_per_page / NumItemsWidth;
						if (last_row == prev_row)
						{
							result_item = prev_item;
						}
						else
						{
							result_item = size - 1;
						}
					}
				}
			}
			else if (UIInput.Instance.Vertical.Value > 0)
			{
				int boxes_per_page = NumItemsWidth * NumItemsHeight;
				int prev_row = ((prev_item % boxes_per_page) / NumItemsWidth);
				// Positive Vertical moves one row up; from row 0 of a later page, box 10 goes to
				// 5, the bottom row of the previous page.
				if (prev_row > 0 && prev_item - NumItemsWidth > 0)
				{ // Not at the end
					result_item = prev_item - NumItemsWidth;
				}
				else
				{
					if (prev_item - NumItemsWidth >= 0)
					{
						result_item = prev_item - NumItemsWidth;
					}
				}
			}

			// With size 0 the clamps give 0, so an empty list never yields a negative index.
			result_item = Math.Min(size - 1, result_item);
			result_item = Math.Max(0, result_item);
			return result_item;
		}

		/// <summary>
		/// Shows only the filtered slots, packed into the first boxes, and hovers box 0. It is only
		/// reached after ResolveCombine found at least one match, so m_ItemsFilter[0] exists.
		/// </summary>
		private void FilterInventory()
		{
			int i = 0;
			for (i = 0; i < m_ItemsFilter.Count; ++i)
			{
				LoadSlotToBox(m_ItemsFilter[i], i);
			}

			for (int j = i; j < m_InventoryItemBoxes.Count; ++j)
			{
				m_InventoryItemBoxes[j].Clear();
			}

			m_InventoryItemBoxes[0].SetHover();
			m_LoadedItems.SetSlotSeen(m_ItemsFilter[0]);
			var itemKey = m_LoadedItems.GetSlot(i);
			UpdateNameAndDescription(itemKey);
		}

		enum State
		{
			Disabled,
			Hidden,
			Showing,
			Hiding,
			NoItem,
			OnItem,
			ChangingSection,
			ChangingItem,
			ShowingChoices,
			OnChoice,
			ChangingChoice,
			Refreshing,
			ShowingSecondItem,
			ChangingSecondItem,
			OnSecondItem,
			HidingChoices,
		}

		State m_State = State.Disabled;

		/// <summary>
		/// Entering the current state again does nothing, so its Enter does not re-run; otherwise
		/// the old state's Leave runs before the new state's Enter.
		/// </summary>
		void SetState(State newState)
		{
			if (m_State == newState)
				return;
			if (m_States.ContainsKey(m_State))
			{
				m_States[m_State].Leave();
			}

			m_State = newState;
			if (m_States.ContainsKey(m_State))
			{
				m_States[m_State].Enter(this);
			}
		}

		class IUIState : MonoBehaviourState_OLD<InventoryUI>
		{
			public virtual void OnHideInventory(InventoryUI m)
			{
				// Base behaviour for a state with no override; every state in m_States overrides
				// it.
				throw new UnityException("OnHideInventory not supported on: " + m.m_State);
			}
		}

		class StDisabled : IUIState
		{
			public override void OnHideInventory(InventoryUI m)
			{
			}
		}

		class StHidden : IUIState
		{
			InventoryController inventoryController;
			protected override void _Enter(InventoryUI m)
			{
				// Pause is allowed again only once the hide animation has finished.
				PauseManager.Instance?.UnforbidPause(m);
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				yield return null;
			}

			public override void OnHideInventory(InventoryUI m)
			{
			}
		}

		class StShowing : IUIState
		{
			private float startY;
			private float targetY;
			private float x;
			private float z;
			private float alfa;
			private bool hide;

			protected override void _Enter(InventoryUI m)
			{
				// Pause and player input stay blocked from the start of the slide-in until
				// StHiding ends.
				PauseManager.Instance?.ForbidPause(m);
				Gamekit2D.PlayerInput.Instance.Forbid(m);
				Vector3 pos = m.InventoryRoot.transform.position;
				alfa = 0;
				targetY = pos.y;
				// The slide starts at the mirrored height and ends at the root's current one: a
				// root at y = 300 starts at -300. StHiding puts the root back at its height so the
				// next open reads it again.
				pos.y = -pos.y;
				m.InventoryRoot.transform.position = pos;
				startY = pos.y;
				x = pos.x;
				z = pos.z;
				m.InventoryRoot.SetActive(true);
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (alfa < 1)
				{
					alfa += Time.deltaTime / m.m_Timings.ShowInventory;
					alfa = Mathf.Min(1.0f, alfa);
					float alfaCurve = MathUtils.LinealToCurve(alfa, MathUtils.LerpType.Smooth);
					float newPos = Mathf.Lerp(startY, targetY, alfaCurve);
					m.InventoryRoot.transform.position = new Vector3(x, newPos, z);
					yield return null;
				}

				// The Loading wait comes after the slide and before the opened event and any input
				// handling.
				yield return new WaitForSeconds(m.m_Timings.Loading);
				InventoryUI.OnNextInventoryOpened?.Invoke();
				InventoryUI.OnNextInventoryOpened = null;

				// A Hide during the slide is only recorded, so the animation always finishes
				// before closing.
				if (hide)
				{
					hide = false;
					m.SetState(State.Hiding);
				}
				else if (m.m_LoadedItems.Count > 0)
				{
					m.SetState(State.OnItem);
				}
				else
				{
					m.SetState(State.NoItem);
				}
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
			}
		}

		class StNoItem : IUIState
		{
			protected override void _Enter(InventoryUI m)
			{
				// Only the Inventory action is unblocked, so its button can close the screen while
				// the rest of player input stays blocked.
				Gamekit2D.PlayerInput.Instance.Inventory.Unforbid(m);
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (true)
				{
					if (Gamekit2D.PlayerInput.Instance.Inventory.Down || UIInput.Instance.Cancel.Down)
					{
						m.Hide();
						break;
					}
					else if (UIInput.Instance.PrevPage.Down || UIInput.Instance.NextPage.Down)
					{
						// The target tab is written into the shared ChangingSection instance
						// before the switch, since its _Enter reads it. With 3 tabs, PrevPage from
						// tab 0 gives (0 + 3 - 1) % 3 = 2.
						var NextSectionState = (StChangingSection)m.m_States[State.ChangingSection];
						if (UIInput.Instance.PrevPage.Down)
						{
							NextSectionState.NextTabIndex = ((m.CurrentTab + m.Tabs.Count) - 1) % m.Tabs.Count;
						}
						else
						{
							NextSectionState.NextTabIndex = (m.CurrentTab + 1) % m.Tabs.Count;
						}

						m.SetState(State.ChangingSection);
						break;
					}

					yield return null;
				}
			}

			public override void OnHideInventory(InventoryUI m)
			{
				m.SetState(State.Hiding);
			}
		}

		/// <summary>
		/// Sets its coroutine mode to Double and adds _Update2 for cursor moves and Accept; the
		/// close and tab keys come from the inherited _Update.
		/// </summary>
		class StOnItem : StNoItem
		{
			protected override CoroutineMode GetCoroutineMode() => CoroutineMode.Double;

			protected override IEnumerator _Update2(InventoryUI m)
			{
				while (true)
				{
					var prev_item = m.m_CurrentItemBox;
					var next_item = m.GetNextItemByInput(prev_item, m.m_LoadedItems.Count);
					if (prev_item != next_item)
					{
						// The old box goes idle before the new one is hovered, and the cursor is
						// stored before ChangingItem reads it to find the page.
						m.m_InventoryItemBoxes[prev_item].SetIdle();
						m.SetItemHover(next_item);
						var itemKey = m.m_LoadedItems.GetSlot(next_item);
						m.UpdateNameAndDescription(itemKey);
						m.m_CurrentItemBox = next_item;
						m.SetState(State.ChangingItem);
						break;
					}
					else if (UIInput.Instance.Accept.Down)
					{
						// Accept plays the confirm command, reports the item key to listeners,
						// marks its box active, and opens the choice panel.
						m.on_ok_.ExecSafe();
						OnItemSelected?.Invoke(m.GetCurrentItem());
						m.SetCurrentItemActive();
						m.SetState(State.ShowingChoices);
						break;
					}

					yield return null;
				}
			}
		}

		class StHiding : IUIState
		{
			private float alfa;
			private float startY;
			private float targetY;
			private float x;
			private float z;

			protected override void _Enter(InventoryUI m)
			{
				// The closed event fires at the start of the slide-out and is then cleared, so it
				// is one-shot.
				OnNextInventoryClosed?.Invoke();
				OnNextInventoryClosed = null;
				Vector3 pos = m.InventoryRoot.transform.position;
				alfa = 0;
				startY = pos.y;
				targetY = -startY;
				x = pos.x;
				z = pos.z;
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (alfa < 1)
				{
					alfa += Time.deltaTime / m.m_Timings.HideInventory;
					alfa = Mathf.Min(1.0f, alfa);
					float alfaCurve = MathUtils.LinealToCurve(alfa, MathUtils.LerpType.Smooth);
					float newPos = Mathf.Lerp(startY, targetY, alfaCurve);
					m.InventoryRoot.transform.position = new Vector3(x, newPos, z);
					yield return null;
				}

				// Player input is unblocked only after the slide-out. The root is moved back to
				// its height at the start of the slide after it is hidden, so StShowing mirrors
				// the right position next time.
				Gamekit2D.PlayerInput.Instance.Unforbid(m);
				m.InventoryRoot.SetActive(false);
				m.InventoryRoot.transform.position = new Vector3(x, startY, z);
				m.SetState(State.Hidden);
			}

			public override void OnHideInventory(InventoryUI m)
			{
			}
		}

		class StChangingSection : IUIState
		{
			float alpha;
			public int NextTabIndex;
			Tab PrevTab;
			Tab NextTab;
			ColorTab PrevColor;
			ColorTab NextColor;
			bool hide;

			protected override void _Enter(InventoryUI m)
			{
				alpha = 0;
				// The cursor returns to the first item of the new tab, and LoadInventory runs at
				// once, so the items change while the tab colours blend.
				m.m_CurrentItemBox = 0;
				PrevTab = m.Tabs.ElementAt(m.CurrentTab);
				NextTab = m.Tabs.ElementAt(NextTabIndex);
				m.CurrentTab = NextTabIndex;
				m.LoadInventory();
				// Colours are captured once, before the blend, so that at alpha 1 the two tabs
				// have exchanged colours.
				PrevColor.SetFromTab(PrevTab);
				NextColor.SetFromTab(NextTab);

				m.on_change_tab_.ExecSafe();
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (alpha < 1)
				{
					alpha += Time.deltaTime / m.m_Timings.ChangeSection;
					alpha = Mathf.Min(1.0f, alpha);
					LerpTabColor(PrevTab, PrevColor, NextColor, alpha);
					LerpTabColor(NextTab, NextColor, PrevColor, alpha);
					yield return null;
				}

				if (hide)
				{
					hide = false;
					m.SetState(State.Hiding);
				}
				else if (m.m_LoadedItems.Count > 0)
				{
					m.SetState(State.OnItem);
				}
				else
				{
					m.SetState(State.NoItem);
				}
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
			}
		}

		class StChangingItem : IUIState
		{
			private float startX;
			private float targetX;
			private float y;
			private float z;

			private float alfa;
			private bool hide;

			/// <summary>
			/// StChangingSecondItem overrides these two to scroll to the filtered cursor and return
			/// to OnSecondItem.
			/// </summary>
			protected virtual State NextState() => State.OnItem;
			protected virtual int GetCurrentItem(InventoryUI m) => m.m_CurrentItemBox;

			protected override void _Enter(InventoryUI m)
			{
				var pos = m.m_ItemPanel.localPosition;
				startX = pos.x;
				y = pos.y;
				z = pos.z;
				alfa = 0;
				// Pages scroll horizontally: item 12 in a 5x2 grid is on page 1, so targetX is -1
				// * 460 with the default ScrollWidth.
				var NewPage = GetCurrentItem(m) / (m.NumItemsWidth * m.NumItemsHeight);

				targetX = -NewPage * m.m_ItemBoxesCorners.ScrollWidth;
				m.m_ScrollBar.SetPage(NewPage, m.NumPages());

				m.on_move_.ExecSafe();
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (alfa < 1)
				{
					// With no directional input held, the scroll jumps to its end that frame;
					// holding a direction lets the full timed glide play.
					if (Mathf.Abs(UIInput.Instance.Vertical.Value) == 0 && Mathf.Abs(UIInput.Instance.Horizontal.Value) == 0)
						alfa = 1.0f;
					alfa += Time.deltaTime / m.m_Timings.ChangeItemSelected;
					alfa = Mathf.Min(alfa, 1.0f);
					float alfaCurve = MathUtils.LinealToCurve(alfa, MathUtils.LerpType.SuperSmooth);
					float newX = Mathf.Lerp(startX, targetX, alfaCurve);
					m.m_ItemPanel.localPosition = new Vector3(newX, y, z);
					yield return null;
				}

				if (hide)
				{
					hide = false;
					m.SetState(State.Hiding);
				}
				else
				{
					m.SetState(NextState());
				}
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
			}
		}

		class StShowingChoices : IUIState
		{
			private Vector3 startScale = new Vector3(1, 0, 1);
			/// <summary>
			/// Original colours of the info panel; they are public because StHidingChoices reads
			/// them to fade the panel back.
			/// </summary>
			public Dictionary<Image, Color> infoImages = new Dictionary<Image, Color>();
			public Dictionary<TextMeshProUGUI, Color> infoTexts = new Dictionary<TextMeshProUGUI, Color>();
			float alpha;
			bool hide;
			protected override void _Enter(InventoryUI m)
			{
				// The choice list is rebuilt for the current item before the panel grows from zero
				// height.
				m.UpdateAvailableChoices();

				alpha = 0;
				m.ChoicesRoot.transform.localScale = startScale;
				m.ChoicesRoot.SetActive(true);

				infoImages.Clear();
				foreach (var image in m.InfoRoot.GetComponentsInChildren<Image>())
				{
					infoImages.Add(image, image.color);
				}

				infoTexts.Clear();
				foreach (var text in m.InfoRoot.GetComponentsInChildren<TextMeshProUGUI>())
				{
					infoTexts.Add(text, text.color);
				}
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (alpha < 1)
				{
					alpha += Time.deltaTime / m.m_Timings.ShowChoices;
					alpha = Mathf.Min(1.0f, alpha);
					float alfaCurve = MathUtils.LinealToCurve(alpha, MathUtils.LerpType.SuperSmooth);
					m.ChoicesRoot.transform.localScale = Vector3.Lerp(startScale, Vector3.one, alfaCurve);
					foreach (var clrPair in infoImages)
					{
						clrPair.Key.color = Color.Lerp(clrPair.Value, Color.white, alfaCurve);
					}

					foreach (var clrPair in infoTexts)
					{
						var color = clrPair.Key.color;
						color.a = 1;
						// Text keeps its own colour but fades to full opacity.
						clrPair.Key.color = Color.Lerp(clrPair.Value, color, alfaCurve);
					}

					yield return null;
				}

				if (hide)
				{
					hide = false;
					// Going through HidingChoices first lets the panel fold; the Hide call then
					// reaches StHidingChoices.OnHideInventory, which sets its hide flag and stops
					// waiting for an effect.
					m.SetState(State.HidingChoices);
					m.Hide();
				}
				else
				{
					m.SetState(State.OnChoice);
				}
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
			}
		}

		class StOnChoice : IUIState
		{
			protected override void _Enter(InventoryUI m)
			{
				// UIInput is unblocked here, so the choice keys are read.
				UIInput.Instance.Unforbid(m);
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				bool end = false;
				while (!end)
				{
					// The yield comes first, so the Accept press that opened the panel is not read
					// again in the same frame.
					yield return null;
					if (UIInput.Instance.Horizontal.Value < 0)
					{
						// A missing neighbour on that side returns false, and the loop keeps
						// waiting instead of ending.
						if (!SetChoice(m, m.m_CurrentChoice.Left))
							continue;
						break;
					}
					else if (UIInput.Instance.Horizontal.Value > 0)
					{
						if (!SetChoice(m, m.m_CurrentChoice.Right))
							continue;
						break;
					}
					else if (UIInput.Instance.Cancel.Down)
					{
						m.SetState(State.HidingChoices);
						break;
					}
					else if (UIInput.Instance.Accept.Down)
					{
						switch (m.ResolveChoice())
						{
							case ChoiceResponse.Ok:
								m.SetState(State.Refreshing);
								end = true;
								m.on_ok_.ExecSafe();
								break;
							case ChoiceResponse.SecondItem:
								m.SetState(State.ShowingSecondItem);
								end = true;
								m.on_ok_.ExecSafe();
								break;
							case ChoiceResponse.Cancel:
								m.SetState(State.HidingChoices);
								end = true;
								break;
							// Error only logs; the loop continues and the panel stays open for
							// another choice.
							case ChoiceResponse.Error:
								Debug.LogWarning("MEC! Bruno.ogg");
								break;
						}
					}
				}
			}

			protected bool SetChoice(InventoryUI m, ChoiceMeta choice)
			{
				if (choice != null)
				{
					// The target is stored on the UI because StChangingChoice reads both the
					// current and next choice in its _Enter.
					m.m_NextChoice = choice;
					m.SetState(State.ChangingChoice);
					return true;
				}

				return false;
			}

			public override void OnHideInventory(InventoryUI m)
			{
				// The choices fold first, then the Hide call gives the HidingChoices state its
				// close request.
				m.SetState(State.HidingChoices);
				m.Hide();
			}
		}

		class StChangingChoice : IUIState
		{
			private Vector4 transparentColor = new Vector4(1, 1, 1, 0);
			private ColorChoice prevChoiceColor;
			private ColorChoice nextChoiceColor;
			private bool hide;

			float alpha;
			private Image PrevHighlight;
			private Image NextHighlight;
			Vector4 startColorPrev;
			Vector4 startColorNext;
			Vector4 targetColorPrev;
			Vector4 targetColorNext;

			protected override void _Enter(InventoryUI m)
			{
				prevChoiceColor.SetFromChoice(m.m_CurrentChoice.Choice);
				nextChoiceColor.SetFromChoice(m.m_NextChoice.Choice);
				alpha = 0;
				m.on_move_.ExecSafe();
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (alpha < 1)
				{
					// As in StChangingItem, releasing Horizontal ends the blend that frame.
					if (UIInput.Instance.Horizontal.Value == 0)
						alpha = 1.0f;
					alpha += Time.deltaTime / m.m_Timings.ChangeChoices;
					alpha = Mathf.Min(alpha, 1.0f);
					float alfaCurve = MathUtils.LinealToCurve(alpha, MathUtils.LerpType.SuperSmooth);
					Choice.LerpColor(m.m_CurrentChoice.Choice, prevChoiceColor, nextChoiceColor, alpha);
					Choice.LerpColor(m.m_NextChoice.Choice, nextChoiceColor, prevChoiceColor, alpha);
					yield return null;
				}

				// The current choice switches only after the colours finish, so m_CurrentChoice
				// still names the old one during the blend.
				m.m_CurrentChoice = m.m_NextChoice;
				if (hide)
				{
					hide = false;
					m.SetState(State.HidingChoices);
					m.Hide();
				}
				else
				{
					m.SetState(State.OnChoice);
				}
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
			}
		}

		class StRefreshing : IUIState
		{
			private bool hide;

			protected override void _Enter(InventoryUI m)
			{
				// Reloads the group so used, thrown or equipped items show their new state before
				// the panel folds.
				m.LoadInventory();
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				yield return null;

				// A Hide received during the wait is passed on only after the switch, so
				// StHidingChoices receives it.
				m.SetState(State.HidingChoices);
				if (hide)
					m.Hide();

				hide = false;
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
			}
		}

		/// <summary>
		/// Reuses the fold animation and effect wait of StHidingChoices but goes to OnSecondItem at
		/// the end.
		/// </summary>
		class StShowingSecondItem : StHidingChoices
		{
			protected override State NextState(InventoryUI m)
			{
				return State.OnSecondItem;
			}

			protected override void _Enter(InventoryUI m)
			{
				base._Enter(m);
				// The filtered view replaces the grid, and the second cursor starts at filter
				// entry 0.
				m.FilterInventory();
				m.m_CurrentSecondItemBox = 0;
				m.InfoSecondItem.gameObject.SetActive(true);
				// Shows the first matching item's name and description while the prompt set by
				// ResolveCombine is visible.
				var itemKey = m.m_LoadedItems.GetSlot(m.m_ItemsFilter[0]);
				m.UpdateNameAndDescription(itemKey);
			}
		}

		class StOnSecondItem : IUIState
		{
			bool hide;

			protected override void _Enter(InventoryUI m)
			{
				hide = false;
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				do
				{
					yield return null;
					if (hide)
					{
						// A close skips the normal choice flow and goes straight to Hiding.
						m.InfoSecondItem.gameObject.SetActive(false);
						m.SetState(State.Hiding);
						yield break;
					}

					if (UIInput.Instance.Cancel.Down)
					{
						// Cancel reopens the choice panel for the first item and reloads the full
						// grid in place of the filtered one.
						m.SetState(State.ShowingChoices);
						m.LoadInventory();
						m.InfoSecondItem.gameObject.SetActive(false);
						yield break;
					}
					else if (UIInput.Instance.Accept.Down)
					{
						var src_item = m.m_CurrentItemBox;
						var dst_item = m.m_ItemsFilter[m.m_CurrentSecondItemBox];
						var src_key = m.m_LoadedItems.GetSlot(src_item);
						var dst_key = m.m_LoadedItems.GetSlot(dst_item);
						var result_key = ItemManager.TryCombine(src_key, dst_key);
						// If the pair no longer combines, the coroutine ends and the state stays
						// as it is.
						if (result_key == null)
							yield break;
						// Slots are removed highest index first, so removing one cannot move the
						// other's index if later slots shift down.
						var slots_to_remove = new SortedSet<int>();
						slots_to_remove.Add(src_item);
						slots_to_remove.Add(dst_item);
						foreach (var slot in slots_to_remove.Reverse())
						{
							m.m_LoadedItems.RemoveBySlot(slot, 1);
						}

						// The cursor is placed on the slot that receives the new item.
						m.m_LoadedItems.Add(result_key, 1, out m.m_CurrentItemBox);
						m.on_ok_.ExecSafe();
						// The short wait lets the confirm command play before the grid is rebuilt.
						yield return new WaitForSeconds(0.1f);
						m.LoadInventory();
						m.SetState(State.OnItem);
						m.InfoSecondItem.gameObject.SetActive(false);
						yield break;
					}

					var prev_item = m.m_CurrentSecondItemBox;
					// Moves over the filtered list, whose size is m_ItemsFilter.Count, so box and
					// filter indices match.
					var next_item = m.GetNextItemByInput(m.m_CurrentSecondItemBox, m.m_ItemsFilter.Count);
					if (prev_item != next_item)
					{
						m.m_InventoryItemBoxes[prev_item].SetIdle();
						// The box shows the filtered item, whose own slot is the one seen.
						m.m_InventoryItemBoxes[next_item].SetHover();
						m.m_LoadedItems.SetSlotSeen(m.m_ItemsFilter[next_item]);
						var itemKey = m.m_LoadedItems.GetSlot(m.m_ItemsFilter[next_item]);
						m.UpdateNameAndDescription(itemKey);
						m.m_CurrentSecondItemBox = next_item;
						m.SetState(State.ChangingSecondItem);
						break;
					}
				} while (true);
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
			}
		}

		class StChangingSecondItem : StChangingItem
		{
			protected override State NextState()
			{
				return State.OnSecondItem;
			}

			protected override int GetCurrentItem(InventoryUI m)
			{
				return m.m_CurrentSecondItemBox;
			}
		}

		class StHidingChoices : IUIState
		{
			float alpha;
			private Vector3 startScale;
			private Vector3 targetScale;
			private bool hide;

			protected virtual State NextState(InventoryUI m)
			{
				// After the panel closes, the cursor view returns to the grid, or to the empty
				// view when the group has no items left.
				if (m.m_LoadedItems.Count > 0)
					return State.OnItem;
				return State.NoItem;
			}

			protected override void _Enter(InventoryUI m)
			{
				alpha = 0;
				// Folding starts from the current scale, so it stays smooth if the panel had not
				// finished growing.
				startScale = m.ChoicesRoot.transform.localScale;
				targetScale = new Vector3(1, 0, 1);
			}

			protected override IEnumerator _Update(InventoryUI m)
			{
				while (alpha < 1)
				{
					alpha += Time.deltaTime / m.m_Timings.HideChoices;
					alpha = Mathf.Min(1.0f, alpha);
					float alfaCurve = MathUtils.LinealToCurve(alpha, MathUtils.LerpType.SuperSmooth);
					m.ChoicesRoot.transform.localScale = Vector3.Lerp(startScale, targetScale, alfaCurve);

					// Fades the info panel back to the colours StShowingChoices saved when it
					// opened.
					var showState = m.m_States[State.ShowingChoices] as StShowingChoices;
					foreach (var clrPair in showState.infoImages)
					{
						clrPair.Key.color = Color.Lerp(Color.white, clrPair.Value, alfaCurve);
					}

					foreach (var clrPair in showState.infoTexts)
					{
						var color = clrPair.Key.color;
						color.a = 1;
						clrPair.Key.color = Color.Lerp(color, clrPair.Value, alfaCurve);
					}

					yield return null;
				}

				m.ChoicesRoot.SetActive(false);

				// Holds until the used item's effect calls OnResolved. OnHideInventory clears the
				// flag so a close is not held up.
				while (m.m_WaitingEffect)
				{
					yield return null;
				}

				if (hide)
				{
					hide = false;
					m.SetState(State.Hiding);
				}
				else
				{
					m.SetState(NextState(m));
				}
			}

			public override void OnHideInventory(InventoryUI m)
			{
				hide = true;
				m.m_WaitingEffect = false;
			}
		}

		/// <summary>
		/// One instance per state, reused on every visit, so fields such as hide flags and
		/// NextTabIndex keep their values between visits; each hide flag is reset when it is acted
		/// on.
		/// </summary>
		Dictionary<State, IUIState> m_States = new Dictionary<State, IUIState>()
		{
			{ State.Disabled, new StDisabled() },
			{ State.Hidden, new StHidden() },
			{ State.Showing, new StShowing() },
			{ State.Hiding, new StHiding() },
			{ State.NoItem, new StNoItem() },
			{ State.OnItem, new StOnItem() },
			{ State.ChangingSection, new StChangingSection() },
			{ State.ChangingItem, new StChangingItem() },
			{ State.ShowingChoices, new StShowingChoices() },
			{ State.OnChoice, new StOnChoice() },
			{ State.ChangingChoice, new StChangingChoice() },
			{ State.Refreshing, new StRefreshing() },
			{ State.ShowingSecondItem, new StShowingSecondItem() },
			{ State.OnSecondItem, new StOnSecondItem() },
			{ State.ChangingSecondItem, new StChangingSecondItem() },
			{ State.HidingChoices, new StHidingChoices() },
		};
	}
}
