/*
 * Shows progress tabs: SetMaxTabs activates the first max_tabs template children, and
 * SetCurrentTab activates only the child of TabsParent at the given index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    public class MiniGameTabs : MonoBehaviour
    {
        public GameObject Template;
        public GameObject TabsParent;

        private List<GameObject> TemplateTabs = new List<GameObject>();
        private List<GameObject> Tabs = new List<GameObject>();

        private void Awake()
        {
            TemplateTabs = Template.GetChildren();
            Tabs = TabsParent.GetChildren();
        }

        public void SetMaxTabs(int max_tabs)
        {
            // With 5 template children and max_tabs 3, children 0 to 2 are shown and 3 and 4
            // hidden.
            for (int i = 0; i < TemplateTabs.Count; ++i)
                TemplateTabs[i].SetActive(i < max_tabs);
        }

        public void SetCurrentTab(int current_tab)
        {
            // An index outside the list hides every tab.
            for (int i = 0; i < Tabs.Count; ++i)
                Tabs[i].SetActive(i == current_tab);
        }
    }
}
