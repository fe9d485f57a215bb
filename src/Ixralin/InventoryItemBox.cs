/*
 * Drives one inventory slot on screen. SetData fills in the icon, the amount, the status text and
 * the equipped mark. A three-state switch (Idle, Hover, Active) decides which of three box images
 * is visible. RefreshOpacity then copies a single alpha onto all the slot contents, taken either
 * from the visible box or from AlphaNew. Hovering a slot clears its "new" marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Ixralin
{
	public class InventoryItemBox : MonoBehaviour
	{
		public GameObject Boxes;
		public Image Idle;
		public Image Hover;
		public Image Active;
		public GameObject New;

		/// <summary>
		/// Given in the 0–255 range and divided by 255 in RefreshOpacity, so the default 20 becomes
		/// an alpha of about 0.078.
		/// </summary>
		[Range(0, 255)]
		public int AlphaNew = 20;

		public Image Equipped;

		public Image iconImage;
		public TextMeshProUGUI TxtStatus;
		public TextMeshProUGUI TxtAmount;
		public TextMeshProUGUI TxtEquipped;
		State m_State;

		public void SetData(string key, int amount, string status, bool equipped)
		{
			// Builds a new sprite from the item's texture on every call, with its pivot at the
			// bottom-left corner.
			var icon = ItemManager.GetData(key).iconTexture;
			if (icon)
			{
				iconImage.sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), Vector2.zero);
				iconImage.gameObject.SetActive(true);
			}
			else
			{
				iconImage.gameObject.SetActive(false);
			}
			// Items allowed at most one per slot show no amount; an item with a larger cap and
			// amount 3 shows "3x".
			var unique = ItemManager.GetMaxBySlot(key) <= 1;
			TxtAmount.text = unique ? "" : amount.ToString() + "x";
			TxtStatus.text = status;
			Equipped.gameObject.SetActive(equipped);
			RefreshOpacity();
		}


		/// <summary>
		/// Returns the box image for the current state, falling back to Idle.
		/// </summary>
		protected Image Box()
		{
			switch (m_State)
			{
				case State.Idle:
					{
						return Idle;
					}
				case State.Hover:
					{
						return Hover;
					}
				case State.Active:
					{
						return Active;
					}
			}
			return Idle;
		}

		[ContextMenu("SetIdle")]
		public void SetIdle()
		{
			SetState(State.Idle);
		}

		[ContextMenu("SetHover")]
		public void SetHover()
		{
			SetState(State.Hover);
			New.SetActive(false);
		}


		[ContextMenu("SetActive")]
		public void SetActive()
		{
			SetState(State.Active);
		}

		[ContextMenu("SetNewTrue")]
		void SetNewTrue()
		{
			SetNew(true);
		}

		[ContextMenu("SetNewFalse")]
		void SetNewFalse()
		{
			SetNew(false);
		}

		public void SetNew(bool is_new)
		{
			New.SetActive(is_new);
			RefreshOpacity();
		}

		/// <summary>
		/// Hides the old box before switching and shows the new one after. Setting the same state
		/// does nothing, so opacity is only refreshed on a real change.
		/// </summary>
		void SetState(State newState)
		{
			if (m_State != newState)
			{
				Box().gameObject.SetActive(false);
				m_State = newState;
				Box().gameObject.SetActive(true);
				RefreshOpacity();
			}
		}

		public void Clear()
		{
			// SetState is a no-op when the slot is already Idle, so the three boxes are forced on
			// and off explicitly afterwards.
			SetState(State.Idle);
			Idle.gameObject.SetActive(true);
			Hover.gameObject.SetActive(false);
			Active.gameObject.SetActive(false);
			iconImage.gameObject.SetActive(false);
			TxtAmount.text = "";
			TxtStatus.text = "";
			New.SetActive(false);
			Equipped.gameObject.SetActive(false);
		}


		void RefreshOpacity()
		{
			// An idle slot marked new fades its contents to AlphaNew; in every other case the
			// contents follow the alpha of the visible box.
			float alpha = m_State == State.Idle && New.activeSelf ? AlphaNew/255f : Box().color.a;

			Color c = iconImage.color;
			c.a = alpha;
			iconImage.color = c;

			c = TxtStatus.color;
			c.a = alpha;
			TxtStatus.color = c;

			c = TxtAmount.color;
			c.a = alpha;
			TxtAmount.color = c;

			// For the equipped image the alpha is written into its RGB channels, so it darkens
			// instead of turning transparent.
			c = Equipped.color;
			c.r = alpha;
			c.g = alpha;
			c.b = alpha;
			Equipped.color = c;

			c = TxtEquipped.color;
			c.a = alpha;
			TxtEquipped.color = c;
		}

		enum State
		{
			Idle, Hover, Active
		}
	}
}
