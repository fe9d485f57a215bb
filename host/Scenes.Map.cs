// The map screen of the first scene, with the zone of the level's sector and its door and hatch markers, and the
// level's map terminal that makes the current map available.
using Ixralin;
using UnityEngine;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMapUI(Transform ui)
        {
            var go = Obj("Map", ui, false);
            var map = go.AddComponent<UIMap>();
            // The panel rests off the axis: it slides in from the mirrored height.
            var root = Obj("MapRoot", go.transform, false);
            root.transform.localPosition = new Vector3(0, 1, 0);
            map.m_Texts.SectorLabel = MapText(root.transform, "SectorLabel");
            map.m_Texts.SectorValue = MapText(root.transform, "SectorValue");
            map.m_Texts.FloorLabel = MapText(root.transform, "FloorLabel");
            map.m_Texts.FloorValue = MapText(root.transform, "FloorValue");

            var data = Obj("DataAvailable", root.transform);
            var zones = Obj("Zones", data.transform);
            var zone = Obj("Zone_A", zones.transform).AddComponent<MapZone>();
            Set(zone, "m_MapReference", Obj("MapReference", zone.transform).transform);
            Set(zone, "m_ZoneScale", 0.1f);
            var token = MapText(data.transform, "CharacterToken", "Player").gameObject;

            var door = Obj("Door1", data.transform).AddComponent<MapDoor>();
            door.DoorName = "Door1";
            foreach (var state in System.Enum.GetNames(typeof(Door.eDoorState)))
                MapText(door.transform, state, state);

            var hatch = Obj("Hatch1", data.transform).AddComponent<MapEscotilla>();
            Set(hatch, "escotilla_data_", Asset<EscotillaData>("Hatches/Hatch1"));
            Set(hatch, "go_opened_", MapText(hatch.transform, "Opened", "Opened").gameObject);
            Set(hatch, "go_closed_", MapText(hatch.transform, "Closed", "Closed").gameObject);
            Set(hatch, "go_unknown_", MapText(hatch.transform, "Unknown", "Unknown").gameObject);

            var no_data = MapText(root.transform, "NoData");
            no_data.gameObject.AddComponent<TextMeshProIdiomatic>().IdiomaticText = new IdiomaticText(no_data) { key = "UI.Map.NoData" };

            Set(map, "MapRoot", root);
            Set(map, "GoDataAvailable", data);
            Set(map, "GoNoData", no_data.gameObject);
            Set(map, "ZonesRoot", zones);
            Set(map, "ChangingMap", Obj("ChangingMap", root.transform));
            Set(map, "characterToken", token);
            Set(map, "ButtonUp", Obj("ButtonUp", root.transform));
            Set(map, "ButtonDown", Obj("ButtonDown", root.transform));
            go.SetActive(true);
        }

        static TextMeshProUGUI MapText(Transform parent, string name, string text = null)
        {
            var label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        /// <summary>A terminal in the level whose use makes the map of the current sector and floor available and
        /// lights its screen, which stays lit after a load.</summary>
        static void BuildMapTerminal(Transform level, float x)
        {
            var go = Obj("MapTerminal", level);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var screen = Obj("Screen", go.transform).AddComponent<SpriteRenderer>();
            screen.enabled = false;
            screen.gameObject.AddComponent<SpriteRendererPersister>();
            var usable = Usable(go, 1f);
            usable.on_interact_.AddListener(go.AddComponent<MapDownloader>().GetMap);
            usable.on_interact_.AddListener(() => screen.enabled = true);
        }
    }
}
