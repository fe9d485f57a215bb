/*
 * Adds an item's key, amount, name, description, catch text and found text to a VarList through
 * the ParamFiller base. Each field's name comes from its description with spaces removed, so the
 * keys are ItemKey, ItemAmount, ItemName, ItemDescription, ItemCatchText and ItemFoundText.
 */
using VarList = Ixralin.Utils.VarList;

namespace Ixralin
{
    using System.Collections.Generic;
    using Gamekit2D;
    using UnityEngine;

    [AddComponentMenu("Ixralin/ParamFillers/PfItemData")]
    public class PfItemData : ParamFiller
    {
        private const string GetItemFormat  = "Dialog.GetItem${#ItemName}$#ItemAmount";
        private const string FoundItemFormat = "Dialog.FoundItem${#ItemName}$#ItemAmount";

        private const string ItemNameFormat    = "#ItemName";
        private const string ItemAmountFormat  = "#ItemAmount";


        public ParamString  m_ItemKey       = new ParamString("Item Key");
        /// <summary>
        /// The amount defaults to 1 until set in the inspector.
        /// </summary>
        public ParamInt     m_Amount        = new ParamInt("Item Amount", 1);
        public ParamString  m_ItemName      = new ParamString("Item Name");
        public ParamString  m_ItemDesc      = new ParamString("Item Description");
        public ParamString  m_ItemCatchText = new ParamString("Item Catch Text");
        public ParamString  m_ItemFoundText = new ParamString("Item Found Text");


        public override List<IParam> GetParams()
        {
            // The order here is the order in which Fill adds the values.
            List<IParam> list = new List<IParam>();
            list.Add(m_ItemKey);
            list.Add(m_Amount);
            list.Add(m_ItemName);
            list.Add(m_ItemDesc);
            list.Add(m_ItemCatchText);
            list.Add(m_ItemFoundText);
            return list;
        }
    } 
} // namespace Ixralin
