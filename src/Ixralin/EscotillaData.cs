/*
 * Scriptable asset for one hatch: its two scene destinations and a persistent opened flag. The
 * flag is stored in a global variable named by a fixed prefix plus the asset's id. LoadOpened and
 * SaveOpened both keep OpenedCache in step with that variable.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin
{
    [CreateAssetMenu(menuName = "Ixralin Pressets/Escotilla/Escotilla Data", fileName = "New Escotilla Data")]
    public class EscotillaData : Ixralin.IdentificableAsset
    {
        public enum DestinationType
        {
            Up, Down
        }

        [SerializeField] SceneDestinationPreset UpDestination;
        [SerializeField] SceneDestinationPreset DownDestination;
        public bool OpenDefault;

        const string kOpenedVarPrefix = "Global.Escotilla.Opened.";

        public void Cross(DestinationType dest_type)
        {
            SceneController.TransitionToScene(
                dest_type == DestinationType.Up ? 
                UpDestination : DownDestination
            );
        }

        public bool OpenedCache { get; private set; } = false;

        public bool IsStateKnown()
        {
            // True once the variable for this id is defined, which SaveOpened does.
            return GlobalVars.IsDefined(kOpenedVarPrefix + GetId());
        }

        public bool LoadOpened()
        {
            // Falls back to OpenDefault while the variable has not been written.
            OpenedCache = GlobalVars.Get<bool>(kOpenedVarPrefix + GetId(), OpenDefault);
            return OpenedCache;
        }

        public void SaveOpened(bool opened)
        {
            OpenedCache = opened;
            GlobalVars.Set(kOpenedVarPrefix + GetId(), opened);
        }

        public void MarkAsKnown()
        {
            // Writes back the current value, default included, so the state becomes defined
            // without changing.
            SaveOpened(LoadOpened());
        }
    }
}
