// The screen fader and the audio outputs of the first scene.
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
        static void BuildFader(Transform managers)
        {
            var fader = Obj("ScreenFader", managers);
            Add<ScreenFader>(fader);
            var layer = Obj("Fader", fader.transform);
            layer.AddComponent<Canvas>();
            layer.AddComponent<CanvasGroup>();
            layer.AddComponent<SimpleFader>();
        }

        static void BuildAudio(Transform managers)
        {
        }
    }
}
