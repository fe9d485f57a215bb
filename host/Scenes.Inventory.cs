// The inventory screen of the first scene: the sliding root with the three tabs, the scrolling panel of item boxes and
// its scroll bar, the item info texts and the choice menu; and the item box prefab the screen fills its panel with.
using System.Collections.Generic;
using Gamekit2D;
using Ixralin;
using Ixralin.Inventory;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        static readonly Color InvClear = new Color(1, 1, 1, 0);
        static readonly Color InvDim = new Color(0.5f, 0.5f, 0.5f, 1);

        static void BuildInventoryUI(Transform ui)
        {
            var inventory = Add<InventoryUI>(Obj("Inventory", ui));
            var root = inventory.InventoryRoot.transform;
            root.localPosition = new Vector3(0, 300, 0);
            inventory.InventoryRoot.SetActive(false);

            // Tabs in the order of InventoryController's slot groups: common, key, notes.
            var tabs = Obj("Tabs", root).transform;
            inventory.Tabs = new List<InventoryUI.Tab>
            {
                InventoryTab(tabs, "Common", 0, true), InventoryTab(tabs, "Key", 1, false), InventoryTab(tabs, "Notes", 2, false),
            };

            // The panel scrolls a page (5 x 2 boxes, 92 units apart) at a time; the corners mark the outer boxes' centres.
            inventory.m_ItemPanel.SetParent(root, false);
            inventory.m_ItemBoxesParent.SetParent(inventory.m_ItemPanel, false);
            inventory.m_ItemBoxesCorners = new InventoryUI.ItemBoxesCorners
            {
                TopLeft = InventoryCorner(inventory.m_ItemPanel, "TopLeft", -184, 46),
                BottomRight = InventoryCorner(inventory.m_ItemPanel, "BottomRight", 184, -46),
                ScrollWidth = 460,
            };
            inventory.m_PrefabItemBox = BuildItemBox();
            // The scroll bar beside the panel shows the page: its cap, body and end, along a track 200 units long.
            inventory.m_ScrollBar = Obj("ScrollBar", root).AddComponent<ScrollBar>();
            var bar = inventory.m_ScrollBar.transform;
            bar.localPosition = new Vector3(260, 100, 0);
            inventory.m_ScrollBar.Begin = (RectTransform)Obj("Begin", bar).transform;
            inventory.m_ScrollBar.Middle = (RectTransform)Obj("Middle", bar).transform;
            inventory.m_ScrollBar.Middle.sizeDelta = new Vector2(8, 200);
            inventory.m_ScrollBar.End = (RectTransform)Obj("End", bar).transform;
            inventory.m_ScrollBar.End.localPosition = new Vector3(0, -200, 0);
            inventory.m_Timings = new InventoryUI.Timings();

            inventory.InfoRoot.transform.SetParent(root, false);
            foreach (var text in new[] { inventory.InfoName, inventory.InfoDescription, inventory.InfoSecondItem })
                text.transform.SetParent(inventory.InfoRoot.transform, false);
            inventory.InfoSecondItem.gameObject.SetActive(false);

            inventory.ChoicesRoot.transform.SetParent(root, false);
            inventory.Choices = BuildInventoryChoices(inventory.ChoicesRoot.transform);
            inventory.m_IdiomaticKeys = new InventoryUI.IdiomaticKeys
            {
                ChoiceReload = "UI.Inv.Choice.Reload",
                ChoiceCombine = "UI.Inv.Choice.Combine",
                ChoiceUnequip = "UI.Inv.Choice.Unequip",
                CombineDefault = "UI.Inv.CombineDefault",
            };
        }

        static RectTransform InventoryCorner(Transform parent, string name, float x, float y)
        {
            var corner = Obj(name, parent).transform;
            corner.localPosition = new Vector3(x, y, 0);
            return (RectTransform)corner;
        }

        /// <summary>A tab: its translated title, highlight, bar and icon; the current tab is lit, the others dim.</summary>
        static InventoryUI.Tab InventoryTab(Transform parent, string name, int index, bool current)
        {
            var go = Obj(name, parent);
            go.transform.localPosition = new Vector3(-150 + 150 * index, 120, 0);
            var title = Obj("Title", go.transform).AddComponent<TextMeshProUGUI>();
            var idiomatic = title.gameObject.AddComponent<TextMeshProIdiomatic>();
            idiomatic.IdiomaticText = new IdiomaticText(idiomatic) { key = "UI.Inv.Tab." + name };
            var tab = new InventoryUI.Tab
            {
                Title = title,
                Highlight = Obj("Highlight", go.transform).AddComponent<Image>(),
                Bar = Obj("Bar", go.transform).AddComponent<Image>(),
                Icon = Obj("Icon", go.transform).AddComponent<Image>(),
            };
            tab.Title.color = tab.Bar.color = tab.Icon.color = current ? Color.white : InvDim;
            tab.Highlight.color = current ? Color.white : InvClear;
            return tab;
        }

        /// <summary>Three choice places; each menu (common item, weapon, key item, document) puts its choices in them,
        /// left to right, with their phrase keys.</summary>
        static InventoryUI.tChoices BuildInventoryChoices(Transform parent)
        {
            var places = new Choice[3];
            for (int i = 0; i < places.Length; i++)
            {
                var go = Obj("Choice" + i, parent);
                go.transform.localPosition = new Vector3(-100 + 100 * i, -100, 0);
                places[i] = go.AddComponent<Choice>();
                places[i].Text = Obj("Text", go.transform).AddComponent<TextMeshProUGUI>();
                places[i].Highlight = Obj("Highlight", go.transform).AddComponent<Image>();
                // The first place starts as the current choice: dark text on a lit highlight, the others inverse.
                places[i].Text.color = i == 0 ? Color.black : Color.white;
                places[i].Highlight.color = i == 0 ? Color.white : InvClear;
            }

            ChoiceMeta[] Menu(params string[] keys)
            {
                var metas = new ChoiceMeta[keys.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    metas[i] = places[i].gameObject.AddComponent<ChoiceMeta>();
                    metas[i].Choice = places[i];
                    Set(metas[i], "IdiomaticDefaultKey", "UI.Inv.Choice." + keys[i]);
                    if (i > 0)
                    {
                        metas[i].Left = metas[i - 1];
                        metas[i - 1].Right = metas[i];
                    }
                }
                return metas;
            }

            var common = Menu("Use", "Throw", "Cancel");
            var weapon = Menu("Equip", "Reload", "Cancel");
            var key = Menu("Use", "Combine", "Cancel");
            var note = Menu("Examine", "Cancel");
            return new InventoryUI.tChoices
            {
                Common_Use = common[0], Common_Throw = common[1], Common_CancelUse = common[2],
                Key_Equip = weapon[0], Key_Reload = weapon[1], Common_CancelEquip = weapon[2],
                Key_Use = key[0], Key_Combine = key[1], Key_Cancel = key[2],
                Note_Examine = note[0], Note_Cancel = note[1],
            };
        }

        /// <summary>The item box prefab: idle, hover and active boxes, the "new" and equipped marks, icon, status and
        /// amount. Active itself, as a prefab is, under a holder that is never shown.</summary>
        static InventoryItemBox BuildItemBox()
        {
            var prefabs = Obj("InventoryPrefabs", null, false);
            Object.DontDestroyOnLoad(prefabs);
            var box = Add<InventoryItemBox>(Obj("ItemBox", prefabs.transform));
            foreach (var image in new[] { box.Idle, box.Hover, box.Active })
                image.transform.SetParent(box.Boxes.transform, false);
            box.Idle.color = new Color(1, 1, 1, 0.6f);
            box.Hover.gameObject.SetActive(false);
            box.Active.gameObject.SetActive(false);
            box.New.SetActive(false);
            box.TxtEquipped.transform.SetParent(box.Equipped.transform, false);
            box.TxtEquipped.text = "E";
            box.Equipped.gameObject.SetActive(false);
            return box;
        }
    }
}
