using UnityEngine;
using Gamekit2D;

namespace Ixralin.Inventory
{
    [System.Serializable]
    public class ChoiceMeta : MonoBehaviour
    {
        /// <summary>
        /// Option group container
        /// </summary>
        public Choice Choice;

        /// <summary>
        /// Left option in UI
        /// </summary>
        public ChoiceMeta Left;

        /// <summary>
        /// Right option in UI
        /// </summary>
        public ChoiceMeta Right;

        /// <summary>
        /// Translation key
        /// </summary>
        [SerializeField]
        string IdiomaticDefaultKey;

        /// <summary>
        /// Shows the choice and sets its text from the translation key each time it is activated.
        /// </summary>
        public void Activate()
        {
            Choice.gameObject.SetActive(true);
            Choice.Text.text = Translator.Instance[IdiomaticDefaultKey];
        }
    }
}
